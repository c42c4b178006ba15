using Microsoft.Xna.Framework;

namespace PixelEngine
{
    /// <summary>
    /// An on-screen stick. A press on it captures that touch; while it is held, XAxis and YAxis
    /// give the finger's offset from the centre over half the size, clamped to -1..1, and both
    /// return to 0 when it is released. YAxis grows downwards, as screen y does. Read through
    /// JoyTouchpadAxis.
    /// </summary>
    public class JoyTouchpad: UIElement
    {
        private bool held = false;
        private int touchID;

        public float XAxis { get; private set; }
        public float YAxis { get; private set; }

        public override bool HandleTouch(PixTouch touch)
        {
            if (touch.TouchState == EPixTouchState.Pressed)
            {
                CaptureTouch(touch.TouchID);
                held = true;
                touchID = touch.TouchID;
            }
            else if (!held || touch.TouchID != touchID)
            {
                return base.HandleTouch(touch);
            }

            if (touch.TouchState == EPixTouchState.Released || touch.TouchState == EPixTouchState.Invalid)
            {
                held = false;
                XAxis = 0;
                YAxis = 0;
            }
            else
            {
                Vector2 offset = touch.Position - ContentLayout.Center;
                XAxis = MathHelper.Clamp(offset.X / (ContentLayout.Width / 2), -1, 1);
                YAxis = MathHelper.Clamp(offset.Y / (ContentLayout.Height / 2), -1, 1);
            }
            return true;
        }
    }
}
