/*
 * Translates the engine's PixInputKey values into UnityEngine.KeyCode values through one stateless
 * switch with no fallback mapping. A key with a case returns its Unity code, and a key without one
 * throws instead of quietly becoming KeyCode.None. Nothing is cached or shared, so calls can
 * happen in any order and from any caller.
 */
using System;

namespace PixelEngine {

    public static class PixInputKeyConverter {

        /// <summary>
        /// The result depends only on the argument. For example, PixInputKey.Enter matches its case
        /// and returns KeyCode.Return. Passing a PixInputKey member with no case, or an integer
        /// cast to the enum that matches none of them, reaches the default branch and throws.
        /// Callers that build key lists from configuration should therefore expect System.Exception
        /// here.
        /// </summary>
        public static UnityEngine.KeyCode ToNativeKey (PixInputKey key) {

            //Reference doc:
            // http://docs.unity3d.com/ScriptReference/KeyCode.html

            UnityEngine.KeyCode keyCode = UnityEngine.KeyCode.None;

            // Every branch either assigns keyCode and breaks or throws, so the None set before the
            // switch is overwritten on every path that reaches the return.
            switch (key) {
                // None has its own case and converts to KeyCode.None rather than falling to the
                // default branch, so an unbound key converts without throwing.
                case PixInputKey.None:
                    keyCode = UnityEngine.KeyCode.None;
                    break;
                // Some engine names differ from Unity's: Back becomes Backspace and Enter becomes
                // Return, while Tab, Pause, CapsLock, Escape and Space keep the same name on both
                // sides.
                case PixInputKey.Back:
                    keyCode = UnityEngine.KeyCode.Backspace;
                    break;
                case PixInputKey.Tab:
                    keyCode = UnityEngine.KeyCode.Tab;
                    break;
                case PixInputKey.Enter:
                    keyCode = UnityEngine.KeyCode.Return;
                    break;
                case PixInputKey.Pause:
                    keyCode = UnityEngine.KeyCode.Pause;
                    break;
                case PixInputKey.CapsLock:
                    keyCode = UnityEngine.KeyCode.CapsLock;
                    break;
                case PixInputKey.Escape:
                    keyCode = UnityEngine.KeyCode.Escape;
                    break;
                case PixInputKey.Space:
                    keyCode = UnityEngine.KeyCode.Space;
                    break;
                // The navigation keys PageUp, PageDown, End and Home map to the Unity codes of the
                // same name.
                case PixInputKey.PageUp:
                    keyCode = UnityEngine.KeyCode.PageUp;
                    break;
                case PixInputKey.PageDown:
                    keyCode = UnityEngine.KeyCode.PageDown;
                    break;
                case PixInputKey.End:
                    keyCode = UnityEngine.KeyCode.End;
                    break;
                case PixInputKey.Home:
                    keyCode = UnityEngine.KeyCode.Home;
                    break;
                // The arrow keys use the short names Left, Up, Right and Down on the engine side
                // and the Arrow-suffixed names in Unity.
                case PixInputKey.Left:
                    keyCode = UnityEngine.KeyCode.LeftArrow;
                    break;
                case PixInputKey.Up:
                    keyCode = UnityEngine.KeyCode.UpArrow;
                    break;
                case PixInputKey.Right:
                    keyCode = UnityEngine.KeyCode.RightArrow;
                    break;
                case PixInputKey.Down:
                    keyCode = UnityEngine.KeyCode.DownArrow;
                    break;
                case PixInputKey.Insert:
                    keyCode = UnityEngine.KeyCode.Insert;
                    break;
                case PixInputKey.Delete:
                    keyCode = UnityEngine.KeyCode.Delete;
                    break;
                // Letters A through Z map to Unity codes of the same name, one case per letter;
                // shift state is not part of the input, so there is no separate case for capitals.
                case PixInputKey.A:
                    keyCode = UnityEngine.KeyCode.A;
                    break;
                case PixInputKey.B:
                    keyCode = UnityEngine.KeyCode.B;
                    break;
                case PixInputKey.C:
                    keyCode = UnityEngine.KeyCode.C;
                    break;
                case PixInputKey.D:
                    keyCode = UnityEngine.KeyCode.D;
                    break;
                case PixInputKey.E:
                    keyCode = UnityEngine.KeyCode.E;
                    break;
                case PixInputKey.F:
                    keyCode = UnityEngine.KeyCode.F;
                    break;
                case PixInputKey.G:
                    keyCode = UnityEngine.KeyCode.G;
                    break;
                case PixInputKey.H:
                    keyCode = UnityEngine.KeyCode.H;
                    break;
                case PixInputKey.I:
                    keyCode = UnityEngine.KeyCode.I;
                    break;
                case PixInputKey.J:
                    keyCode = UnityEngine.KeyCode.J;
                    break;
                case PixInputKey.K:
                    keyCode = UnityEngine.KeyCode.K;
                    break;
                case PixInputKey.L:
                    keyCode = UnityEngine.KeyCode.L;
                    break;
                case PixInputKey.M:
                    keyCode = UnityEngine.KeyCode.M;
                    break;
                case PixInputKey.N:
                    keyCode = UnityEngine.KeyCode.N;
                    break;
                case PixInputKey.O:
                    keyCode = UnityEngine.KeyCode.O;
                    break;
                case PixInputKey.P:
                    keyCode = UnityEngine.KeyCode.P;
                    break;
                case PixInputKey.Q:
                    keyCode = UnityEngine.KeyCode.Q;
                    break;
                case PixInputKey.R:
                    keyCode = UnityEngine.KeyCode.R;
                    break;
                case PixInputKey.S:
                    keyCode = UnityEngine.KeyCode.S;
                    break;
                case PixInputKey.T:
                    keyCode = UnityEngine.KeyCode.T;
                    break;
                case PixInputKey.U:
                    keyCode = UnityEngine.KeyCode.U;
                    break;
                case PixInputKey.V:
                    keyCode = UnityEngine.KeyCode.V;
                    break;
                case PixInputKey.W:
                    keyCode = UnityEngine.KeyCode.W;
                    break;
                case PixInputKey.X:
                    keyCode = UnityEngine.KeyCode.X;
                    break;
                case PixInputKey.Y:
                    keyCode = UnityEngine.KeyCode.Y;
                    break;
                case PixInputKey.Z:
                    keyCode = UnityEngine.KeyCode.Z;
                    break;
                // Keypad digits are named NumPad on the engine side and Keypad in Unity. No
                // top-row digit appears anywhere in this switch, so only keypad digits convert.
                case PixInputKey.NumPad0:
                    keyCode = UnityEngine.KeyCode.Keypad0;
                    break;
                case PixInputKey.NumPad1:
                    keyCode = UnityEngine.KeyCode.Keypad1;
                    break;
                case PixInputKey.NumPad2:
                    keyCode = UnityEngine.KeyCode.Keypad2;
                    break;
                case PixInputKey.NumPad3:
                    keyCode = UnityEngine.KeyCode.Keypad3;
                    break;
                case PixInputKey.NumPad4:
                    keyCode = UnityEngine.KeyCode.Keypad4;
                    break;
                case PixInputKey.NumPad5:
                    keyCode = UnityEngine.KeyCode.Keypad5;
                    break;
                case PixInputKey.NumPad6:
                    keyCode = UnityEngine.KeyCode.Keypad6;
                    break;
                case PixInputKey.NumPad7:
                    keyCode = UnityEngine.KeyCode.Keypad7;
                    break;
                case PixInputKey.NumPad8:
                    keyCode = UnityEngine.KeyCode.Keypad8;
                    break;
                case PixInputKey.NumPad9:
                    keyCode = UnityEngine.KeyCode.Keypad9;
                    break;
                // The keypad operators map to Unity's Keypad-prefixed codes, with Add becoming
                // KeypadPlus and Subtract becoming KeypadMinus.
                case PixInputKey.Multiply:
                    keyCode = UnityEngine.KeyCode.KeypadMultiply;
                    break;
                case PixInputKey.Add:
                    keyCode = UnityEngine.KeyCode.KeypadPlus;
                    break;
                case PixInputKey.Subtract:
                    keyCode = UnityEngine.KeyCode.KeypadMinus;
                    break;
                case PixInputKey.Decimal:
                    keyCode = UnityEngine.KeyCode.Period;
                    break;
                case PixInputKey.Divide:
                    keyCode = UnityEngine.KeyCode.KeypadDivide;
                    break;
                // Function keys F1 to F12 map to codes of the same name. Any higher function key
                // value has no case and throws.
                case PixInputKey.F1:
                    keyCode = UnityEngine.KeyCode.F1;
                    break;
                case PixInputKey.F2:
                    keyCode = UnityEngine.KeyCode.F2;
                    break;
                case PixInputKey.F3:
                    keyCode = UnityEngine.KeyCode.F3;
                    break;
                case PixInputKey.F4:
                    keyCode = UnityEngine.KeyCode.F4;
                    break;
                case PixInputKey.F5:
                    keyCode = UnityEngine.KeyCode.F5;
                    break;
                case PixInputKey.F6:
                    keyCode = UnityEngine.KeyCode.F6;
                    break;
                case PixInputKey.F7:
                    keyCode = UnityEngine.KeyCode.F7;
                    break;
                case PixInputKey.F8:
                    keyCode = UnityEngine.KeyCode.F8;
                    break;
                case PixInputKey.F9:
                    keyCode = UnityEngine.KeyCode.F9;
                    break;
                case PixInputKey.F10:
                    keyCode = UnityEngine.KeyCode.F10;
                    break;
                case PixInputKey.F11:
                    keyCode = UnityEngine.KeyCode.F11;
                    break;
                case PixInputKey.F12:
                    keyCode = UnityEngine.KeyCode.F12;
                    break;
                // The lock keys are renamed: NumLock becomes Unity's Numlock spelling, and Scroll
                // becomes ScrollLock.
                case PixInputKey.NumLock:
                    keyCode = UnityEngine.KeyCode.Numlock;
                    break;
                case PixInputKey.Scroll:
                    keyCode = UnityEngine.KeyCode.ScrollLock;
                    break;
                // Each Oem key maps to one fixed Unity punctuation code. The method takes no
                // layout or shift information, so the result is the same on every keyboard layout.
                case PixInputKey.OemSemicolon://186	;: [OEM_1]
                    keyCode = UnityEngine.KeyCode.Semicolon;
                    break;
                case PixInputKey.OemPlus://187	=+ [OEM_PLUS]
                    keyCode = UnityEngine.KeyCode.Plus;
                    break;
                case PixInputKey.OemComma://188	,< [OEM_COMMA]
                    keyCode = UnityEngine.KeyCode.Comma;
                    break;
                case PixInputKey.OemMinus://189	-_ [OEM_MINUS]            
                    keyCode = UnityEngine.KeyCode.Minus;
                    break;
                case PixInputKey.OemPeriod://190	.> [OEM_PERIOD]
                    keyCode = UnityEngine.KeyCode.Period;
                    break;
                case PixInputKey.OemQuestion://191	/? [OEM_2]
                    keyCode = UnityEngine.KeyCode.Question;
                    break;
                case PixInputKey.OemOpenBrackets://219	[{ [OEM_4]
                    keyCode = UnityEngine.KeyCode.LeftBracket;
                    break;
                case PixInputKey.OemCloseBrackets://221	]} [OEM_6]
                    keyCode = UnityEngine.KeyCode.RightBracket;
                    break;
                case PixInputKey.OemQuotes://222	'" [OEM_7]
                    keyCode = UnityEngine.KeyCode.DoubleQuote;
                    break;
                case PixInputKey.OemBackslash://226	\| <>
                    keyCode = UnityEngine.KeyCode.Backslash;
                    break;

                // Left and right modifiers have separate cases and separate Unity codes, and there
                // is no combined Shift, Control or Alt case. A caller that accepts either side has
                // to convert and test both keys.
                case PixInputKey.LeftShift:
                    keyCode = UnityEngine.KeyCode.LeftShift;
                    break;
                case PixInputKey.RightShift:
                    keyCode = UnityEngine.KeyCode.RightShift;
                    break;
                case PixInputKey.LeftControl:
                    keyCode = UnityEngine.KeyCode.LeftControl;
                    break;
                case PixInputKey.RightControl:
                    keyCode = UnityEngine.KeyCode.RightControl;
                    break;
                case PixInputKey.LeftAlt:
                    keyCode = UnityEngine.KeyCode.LeftAlt;
                    break;
                case PixInputKey.RightAlt:
                    keyCode = UnityEngine.KeyCode.RightAlt;
                    break;

                // Any key without a case above ends up here. The message is the same for every
                // key, so it does not tell which value failed; the argument has to be logged at
                // the call site.
                default:
                    throw new Exception("Key not supported");
            }

            // This is reached only after a case has assigned keyCode, so the returned value always
            // comes from the matching case.
            return keyCode;

        } // ToNativeKey()

    } // class PixInputKeyConverter

} // namespace PixelEngine
