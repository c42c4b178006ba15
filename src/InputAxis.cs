/*
 * Builds a digital axis of -1, 0 or +1 from two named buttons polled through PixInputManager,
 * optionally gated by a third modifier button.
 */
using Microsoft.Xna.Framework;

namespace PixelEngine {
    public class InputAxis : IInputAxis {
        string upName;
        string downName;
        string inputModifier;

        public InputAxis (string downName, string upName)
            : this (downName, upName, null) {
        }

        /// <summary>
        /// The down name comes first and the up name second; a null modifier turns the gate off.
        /// </summary>
        public InputAxis (string downName, string upName, string inputModifier) {
            this.upName = upName;
            this.downName = downName;
            this.inputModifier = inputModifier;
        }

        public float GetValue (PixInputManager inputManager) {
            float value = 0;

            if (this.inputModifier != null && inputManager.IsDown (this.inputModifier) == false) {
                return 0;
            }

            // Holding both buttons cancels to 0, and a set modifier that is not held forces 0
            // whatever the buttons do.
            if (inputManager.IsDown (this.upName)) {
                value++;
            }
            if (inputManager.IsDown (this.downName)) {
                value--;
            }

            return value;
        }
    }
}
