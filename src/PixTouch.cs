/*
 * Converts a Unity touch into the engine's own touch record, turning the touch phase into an
 * EPixTouchState and the pixel position into scaled game coordinates.
 */
using Microsoft.Xna.Framework;
using UnityEngine;
using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace PixelEngine {
    public struct PixTouch {
        public Vector2 Position;
        public EPixTouchState TouchState;

        /// <summary>
        /// The ID of the touch
        /// </summary>
        public int TouchID;

        public static PixTouch FromUnityTouch (Touch unityTouch) {

            // Canceled touches, and any phase without a case below, keep the Invalid state.
            EPixTouchState state = EPixTouchState.Invalid;
            switch (unityTouch.phase) {
                case TouchPhase.Began:
                    state = EPixTouchState.Pressed;
                    break;
                case TouchPhase.Canceled:
                    state = EPixTouchState.Invalid;
                    break;
                case TouchPhase.Ended:
                    state = EPixTouchState.Released;
                    break;
                case TouchPhase.Moved:
                    state = EPixTouchState.Moved;
                    break;
                case TouchPhase.Stationary:
                    state = EPixTouchState.Held;
                    break;
            }

            // Unity measures touches in pixels with y rising from the bottom. Dividing by
            // ScreenScale and subtracting the scaled y from ScreenHeight makes y grow downward.
            // For example, with scale 2 and height 240, pixel (100, 60) becomes (50, 210).
            Vector2 pos = new Vector2(unityTouch.position.x / PixGame.ScreenScale, PixGame.Instance.ScreenHeight - unityTouch.position.y / PixGame.ScreenScale);

            // The fingerId is copied as TouchID, which lets successive frames' touches be matched
            // to the same finger.
            return new PixTouch() {
                Position = pos,
                TouchState = state,
                TouchID = unityTouch.fingerId
            };
        }
    }
}
