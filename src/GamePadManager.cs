/*
 * Wraps Unity's Input axes and buttons into per-frame gamepad queries. Update copies each axis
 * reading into its last-frame field and then reads the new value, so it must run once per frame
 * before IsDown, WasPressed or WasReleased are asked. Directional buttons on the d-pad and left
 * stick come from the sign of the stored axis values. Their press and release edges come from
 * comparing the two frames, while every other button is looked up by the name ButtonName gives it.
 */
using UnityEngine;

namespace PixelEngine
{
	public class GamePadManager
	{
		/// <summary>
		/// Current and previous d-pad axis readings; having both is what lets WasPressed and
		/// WasReleased see a change between frames.
		/// </summary>
		private float dPadHorizontalValue = 0f;
		private float dPadVerticalValue = 0f;
		private float lastDPadHorizontalValue = 0f;
		private float lastDPadVerticalValue = 0f;

		private float leftThumbstickHorizontalValue = 0f;
		private float leftThumbstickVerticalValue = 0f;
		private float lastLeftThumbstickHorizontalValue = 0f;
		private float lastLeftThumbstickVerticalValue = 0f;

		private float leftTriggerValue = 0f;
		private float lastLeftTriggerValue = 0f;

		private float rightTriggerValue = 0f;
		private float lastRightTriggerValue = 0f;

		public GamePadManager()
		{
		}

		/// <summary>
		/// Maps a button to the input manager name used by the default branches of the queries;
		/// directional buttons and any value not listed here fall through to "Button Unknown", so
		/// only the listed buttons have a real name to query.
		/// </summary>
		public string ButtonName(Buttons button)
		{
			string name = "Button Unknown";

			switch (button)
			{
			case Buttons.A:
				name = "Button A";
				break;
			case Buttons.B:
				name = "Button B";
				break;
			case Buttons.X:
				name = "Button X";
				break;
			case Buttons.Y:
				name = "Button Y";
				break;
			case Buttons.Start:
				name = "Button Start";
				break;
			case Buttons.Back:
				name = "Button Back";
				break;
			case Buttons.LeftShoulder:
				name = "Button Left Shoulder";
				break;
			case Buttons.RightShoulder:
				name = "Button Right Shoulder";
				break;
			case Buttons.LeftTrigger:
				name = "Button Left Trigger";
				break;
			case Buttons.RightTrigger:
				name = "Button Right Trigger";
				break;
			}

			return name;
		}

		public void Update(float secondsElapsed)
		{
			// The old value is saved before the new read; otherwise last and current would be
			// equal and no edge could ever be detected.
			lastDPadHorizontalValue = dPadHorizontalValue;
			lastDPadVerticalValue = dPadVerticalValue;
			dPadHorizontalValue = Input.GetAxis("Axis DPad Horizontal");
			dPadVerticalValue = Input.GetAxis("Axis DPad Vertical");

			lastLeftThumbstickHorizontalValue = leftThumbstickHorizontalValue;
			lastLeftThumbstickVerticalValue = leftThumbstickVerticalValue;
			leftThumbstickHorizontalValue = Input.GetAxis("Axis Stick Horizontal");
			leftThumbstickVerticalValue = Input.GetAxis("Axis Stick Vertical");

			lastLeftTriggerValue = leftTriggerValue;
			leftTriggerValue = Input.GetAxis("Axis Trigger Left");

			lastRightTriggerValue = rightTriggerValue;
			rightTriggerValue = Input.GetAxis("Axis Trigger Right");
		}

