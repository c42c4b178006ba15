using UnityEngine;

namespace PixelEngine
{
	/// <summary>
	/// Maps a name to keyboard keys, read through Unity's Input: it is down, pressed or released
	/// when any of its keys is.
	/// </summary>
	public class KeyMapping : IInputMapping
	{
		private PixInputKey[] keys;
		private float heldSeconds = 0f;
		private int repeatFrame = -1;
		private bool repeated = false;

		public KeyMapping(params PixInputKey[] keys)
		{
			this.keys = keys;
		}

		public bool IsDown(PixInputManager inputManager)
		{
			foreach (PixInputKey key in keys)
			{
				if (Input.GetKey(PixInputKeyConverter.ToNativeKey(key)))
					return true;
			}
			return false;
		}

		public bool WasPressed(PixInputManager inputManager)
		{
			foreach (PixInputKey key in keys)
			{
				if (Input.GetKeyDown(PixInputKeyConverter.ToNativeKey(key)))
					return true;
			}
			return false;
		}

		public bool WasReleased(PixInputManager inputManager)
		{
			foreach (PixInputKey key in keys)
			{
				if (Input.GetKeyUp(PixInputKeyConverter.ToNativeKey(key)))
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
			if (repeatFrame == Time.frameCount)
				return repeated;
			repeatFrame = Time.frameCount;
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
