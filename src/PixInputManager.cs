/*
 * Collects input from named mappings, axes, injected presses and touch or mouse events, and
 * answers per-frame queries by name. Update must run once per frame: it swaps the current and
 * previous injected-press sets, advances the tap timer and the game pad manager, and lifts any
 * ClearPressed suppression. Queries such as IsDown or WasPressed first check names injected with
 * AddPressed, then each mapping registered under the name. UpdateUserInterface reads touches and,
 * optionally, the mouse, turns them into touch events and gestures for a PixUI, and tracks each
 * touch's start, path and timing in touchStatus.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using PixelEngine;

namespace PixelEngine
{
    public class PixInputManager
    {
        /// <summary>
        /// Names injected with AddPressed during the current frame. Only the keys are ever checked,
        /// so the dictionary works as a set.
        /// </summary>
        private Dictionary<string, bool> pressed = new Dictionary<string, bool>();
        /// <summary>
        /// Names that were in pressed during the previous frame. Update swaps the two dictionaries
        /// so that press and release edges can be found by comparing them.
        /// </summary>
        private Dictionary<string, bool> lastPressed = new Dictionary<string, bool>();
        /// <summary>
        /// Set by ClearPressed and reset by Update. While it is set, the edge queries,
        /// GetInitialInput and gestures sent through HandleGesture all report nothing.
        /// </summary>
        private bool pressedCleared = false;
        private float repeatDelay = 0f;
        private GamePadManager gamePadManager;
        /// <summary>
        /// Time since the last tap. HandleTouch compares it with 0.25 s to tell a double tap from a
        /// single tap; before the first tap it is as if the last were long ago.
        /// </summary>
        private float secondsSinceLastTap = float.MaxValue;
        private bool useControllerAsPrimaryInput = false;
        /// <summary>
        /// Cache flag for UseControllerAsPrimaryInput, so the controller check runs only once per
        /// manager.
        /// </summary>
        private bool haveCheckedController = false;
        private Dictionary<Buttons, PixImage> buttonImages = new Dictionary<Buttons, PixImage>();
        /// <summary>
        /// Each name maps to every mapping added for it, in order. A name can hold both button and
        /// key mappings, and aliases share the same list.
        /// </summary>
        private Dictionary<string, List<IInputMapping>> inputMappings = new Dictionary<string, List<IInputMapping>>();
        private Dictionary<string, List<IInputAxis>> inputAxes = new Dictionary<string, List<IInputAxis>>();
        /// <summary>
        /// Per-touch tracking keyed by TouchID. An entry is created on Pressed and removed on
        /// Released or Invalid.
        /// </summary>
        private Dictionary<int, PixTouchStatus> touchStatus = new Dictionary<int, PixTouchStatus>();
		private bool rumbleEnabled = true;
        public static bool UseUnityMouse { get; set; }
        private bool lastLeftButtonPressed = false;
        private Vector2 lastTouchPosition;
        public int TouchCount { get; private set; }
        /// <summary>
        /// Reused buffer of touch IDs for UpdateUserInterface.
        /// </summary>
        List<int> touchIDs = new List<int>();
        private PixMultiTouchStatus multiTouchStatus;
        /// <summary>
        /// Mouse position from the previous frame, used to tell a held button from a drag.
        /// </summary>
        private Vector2 lastMousePosition;

        public PixInputManager()
        {
            gamePadManager = new GamePadManager();
        }

        /// <summary>
        /// Registers the default axes, button and key mappings, and store-specific prompt images.
        /// Game pad axes are added before key axes under the same name, so GetAxis prefers the
        /// stick when it is off centre. Button mappings are added before key mappings, which lets
        /// GetInputImage find a button for those names. Calling this twice adds every mapping
        /// again.
        /// </summary>
        public void AddDefaultMappings()
        {
            AddAxis("MoveLeftRight", new GamePadAxis(EGamePad.Left, EGamePadAxis.LeftRight, true));
            AddAxis("MoveUpDown", new GamePadAxis(EGamePad.Left, EGamePadAxis.UpDown, true));
            AddAxis("LookLeftRight", new GamePadAxis(EGamePad.Right, EGamePadAxis.LeftRight));
            AddAxis("LookUpDown", new GamePadAxis(EGamePad.Right, EGamePadAxis.UpDown));

			AddAxis("MoveLeftRight", new InputAxis("Left", "Right"));
			AddAxis("MoveUpDown", new InputAxis("Down", "Up"));

            AddMapping("Interrupt", new ButtonMapping(Buttons.A, Buttons.Back, Buttons.Start));
            AddMapping("Continue", new ButtonMapping(Buttons.A));
            AddMapping("ContinueOrBack", new ButtonMapping(Buttons.A, Buttons.B));
            AddMapping("MenuSelect", new ButtonMapping(Buttons.A));
            AddMapping("MenuBack", new ButtonMapping(Buttons.B));
            AddMapping("MenuNext", new ButtonMapping(Buttons.LeftThumbstickDown, Buttons.DPadDown));
            AddMapping("MenuPrevious", new ButtonMapping(Buttons.LeftThumbstickUp, Buttons.DPadUp));
            AddMapping("MenuRight", new ButtonMapping(Buttons.LeftThumbstickRight, Buttons.DPadRight));
            AddMapping("MenuLeft", new ButtonMapping(Buttons.LeftThumbstickLeft, Buttons.DPadLeft));
            AddMapping("MenuUp", new ButtonMapping(Buttons.LeftThumbstickUp, Buttons.DPadUp));
            AddMapping("MenuDown", new ButtonMapping(Buttons.LeftThumbstickDown, Buttons.DPadDown));
            AddMapping("MainButtonTop", new ButtonMapping(Buttons.Y));
            AddMapping("MainButtonLeft", new ButtonMapping(Buttons.X));
            AddMapping("MainButtonRight", new ButtonMapping(Buttons.B));
            AddMapping("MainButtonBottom", new ButtonMapping(Buttons.A));

			AddMapping("MenuSelect", new KeyMapping(PixInputKey.Enter, PixInputKey.Space, PixInputKey.X));
			AddMapping("MenuNext", new KeyMapping(PixInputKey.Down));
			AddMapping("MenuPrevious", new KeyMapping(PixInputKey.Up));
			AddMapping("MenuRight", new KeyMapping(PixInputKey.Right));
			AddMapping("MenuLeft", new KeyMapping(PixInputKey.Left));
			AddMapping("MenuUp", new KeyMapping(PixInputKey.Up));
			AddMapping("MenuDown", new KeyMapping(PixInputKey.Down));
			AddMapping("MenuBack", new KeyMapping(PixInputKey.Back, PixInputKey.Escape));
			AddMapping("Interrupt", new KeyMapping(PixInputKey.Enter, PixInputKey.Space, PixInputKey.X, PixInputKey.Escape));
			AddMapping("Continue", new KeyMapping(PixInputKey.Enter, PixInputKey.Space, PixInputKey.X));
			AddMapping("ContinueOrBack", new KeyMapping(PixInputKey.Enter, PixInputKey.Space, PixInputKey.X, PixInputKey.Back, PixInputKey.Escape));
			AddMapping("Left", new KeyMapping(PixInputKey.Left));
			AddMapping("Right", new KeyMapping(PixInputKey.Right));
			AddMapping("Up", new KeyMapping(PixInputKey.Up));
			AddMapping("Down", new KeyMapping(PixInputKey.Down));

            // Picks prompt images for A, X, B and Y by AppStore.StoreType. Stores that match no
            // branch get no images, so GetInputImage returns null for them. The last condition
            // calls UseControllerAsPrimaryInput, which fixes its cached answer from that point on.
            if (AppStore.StoreType == EAppStore.Ouya)
            {
                SetButtonImage(Buttons.A, PixGame.Instance.GetImage("ButtonOuyaO"));
                SetButtonImage(Buttons.X, PixGame.Instance.GetImage("ButtonOuyaU"));
                SetButtonImage(Buttons.B, PixGame.Instance.GetImage("ButtonOuyaA"));
                SetButtonImage(Buttons.Y, PixGame.Instance.GetImage("ButtonOuyaY"));
            }
            else if (AppStore.StoreType == EAppStore.AmazonBox)
            {
                SetButtonImage(Buttons.A, PixGame.Instance.GetImage("ButtonAmazonA"));
                SetButtonImage(Buttons.X, PixGame.Instance.GetImage("ButtonAmazonX"));
                SetButtonImage(Buttons.B, PixGame.Instance.GetImage("ButtonAmazonB"));
                SetButtonImage(Buttons.Y, PixGame.Instance.GetImage("ButtonAmazonY"));
            }
            else if (AppStore.StoreType == EAppStore.WiiU)
            {
                SetButtonImage(Buttons.A, PixGame.Instance.GetImage("ButtonWiiUA"));
                SetButtonImage(Buttons.X, PixGame.Instance.GetImage("ButtonWiiUX"));
                SetButtonImage(Buttons.B, PixGame.Instance.GetImage("ButtonWiiUB"));
                SetButtonImage(Buttons.Y, PixGame.Instance.GetImage("ButtonWiiUY"));
            }
			else if(AppStore.StoreType == EAppStore.Vita)
			{
                SetButtonImage(Buttons.A, PixGame.Instance.GetImage("ButtonCross"));
                SetButtonImage(Buttons.X, PixGame.Instance.GetImage("ButtonSquare"));
                SetButtonImage(Buttons.B, PixGame.Instance.GetImage("ButtonCircle"));
                SetButtonImage(Buttons.Y, PixGame.Instance.GetImage("ButtonTriangle"));
			}
            else if (AppStore.StoreType == EAppStore.Xbox || (AppStore.StoreType == EAppStore.WindowsStore && UseControllerAsPrimaryInput()))
            {
                SetButtonImage(Buttons.A, PixGame.Instance.GetImage("ButtonA"));
                SetButtonImage(Buttons.X, PixGame.Instance.GetImage("ButtonX"));
                SetButtonImage(Buttons.B, PixGame.Instance.GetImage("ButtonB"));
                SetButtonImage(Buttons.Y, PixGame.Instance.GetImage("ButtonY"));
            }
        }

        /// <summary>
        /// Appends rather than replaces. Repeated calls for a name add more sources, and any one of
        /// them can trigger it.
        /// </summary>
        public void AddMapping(string name, IInputMapping mapping)
        {
            if (!inputMappings.ContainsKey(name))
            {
                inputMappings[name] = new List<IInputMapping>();
            }
            inputMappings[name].Add(mapping);
        }
		
        /// <summary>
        /// The alias receives the same list object, so mappings added later under either name apply
        /// to both. Nothing happens if existingName has no mappings yet, and an existing alias is
        /// replaced.
        /// </summary>
        public void AddMappingAlias(string alias, string existingName)
        {
			if(inputMappings.ContainsKey(existingName))
			{
				inputMappings[alias] = inputMappings[existingName];
			}
        }

		public bool MappingExists(string name)
		{
			return inputMappings.ContainsKey(name);
		}

        public void AddAxis(string name, IInputAxis axis)
        {
            if (!inputAxes.ContainsKey(name))
            {
                inputAxes[name] = new List<IInputAxis>();
            }
            inputAxes[name].Add(axis);
        }

        public void SetButtonImage(Buttons button, PixImage image)
        {
            buttonImages[button] = image;
        }

        /// <summary>
        /// Looks only at the first mapping for the name and at that mapping's first button.
        /// Example: MenuSelect's first mapping is ButtonMapping(A), so the image set for A is
        /// returned. A name whose first mapping is a KeyMapping gives null.
        /// </summary>
        public PixImage GetInputImage(string input)
        {
            if (!inputMappings.ContainsKey(input))
                return null;

            ButtonMapping mapping = inputMappings[input][0] as ButtonMapping;

            if (mapping == null)
                return null;

            if(!buttonImages.ContainsKey(mapping.Buttons[0]))
                return null;

            return buttonImages[mapping.Buttons[0]];
        }

        /// <summary>
        /// True if the name was injected this frame or if any mapping reports it held. Unlike the
        /// edge queries, this ignores ClearPressed.
        /// </summary>
        public bool IsDown(string name)
        {
            if (pressed.ContainsKey(name))
                return true;

            if (inputMappings.ContainsKey(name))
            {
                foreach (IInputMapping mapping in inputMappings[name])
                {
                    if (mapping.IsDown(this))
                        return true;
                }
            }

            return false;

        }

        /// <summary>
        /// An injected name counts on the first frame it appears after being absent. A mapping
        /// counts on its own press edge, or when CheckRepeat fires with this frame's elapsed time.
        /// The loop stops at the first mapping that reports true.
        /// </summary>
        public bool WasPressed(string name)
        {
            if (pressedCleared)
                return false;

            if (pressed.ContainsKey(name) && !lastPressed.ContainsKey(name))
                return true;

            if (inputMappings.ContainsKey(name))
            {
                foreach (IInputMapping mapping in inputMappings[name])
                {
                    if (mapping.WasPressed(this) || mapping.CheckRepeat(this, PixGame.Instance.SecondsElapsed))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// An injected name counts as released on the frame after its last AddPressed, because
        /// Update has cleared it but lastPressed still holds it.
        /// </summary>
        public bool WasReleased(string name)
        {
            if (pressedCleared)
                return false;

            if (!pressed.ContainsKey(name) && lastPressed.ContainsKey(name))
                return true;

            if (inputMappings.ContainsKey(name))
            {
                foreach (IInputMapping mapping in inputMappings[name])
                {
                    if (mapping.WasReleased(this))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// For injected names this fires on release, as in WasReleased. For mappings it fires on
        /// press or repeat, as in WasPressed.
        /// </summary>
        public bool WasClicked(string name)
        {
            if (pressedCleared)
                return false;

            if (!pressed.ContainsKey(name) && lastPressed.ContainsKey(name))
            {
                return true;
            }

            if (inputMappings.ContainsKey(name))
            {
                foreach (IInputMapping mapping in inputMappings[name])
                {
                    if (mapping.WasPressed(this) || mapping.CheckRepeat(this, PixGame.Instance.SecondsElapsed))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first non-zero value among the axes for the name, in the order they were
        /// added. It returns 0 when none is moved or the name is unknown. Example: with the
        /// defaults, a stick reading of 0.6 wins over a held arrow key because the stick axis was
        /// added first.
        /// </summary>
        public float GetAxis(String name)
        {
            if (!inputAxes.ContainsKey(name))
                return 0f;

            for (int i = 0; i < inputAxes[name].Count; i++)
            {
                IInputAxis axis = inputAxes[name][i];
                float value = axis.GetValue(this);
                if (value != 0f)
                    return value;
			}

            return 0f;
        }

        /// <summary>
        /// Decides once and caches the answer. Some store types always count as controller-first.
        /// Others count only if Unity reports at least one joystick name at the first call, so a
        /// controller connected later is not noticed.
        /// </summary>
        public bool UseControllerAsPrimaryInput()
        {
            if (!haveCheckedController)
            {
				if(AppStore.StoreType == EAppStore.AmazonBox || AppStore.StoreType == EAppStore.Ouya || AppStore.StoreType == EAppStore.WiiU)
				{
					useControllerAsPrimaryInput = true;
				}
				else
				{
					useControllerAsPrimaryInput = UnityEngine.Input.GetJoystickNames().Length > 0;
				}
                haveCheckedController = true;
            }

            return useControllerAsPrimaryInput;
        }

        public bool GetInitialInput()
        {
            return GetInitialInput(true, true);
        }

        /// <summary>
        /// Reports a fresh Interrupt click, which ClearPressed suppresses until the next Update.
        /// </summary>
        public bool GetInitialInput(bool needInitialPress, bool assignPlayer)
        {
            if (pressedCleared)
                return false;

            return WasClicked("Interrupt");
      }

        public void AddVibration(float leftMotor, float rightMotor, float durationSeconds)
        {

        }

		public void SetVibration(float leftMotor, float rightMotor)
		{
			
		}
		
		public float RepeatDelay
		{
			get { return repeatDelay; }
			set { repeatDelay = value; }
		}

		public bool RumbleEnabled
		{
			get { return rumbleEnabled; }
			set { rumbleEnabled = value; }
		}

        public GamePadManager GamePadManager
        {
            get { return gamePadManager; }
        }

        /// <summary>
        /// Injects a named press for the current frame only. Update clears it, so it must be called
        /// again on each frame the input should stay down. A call made before that frame's Update
        /// lands in lastPressed after the swap and reads as a release.
        /// </summary>
        public void AddPressed(string key)
        {
            pressed[key] = true;
        }

        /// <summary>
        /// Suppresses the edge queries and HandleGesture until the next Update. IsDown still works.
        /// </summary>
        public void ClearPressed()
        {
            pressedCleared = true;
        }

        public Vector2 GetMousePosition()
        {
            // Returns Unity's raw mouse coordinates, with y measured from the bottom.
            // UpdateUserInterface flips and scales the mouse position before using it for touches,
            // but this does not.
            return new Vector2(UnityEngine.Input.mousePosition.x, UnityEngine.Input.mousePosition.y);
        }

        public void SetMousePosition(Vector2 postion)
        {
        }

        /// <summary>
        /// Per-frame step. Call it before this frame's queries and AddPressed calls.
        /// </summary>
        public void Update(float secondsElapsed)
        {

            secondsSinceLastTap += secondsElapsed;

            // Swapping the two dictionaries and clearing the new current one reuses both without
            // allocating. Afterwards, lastPressed holds exactly the last frame's injected names.
            Dictionary<string, bool> swap = lastPressed;
            lastPressed = pressed;
            pressed = swap;
            pressed.Clear();

            gamePadManager.Update(secondsElapsed);

            pressedCleared = false;
        }


        /// <summary>
        /// Classifies a two-finger movement by comparing the directions the two fingers moved since
        /// the last call. Touches are ordered by TouchID so each finger keeps matching its stored
        /// last position across frames. It empties touchStatus, so single-touch tracking restarts.
        /// It also calls userInterface.HandleGesture directly, so ClearPressed does not suppress
        /// these gestures.
        /// </summary>
        private void HandleMultiTouch(PixUI userInterface, PixTouch touch1, PixTouch touch2)
        {
            touchStatus.Clear();

            if (touch1.TouchID > touch2.TouchID)
            {
                PixTouch swap = touch1;
                touch1 = touch2;
                touch2 = swap;
            }

            // A finger that has just come down has no previous position, so its current one is
            // stored and its delta below is zero.
            if (touch1.TouchState == EPixTouchState.Pressed)
            {
                multiTouchStatus.LastPosition = touch1.Position;
            }
            if (touch2.TouchState == EPixTouchState.Pressed)
            {
                multiTouchStatus.LastPosition2 = touch2.Position;
            }

            if (touch1.TouchState == EPixTouchState.Moved || touch2.TouchState == EPixTouchState.Moved)
            {
                Vector2 delta1 = touch1.Position - multiTouchStatus.LastPosition;
                Vector2 delta2 = touch2.Position - multiTouchStatus.LastPosition2;

                // The dot product of the unit directions is the cosine of the angle between the
                // moves. Above 0.5 means they are within 60 degrees of each other; below -0.5
                // means more than 120 degrees apart. Example: deltas (3,0) and (2,2) give about
                // 0.71, a two-finger drag; (3,0) and (-1,0) give -1, a pinch.
                float directionDifference = Vector2.Dot(Vector2.Normalize(delta1), Vector2.Normalize(delta2));

                // A drag requires both fingers to have moved.
                if (delta1.Length() > 0f && delta2.Length() > 0f && directionDifference > .5f)
                {
                    userInterface.HandleGesture(new PixGesture
                        {
                            GestureType = EPixGestureType.TwoFingerDrag,
                            Position = touch1.Position,
                            Delta = delta1,
                            TouchID = touch1.TouchID,
                            Position2 = touch2.Position,
                            Delta2 = delta2,
                            TouchID2 = touch2.TouchID
                        });
                }
                else if (directionDifference < -.5f)
                {
                    userInterface.HandleGesture(new PixGesture
                        {
                            GestureType = EPixGestureType.Pinch,
                            Position = touch1.Position,
                            Delta = delta1,
                            TouchID = touch1.TouchID,
                            Position2 = touch2.Position,
                            Delta2 = delta2,
                            TouchID2 = touch2.TouchID
                        });
                }
            }

            // Stored after every call, whatever the gesture, so the next deltas cover one frame
            // only.
            multiTouchStatus.LastPosition = touch1.Position;
            multiTouchStatus.LastPosition2 = touch2.Position;

        }

        /// <summary>
        /// Forwards one touch to the UI, then updates its tracking and raises Drag, Hold, Flick,
        /// Tap or DoubleTap gestures. Only a Pressed event starts tracking; events for an untracked
        /// ID reach the UI but raise no gesture. Because HandleMultiTouch empties touchStatus on
        /// frames with two or more touches, only touches pressed on such a frame regain tracking.
        /// </summary>
        public void HandleTouch(PixUI userInterface, PixTouch pixTouch)
        {
            PixTouchStatus status;

            if (touchStatus.ContainsKey(pixTouch.TouchID))
            {
                // A move that doesn't change position is treated as a held touch.

                status = touchStatus[pixTouch.TouchID];

                if (pixTouch.TouchState == EPixTouchState.Moved && pixTouch.Position == status.LastPostion)
                {
                    pixTouch.TouchState = EPixTouchState.Held;
                }
            }


            // The UI sees the touch after a stationary move has been turned into Held, and before
            // this frame's tracking update.
            userInterface.HandleTouch(pixTouch);

            if (touchStatus.ContainsKey(pixTouch.TouchID))
            {
                status = touchStatus[pixTouch.TouchID];
                status.GotInfoThisFrame = true;
                status.LastSecondsElapsed = PixGame.Instance.SecondsElapsed;
                status.TotalSecondsElapsed += status.LastSecondsElapsed;
                ++status.NumSamples;
                status.SecondsSinceLastVelocitySample += status.LastSecondsElapsed;

                // Velocity is measured over every fourth sample. It is also measured at release
                // when fewer than four samples exist, so a short touch still gets a velocity.
                // Example: four frames of 1/60 s covering 20 units give 20 / 0.0667 = 300 units
                // per second.
                if (status.NumSamples % 4 == 0 || (pixTouch.TouchState == EPixTouchState.Released && status.NumSamples < 4))
                {
                    // A move with no time since the last sample has no speed to measure.
                    if (pixTouch.Position != status.PositionOfLastVelocitySample && status.SecondsSinceLastVelocitySample > 0f)
                    {
                        status.Velocity = (pixTouch.Position - status.PositionOfLastVelocitySample) / status.SecondsSinceLastVelocitySample;
                    }
                    else
                    {
                        status.Velocity = Vector2.Zero;
                    }

                    status.PositionOfLastVelocitySample = pixTouch.Position;
                    status.SecondsSinceLastVelocitySample = 0f;
                }

                // The distance from where the touch began drives both the Moved flag and the flick
                // test.
                float distFromStart = Vector2.Distance(status.StartPosition, pixTouch.Position);

                switch (pixTouch.TouchState)
                {
                    case EPixTouchState.Moved:
                        status.LastDelta = pixTouch.Position - status.LastPostion;
                        HandleGesture(userInterface, new PixGesture { GestureType = EPixGestureType.Drag, TouchID = pixTouch.TouchID, Position = pixTouch.Position, Delta = status.LastDelta });
                        status.LastPostion = pixTouch.Position;
                        // Once a touch strays 30 units from its start, it can no longer raise
                        // Hold, even if it comes back.
                        if (distFromStart >= 30f)
                        {
                            status.Moved = true;
                        }
                        touchStatus[pixTouch.TouchID] = status;
                        break;
                    case EPixTouchState.Held:
                        //Hold
                        if (!status.Moved && status.TotalSecondsElapsed > 1f)
                        {
                            HandleGesture(userInterface, new PixGesture { GestureType = EPixGestureType.Hold, TouchID = pixTouch.TouchID, Position = status.StartPosition });
                            // Fires Hold once per touch, after more than 1 s without straying.
                            // Setting Moved stops it from repeating on later held frames.
                            status.Moved = true;
                        }
                        touchStatus[pixTouch.TouchID] = status;
                        break;
                    case EPixTouchState.Released:
                        //Flick
                        if (distFromStart > PixGame.Instance.ScreenPPI * .25f)
                        {
                            // A flick needs the release to lie more than a quarter of ScreenPPI
                            // from the start; for example, more than 40 units at 160 PPI. Its
                            // Delta is the last sampled velocity.
                            HandleGesture(userInterface, new PixGesture { GestureType = EPixGestureType.Flick, TouchID = pixTouch.TouchID, Position = status.StartPosition, Delta = status.Velocity });
                        }
                        //Tap or Double Tap
                        else if (status.TotalSecondsElapsed < .25f)
                        {
                            // A tap within 0.25 s of the previous tap is a double tap. The timer
                            // is reset either way, so a third quick tap also counts as a double
                            // tap.
                            if (secondsSinceLastTap < .25f)
                            {
                                HandleGesture(userInterface, new PixGesture { GestureType = EPixGestureType.DoubleTap, TouchID = pixTouch.TouchID, Position = status.StartPosition });
                            }
                            else
                            {
                                HandleGesture(userInterface, new PixGesture { GestureType = EPixGestureType.Tap, TouchID = pixTouch.TouchID, Position = status.StartPosition });
                            }
                            secondsSinceLastTap = 0f;
                        }
                        // Released touches are dropped whether or not a gesture was raised.
                        touchStatus.Remove(pixTouch.TouchID);
                        break;
                    case EPixTouchState.Invalid:
                        touchStatus.Remove(pixTouch.TouchID);
                        break;
                }
            }
            else
            {
                if (pixTouch.TouchState == EPixTouchState.Pressed)
                {
                    // The last position and the velocity sample point both start at the press
                    // position.
                    touchStatus[pixTouch.TouchID] = new PixTouchStatus { StartPosition = pixTouch.Position, LastPostion = pixTouch.Position, PositionOfLastVelocitySample = pixTouch.Position, GotInfoThisFrame = true };
                }
            }
        }

        /// <summary>
        /// Gestures raised from single touches go through here so that ClearPressed can suppress
        /// them.
        /// </summary>
        private void HandleGesture(PixUI userInterface, PixGesture gesture)
        {
            if (!pressedCleared)
            {
                userInterface.HandleGesture(gesture);
            }
        }

        /// <summary>
        /// Runs once per frame. It first marks every tracked touch as not yet reported, then feeds
        /// the mouse and the platform touches through HandleTouch, which marks the ones it sees.
        /// Nothing is read when PixGame.SupportsTouch is false, and TouchCount then keeps its last
        /// value.
        /// </summary>
        public void UpdateUserInterface(PixUI userInterface)
        {
            // The keys are copied first because writing values back into touchStatus while
            // enumerating its Keys would invalidate the enumerator.
            touchIDs.Clear();
            foreach (int existingTouchID in touchStatus.Keys)
            {
                int touchID = existingTouchID;
                touchIDs.Add(touchID);
            }

            foreach (int touchID in touchIDs)
            {
                PixTouchStatus status = touchStatus[touchID];
                status.GotInfoThisFrame = false;
                touchStatus[touchID] = status;
            }

            if (PixGame.SupportsTouch)
            {
                this.TouchCount = UnityEngine.Input.touchCount;

                if (UseUnityMouse)
                {
                    // Converts Unity's bottom-up mouse coordinates to top-down screen units.
                    // Example: with ScreenScale 2 and ScreenHeight 540, a raw y of 1000 gives 540
                    // - 500 = 40.
                    Vector2 mousePosition = new Vector2(UnityEngine.Input.mousePosition.x / PixGame.ScreenScale, PixGame.Instance.ScreenHeight - UnityEngine.Input.mousePosition.y / PixGame.ScreenScale);
                    if(UnityEngine.Input.GetMouseButtonDown(0))
                    {
                        HandleTouch(userInterface, new PixTouch { Position = mousePosition, TouchState = EPixTouchState.Pressed});
                    }
                    else if (UnityEngine.Input.GetMouseButtonUp(0))
                    {
                        HandleTouch(userInterface, new PixTouch { Position = mousePosition, TouchState = EPixTouchState.Released});
                    }
                    else if (UnityEngine.Input.GetMouseButton(0))
                    {
                        // A held button whose position has not changed becomes Held, otherwise
                        // Moved, matching the stationary check in HandleTouch.
                        if (Vector2.Distance(mousePosition, lastMousePosition) == 0)
                        {
                            HandleTouch(userInterface, new PixTouch { Position =mousePosition, TouchState = EPixTouchState.Held });
                        }
                        else
                        {
                            HandleTouch(userInterface, new PixTouch { Position =mousePosition, TouchState = EPixTouchState.Moved });
                        }
                    }
                    // Updated every frame, pressed or not, so the next frame compares against this
                    // position.
                    lastMousePosition = mousePosition;

                }

				if (TouchCount > 0)
                {
                    // The first two touches are also checked together for a pinch or two-finger
                    // drag, before each touch is handled on its own.
                    if (TouchCount > 1)
                    {
                        HandleMultiTouch(userInterface, PixTouch.FromUnityTouch(UnityEngine.Input.GetTouch(0)), PixTouch.FromUnityTouch(UnityEngine.Input.GetTouch(1)));
                    }


                    for (int i = 0; i < UnityEngine.Input.touchCount; ++i)
                    {
                        PixTouch pixTouch = PixTouch.FromUnityTouch(UnityEngine.Input.GetTouch(i));
                        HandleTouch(userInterface, pixTouch);
                    }
                }
            }
        }
    }
}