		/// <summary>
		/// A press counts only when the axis was exactly zero last frame and has the matching sign
		/// now: DPadUp with last 0 and current 1 is true, but on the next frame, with last 1 and
		/// current 1, it is false. An axis that jumps from 0.4 to -0.3 in one frame reports no
		/// press in either direction.
		/// </summary>
		public bool WasPressed(Buttons button)
		{
			bool wasPressed = false;

			switch (button)
			{
			case Buttons.DPadUp:
				wasPressed = (lastDPadVerticalValue == 0f && dPadVerticalValue > 0f);
				break;
			case Buttons.DPadDown:
				wasPressed = (lastDPadVerticalValue == 0f && dPadVerticalValue < 0f);
				break;
			case Buttons.DPadLeft:
				wasPressed = (lastDPadHorizontalValue == 0f && dPadHorizontalValue < 0f);
				break;
			case Buttons.DPadRight:
				wasPressed = (lastDPadHorizontalValue == 0f && dPadHorizontalValue > 0f);
				break;
			case Buttons.LeftThumbstickUp:
				wasPressed = (lastLeftThumbstickVerticalValue == 0f && leftThumbstickVerticalValue > 0f);
				break;
			case Buttons.LeftThumbstickDown:
				wasPressed = (lastLeftThumbstickVerticalValue == 0f && leftThumbstickVerticalValue < 0f);
				break;
			case Buttons.LeftThumbstickLeft:
				wasPressed = (lastLeftThumbstickHorizontalValue == 0f && leftThumbstickHorizontalValue < 0f);
				break;
			case Buttons.LeftThumbstickRight:
				wasPressed = (lastLeftThumbstickHorizontalValue == 0f && leftThumbstickHorizontalValue > 0f);
				break;
			default:
				// Non-directional buttons defer to Unity's own per-frame button-down state through
				// the mapped name.
				wasPressed = Input.GetButtonDown(ButtonName(button));
				break;
			}
			return wasPressed;
		}

		/// <summary>
		/// Mirrors WasPressed: the axis must have had the matching sign last frame and be exactly
		/// zero now, so a stick resting at 0.01 never reports a release.
		/// </summary>
		public bool WasReleased(Buttons button)
		{
			bool wasReleased = false;

			switch (button)
			{
			case Buttons.LeftThumbstickUp:
				wasReleased = (lastLeftThumbstickVerticalValue > 0f && leftThumbstickVerticalValue == 0f);
				break;
			case Buttons.LeftThumbstickDown:
				wasReleased = (lastLeftThumbstickVerticalValue < 0f && leftThumbstickVerticalValue == 0f);
				break;
			case Buttons.LeftThumbstickLeft:
				wasReleased = (lastLeftThumbstickHorizontalValue < 0f && leftThumbstickHorizontalValue == 0f);
				break;
			case Buttons.LeftThumbstickRight:
				wasReleased = (lastLeftThumbstickHorizontalValue > 0f && leftThumbstickHorizontalValue == 0f);
				break;
			case Buttons.DPadUp:
				wasReleased = (lastDPadVerticalValue > 0f && dPadVerticalValue == 0f);
				break;
			case Buttons.DPadDown:
				wasReleased = (lastDPadVerticalValue < 0f && dPadVerticalValue == 0f);
				break;
			case Buttons.DPadLeft:
				wasReleased = (lastDPadHorizontalValue < 0f && dPadHorizontalValue == 0f);
				break;
			case Buttons.DPadRight:
				wasReleased = (lastDPadHorizontalValue > 0f && dPadHorizontalValue == 0f);
				break;
			default:
				wasReleased = Input.GetButtonUp(ButtonName(button));
				break;
			}
			return wasReleased;
		}

		/// <summary>
		/// Looks at the current frame only; any nonzero value of the right sign counts as held, and
		/// no dead zone is applied here.
		/// </summary>
		public bool IsDown(Buttons button)
		{
			bool isDown = false;

			switch (button)
			{
			case Buttons.LeftThumbstickUp:
				isDown = leftThumbstickVerticalValue > 0f;
				break;
			case Buttons.LeftThumbstickDown:
				isDown = leftThumbstickVerticalValue < 0f;
				break;
			case Buttons.LeftThumbstickLeft:
				isDown = leftThumbstickHorizontalValue < 0f;
				break;
			case Buttons.LeftThumbstickRight:
				isDown = leftThumbstickHorizontalValue > 0f;
				break;
			case Buttons.DPadUp:
				isDown = dPadVerticalValue > 0f;
				break;
			case Buttons.DPadDown:
				isDown = dPadVerticalValue < 0f;
				break;
			case Buttons.DPadLeft:
				isDown = dPadHorizontalValue < 0f;
				break;
			case Buttons.DPadRight:
				isDown = dPadHorizontalValue > 0f;
				break;
			default:
				isDown = Input.GetButton(ButtonName(button));
				break;
			}
			return isDown;
		}

		public void Reset()
		{
		}
	}
}
