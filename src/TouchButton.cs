#region Using Statements
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace PixelEngine
{
    /// <summary>
    /// Encapsulates a button that can be pressed by touch and reacts to it.
    /// A touch button has a name that can be used for input and a custom action and release action
    /// that are called when the button is pressed and released (unless they are null).
    /// </summary>
    public class TouchButton : UIElementWrapper
    {
        /// <summary>
        /// Shared by every button: maps a toggle group name to its members. A button stays listed
        /// here until its ToggleGroup is set to null or changed.
        /// </summary>
        private static Dictionary<string, List<TouchButton>> ToggleGroups = new Dictionary<string, List<TouchButton>>();

        private string toggleGroup;

        /// <summary>
        /// Gets/sets the name of the button.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Returns whether the button is currently pressed by touch.
        /// </summary>
        public bool Pressed { get; private set; }

        /// <summary>
        /// Gets/sets the action to perform when the button is pressed.
        /// </summary>
        public System.Action PressAction { get; set; }

        /// <summary>
        /// Gets/sets the action to perform when the button is released.
        /// </summary>
        public System.Action ReleaseAction { get; set; }

        public bool AllowMultiTouch { get; set; }

        public bool DoRepeat { get; set; }

        public float InitialDelay { get; set; }

        public float RepeatDelay { get; set; }

        public bool IsToggleButton { get; set; }

        public string ToggleGroup
        {
            get { return toggleGroup; }
            // Leaves the old group before joining the new one, so setting the same name again
            // leaves one entry, not two.
            set
            {
                if (toggleGroup != null)
                {
                    ToggleGroups[toggleGroup].Remove(this);
                }

                toggleGroup = value;

                if (toggleGroup != null)
                {
                    if (!ToggleGroups.ContainsKey(toggleGroup))
                    {
                        ToggleGroups[toggleGroup] = new List<TouchButton>();
                    }

                    ToggleGroups[toggleGroup].Add(this);
                }
            }
        }


        /// <summary>
        /// Raw touch state, set by touches and SetPressed and cleared after each draw, so a touch
        /// sets it again every frame. Pressed is the state that is shown, and for toggle buttons it
        /// is the toggle state.
        /// </summary>
        private bool isPressed;
        private bool inInitialRepeat;
        private float secondsSinceRepeat;
        private bool lastPressed = false;
        /// <summary>
        /// True only when the press began on this button: a Pressed touch, a tap on a toggle, or
        /// SetPressed(true). It gates the release action and the pressed look.
        /// </summary>
        protected bool gotInitialPress = false;

        /// <summary>
        /// Creates a new touch button.
        /// </summary>
        public TouchButton(string name)
        {
            this.Name = name;
            DoRepeat = false;
            InitialDelay = 0.5f;
            RepeatDelay = 0.1f;
            AllowMultiTouch = false;
        }

        public void SetPressed(bool pressed)
        {
            SetPressed(pressed, false);
        }

        /// <summary>
        /// With suppressChange, lastPressed is updated too, so the next DrawContents does not call
        /// PressedChanged for this change.
        /// </summary>
        public void SetPressed(bool pressed, bool suppressChange)
        {
            this.Pressed = pressed;
            isPressed = pressed;

            if (suppressChange)
            {
                lastPressed = this.Pressed;
            }

            if (this.Pressed)
            {
                gotInitialPress = true;

                if (IsToggleButton && ToggleGroup != null)
                {
                    foreach (TouchButton tb in ToggleGroups[ToggleGroup])
                    {
                        if (tb != this)
                        {
                            // Other buttons are cleared through the property, not SetPressed, so
                            // their isPressed and lastPressed are left as they were.
                            tb.Pressed = false;
                        }
                    }
                }
            }
        }

        public override bool HandleTouch(PixTouch touch)
        {
            if (touch.TouchState == EPixTouchState.Pressed ||
                touch.TouchState == EPixTouchState.Moved ||
                touch.TouchState == EPixTouchState.Held)
            {
                Touched();
                isPressed = true;

                // Toggle buttons change Pressed only on a tap gesture, never on a raw touch.
                if (!IsToggleButton)
                {
                    Pressed = true;
                }

                if (touch.TouchState == EPixTouchState.Pressed)
                {
                    gotInitialPress = true;
                }
            }
            else if (touch.TouchState == EPixTouchState.Released)
            {
                // A release runs ReleaseAction only if the press started on this button.
                if (gotInitialPress)
                {
                    WasReleased();
                }
            }

            // Returns true unless AllowMultiTouch is set.
            return !AllowMultiTouch;
        }

        public override bool HandleGesture(PixGesture gesture)
        {
            if (gesture.GestureType == EPixGestureType.Tap)
            {
                WasClicked();

                if (IsToggleButton)
                {
                    // toggle, except that a pressed button in a toggle group stays pressed

                    if (ToggleGroup == null || !Pressed)
                    {
                        Pressed = !Pressed;
                    }

                    if (Pressed)
                    {
                        gotInitialPress = true;

                        // release all the other buttons in the toggle group

                        if (ToggleGroup != null)
                        {
                            foreach (TouchButton tb in ToggleGroups[ToggleGroup])
                            {
                                if (tb != this)
                                {
                                    tb.Pressed = false;
                                }
                            }
                        }
                    }
                }
            }

            return !AllowMultiTouch;
        }

        /// <summary>
        /// Auto-repeat while held. With the defaults, the first repeat click comes after more than
        /// 0.5 s, then one every 0.1 s. Subtracting the delay keeps the leftover time, and at most
        /// one click fires per frame. On a frame that fires a click, Name is not reported to the
        /// input manager.
        /// </summary>
        protected virtual void Touched()
        {
            if (DoRepeat)
            {
                secondsSinceRepeat += PixGame.Instance.SecondsElapsed;

                if (inInitialRepeat)
                {
                    if (secondsSinceRepeat > InitialDelay)
                    {
                        secondsSinceRepeat -= InitialDelay;
                        inInitialRepeat = false;

                        WasClicked();

                        return;
                    }
                }
                else
                {
                    if (secondsSinceRepeat > RepeatDelay)
                    {
                        secondsSinceRepeat -= RepeatDelay;

                        WasClicked();

                        return;
                    }
                }
            }

            if (Name != null) PixGame.InputManager.AddPressed(Name);
        }

        protected virtual void WasClicked()
        {
            if (PressAction != null) PressAction();
        }

        protected virtual void WasReleased()
        {
            if (ReleaseAction != null) ReleaseAction();
        }

        /// <summary>
        /// Called from DrawContents when Pressed differs from its value on the previous frame.
        /// </summary>
        protected virtual void PressedChanged()
        {

        }

        /// <summary>
        /// Runs once per frame. lastPressed is recorded before a non-toggle button's Pressed is
        /// cleared, so HandleTouch must set it again every frame to keep it pressed.
        /// </summary>
        protected override void DrawContents()
        {
            if (Pressed != lastPressed)
            {
                PressedChanged();
            }

            base.DrawContents();

            if (!isPressed)
            {
                gotInitialPress = false;
            }
            isPressed = false;

            if (!Pressed)
            {
                if (DoRepeat)
                {
                    // Resets the repeat timer, so the next hold waits InitialDelay again.
                    secondsSinceRepeat = 0;
                    inInitialRepeat = true;
                }
            }

            lastPressed = Pressed;

            if (!IsToggleButton)
            {
                Pressed = false;
            }
        }
    }
}
