#region Using Statements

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
    /// Represents a touch button whose content is surrounded by a nine patch, which is pressed when the touch button is pressed.
    /// </summary>
    public class BorderedTouchButton : TouchButton
    {
        private PixImage unpressedNinePatch;
        /// <summary>
        /// Gets/sets the nine-patch to show when the touch button is not pressed.
        /// </summary>
        public PixImage UnpressedNinePatch
        {
            get { return unpressedNinePatch; }
            set
            {
                unpressedNinePatch = value;
                UpdateNinePatch();
            }
        }

        private PixImage pressedNinePatch;
        /// <summary>
        /// Gets/sets the nine-patch to show when the touch button is pressed.
        /// </summary>
        public PixImage PressedNinePatch
        {
            get { return pressedNinePatch; }
            set
            {
                pressedNinePatch = value;
                UpdateNinePatch();
            }
        }

        /// <summary>
        /// Any element assigned here is wrapped in a stretched NinePatch, so the getter returns the
        /// NinePatch, not the element. The casts below rely on this.
        /// </summary>
        public override UIElement Child
        {
            get
            {
                return base.Child;
            }
            set
            {
                if (value == null)
                {
                    base.Child = null;
                }
                else
                {
                    base.Child = new NinePatch(unpressedNinePatch)
                        {
                            HorizontalAlignment = EHorizontalAlignment.Stretch,
                            VerticalAlignment = EVerticalAlignment.Stretch,
                            Child = value
                        };
                }
            }
        }

        /// <summary>
        /// Creates a new touch button with the specified name.
        /// </summary>
        /// <param name="name">The name of the button.</param>
        public BorderedTouchButton(string name)
            : this(name, null)
        {

        }

        /// <summary>
        /// Creates a new touch button with the specified name.
        /// </summary>
        /// <param name="name">The name of the button.</param>
        public BorderedTouchButton(string name, UIElement child)
            : base(name)
        {
            // Set before Child, because the Child setter builds the NinePatch from
            // unpressedNinePatch. Writing the fields directly skips UpdateNinePatch during
            // construction.
            pressedNinePatch = PixUI.DefaultPressedNinePatch;
            unpressedNinePatch = PixUI.DefaultUnpressedNinePatch;
            Child = child;
        }

        protected virtual void UpdateNinePatch()
        {
            // Picks the image for the current state before the NinePatch refreshes it.
            PressedChanged();
            if (Child != null)
            {
                (Child as NinePatch).UpdateImage();
            }
        }

        /// <summary>
        /// Shows the pressed image only when the button is pressed and the press began on it.
        /// </summary>
        protected override void PressedChanged()
        {
            if (Child != null)
            {
                (Child as NinePatch).Image = Pressed && gotInitialPress ? PressedNinePatch : UnpressedNinePatch;
            }
        }
    }
}
