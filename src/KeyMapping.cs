using UnityEngine;

namespace PixelEngine
{
    /// <summary>
    /// Maps a name to keyboard keys, read through Unity's Input: it is down, pressed or released
    /// when any of its keys is.
    /// </summary>
    public class KeyMapping : InputMapping
    {
        private PixInputKey[] keys;

        public KeyMapping(params PixInputKey[] keys)
        {
            this.keys = keys;
        }

        public override bool IsDown(PixInputManager inputManager)
        {
            foreach (PixInputKey key in keys)
            {
                if (Input.GetKey(PixInputKeyConverter.ToNativeKey(key)))
                    return true;
            }
            return false;
        }

        public override bool WasPressed(PixInputManager inputManager)
        {
            foreach (PixInputKey key in keys)
            {
                if (Input.GetKeyDown(PixInputKeyConverter.ToNativeKey(key)))
                    return true;
            }
            return false;
        }

        public override bool WasReleased(PixInputManager inputManager)
        {
            foreach (PixInputKey key in keys)
            {
                if (Input.GetKeyUp(PixInputKeyConverter.ToNativeKey(key)))
                    return true;
            }
            return false;
        }
    }
}
