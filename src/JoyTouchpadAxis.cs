/*
 * Exposes one axis of a joystick touchpad as an input axis, reading the pad's X or Y value each
 * time it is asked and optionally negating it.
 */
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
    /// Represents an input axis on a joystick touchpad.
    /// </summary>
    public class JoyTouchpadAxis : IInputAxis
    {
        private JoyTouchpad pad;
        private EJoyToucpadAxisType axisType;
        private bool invert;

        public JoyTouchpadAxis(JoyTouchpad pad, EJoyToucpadAxisType axisType, bool invert)
        {
            this.pad = pad;
            this.axisType = axisType;
            this.invert = invert;
        }

        public float GetValue(PixInputManager inputManager)
        {
            // Any axis type other than X reads the Y axis, and the input manager argument is not
            // used.
            float value = axisType == EJoyToucpadAxisType.X ? pad.XAxis : pad.YAxis;

            // An inverted axis turns 0.4 into -0.4.
            return invert ? -value : value;
        }
    }
}
