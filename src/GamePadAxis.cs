/*
 * Reads one analog gamepad axis through Unity's named input axes and returns it as a float,
 * optionally falling back to the d-pad when the stick is at rest. The pad side, axis direction and
 * d-pad flag are fixed at construction.
 */
using Microsoft.Xna.Framework;

namespace PixelEngine {
    public class GamePadAxis : IInputAxis {

        EGamePad gamePad;
        EGamePadAxis gamePadAxis;
        bool includeDPad;

        public GamePadAxis (EGamePad gamePad, EGamePadAxis gamePadAxis, bool includeDPad = false) {
            this.gamePad = gamePad;
            this.gamePadAxis = gamePadAxis;
            this.includeDPad = includeDPad;
        }

        public float GetValue (PixInputManager inputManager) {
            float value = 0;

            // Any pad value other than Left reads the right stick; each axis name must be defined
            // in Unity's input settings, or GetAxis throws.
            if (this.gamePad == EGamePad.Left) {
                if (this.gamePadAxis == EGamePadAxis.LeftRight) {
                    value += UnityEngine.Input.GetAxis("Axis Stick Horizontal");
                }
                else {
                    value += UnityEngine.Input.GetAxis("Axis Stick Vertical");
                }
            }
            else {
                if (this.gamePadAxis == EGamePadAxis.LeftRight) {
                    value += UnityEngine.Input.GetAxis("Axis Right Stick Horizontal");
                }
                else {
                    value += UnityEngine.Input.GetAxis("Axis Right Stick Vertical");
                }
            }


            // Only a stick reading of exactly zero lets the d-pad through, so any stick deflection
            // overrides it: stick 0.2 with d-pad 1 returns 0.2.
            if (this.includeDPad && value == 0) {
                if (this.gamePadAxis == EGamePadAxis.LeftRight) {
                    value += UnityEngine.Input.GetAxis("Axis DPad Horizontal");
                }
                else {
                    value += UnityEngine.Input.GetAxis("Axis DPad Vertical");
                }
            }

            return value;
        }
    }
}
