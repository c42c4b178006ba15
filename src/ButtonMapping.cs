namespace PixelEngine
{
	/// <summary>
	/// Maps a name to gamepad buttons, read through the input manager's GamePadManager: it is down,
	/// pressed or released when any of its buttons is.
	/// </summary>
	public class ButtonMapping : IInputMapping
	{
		private float heldSeconds = 0f;
		private int repeatFrame = -1;
		private bool repeated = false;

		public Buttons[] Buttons { get; private set; }

		public ButtonMapping(params Buttons[] buttons)
		{
			Buttons = buttons;
		}

		public bool IsDown(PixInputManager inputManager)
		{
			foreach (Buttons button in Buttons)
			{
				if (inputManager.GamePadManager.IsDown(button))
					return true;
			}
			return false;
		}

		public bool WasPressed(PixInputManager inputManager)
		{
			foreach (Buttons button in Buttons)
			{
				if (inputManager.GamePadManager.WasPressed(button))
					return true;
			}
			return false;
		}

		public bool WasReleased(PixInputManager inputManager)
		{
			foreach (Buttons button in Buttons)
			{
				if (inputManager.GamePadManager.WasReleased(button))
					return true;
			}
			return false;
		}

		/// <summary>
		/// WasPressed and WasClicked both ask in the same frame, so only the first call of a frame
		/// adds the time held; later calls in that frame give the same answer.
		/// </summary>
		public bool CheckRepeat(PixInputManager inputManager, float secondsElapsed)
		{
			if (repeatFrame == UnityEngine.Time.frameCount)
				return repeated;
			repeatFrame = UnityEngine.Time.frameCount;
			repeated = false;

			if (inputManager.RepeatDelay > 0f && IsDown(inputManager))
			{
				heldSeconds += secondsElapsed;
				if (heldSeconds >= inputManager.RepeatDelay)
				{
					heldSeconds -= inputManager.RepeatDelay;
					repeated = true;
				}
			}
			else
			{
				heldSeconds = 0f;
			}
			return repeated;
		}
	}
}
