namespace PixelEngine
{
    /// <summary>
    /// Maps a name to gamepad buttons, read through the input manager's GamePadManager: it is down,
    /// pressed or released when any of its buttons is.
    /// </summary>
    public class ButtonMapping : InputMapping
    {
        public Buttons[] Buttons { get; private set; }

        public ButtonMapping(params Buttons[] buttons)
        {
            Buttons = buttons;
        }

        public override bool IsDown(PixInputManager inputManager)
        {
            foreach (Buttons button in Buttons)
            {
                if (inputManager.GamePadManager.IsDown(button))
                    return true;
            }
            return false;
        }

        public override bool WasPressed(PixInputManager inputManager)
        {
            foreach (Buttons button in Buttons)
            {
                if (inputManager.GamePadManager.WasPressed(button))
                    return true;
            }
            return false;
        }

        public override bool WasReleased(PixInputManager inputManager)
        {
            foreach (Buttons button in Buttons)
            {
                if (inputManager.GamePadManager.WasReleased(button))
                    return true;
            }
            return false;
        }
    }
}
