/*
 * Tests PixInputManager on a 320x180 2D game with the default mappings. Each frame sets Unity's
 * key, button, touch and axis state through GameRunner.Frame's setInput before the host updates.
 * It then reads back action states (IsDown, WasPressed, WasReleased, WasClicked) and axis values.
 * The tests cover press and release edges from keys, pad axes and buttons, held-input repeat
 * timing, presses added by code, axis source precedence, aliases and shared mapping names, and
 * button icons that depend on AppStore.StoreType.
 */
using System;
using UnityEngine;
using Xunit;

namespace PixelEngine.Tests
{
    public class InputTests
    {
        // Exact in binary and under the 0.05 s step cap, so held time adds up without rounding.
        private const float Step = 1 / 32f;

        /// <summary>
        /// GameRunner.Start resets Unity input, and the mappings are then added on the fresh game's
        /// InputManager.
        /// </summary>
        private static UnityHost StartWithDefaultMappings()
        {
            UnityHost host = GameRunner.Start(new PixGame2D(320, 180));
            PixGame.InputManager.AddDefaultMappings();
            return host;
        }

        [Fact]
        public void KeysAndPadDriveTheDefaultActionsAndAxes()
        {
            UnityHost host = StartWithDefaultMappings();
            PixInputManager input = PixGame.InputManager;

            GameRunner.Frame(host, setInput: () =>
            {
                Input.PressKey(KeyCode.Return);
                // The stick's -0.5 both presses MenuLeft and passes straight through as the
                // MoveLeftRight value.
                Input.SetAxis("Axis Stick Horizontal", -0.5f);
            });
            Assert.True(input.WasPressed("MenuSelect"));
            Assert.True(input.WasClicked("Continue"));
            // GetInitialInput is true in this frame, which has a fresh press.
            Assert.True(input.GetInitialInput());
            Assert.False(input.WasPressed("MenuBack"));
            Assert.True(input.WasPressed("MenuLeft"));
            Assert.Equal(-0.5f, input.GetAxis("MoveLeftRight"));

            GameRunner.Frame(host, setInput: () => Input.ReleaseKey(KeyCode.Return));
            Assert.False(input.IsDown("MenuSelect"));
            Assert.False(input.WasPressed("MenuSelect"));
            Assert.True(input.WasReleased("MenuSelect"));
            // The stick is still at -0.5, so MenuLeft stays down without a new press.
            Assert.True(input.IsDown("MenuLeft"));
            Assert.False(input.WasPressed("MenuLeft"));
        }

        [Fact]
        public void HeldInputRepeatsEachRepeatDelayCountingEachFrameOnce()
        {
            UnityHost host = StartWithDefaultMappings();
            PixInputManager input = PixGame.InputManager;
            // MenuSelect repeats through a KeyMapping (Space), MenuNext through a ButtonMapping (d-pad).
            Action<bool> expect = repeated =>
            {
                foreach (string name in new[] { "MenuSelect", "MenuNext" })
                {
                    Assert.Equal(repeated, input.WasPressed(name));
                    Assert.Equal(repeated, input.WasClicked(name));
                }
            };

            GameRunner.Frame(host, Step, () =>
            {
                Input.PressKey(KeyCode.Space);
                Input.SetAxis("Axis DPad Vertical", -1);
            });
            expect(true);
            // One more frame of holding stays under the default repeat delay.
            GameRunner.Frame(host, Step);
            expect(false);

            // Two steps make 1/16 s exactly. With this delay the repeat comes on the fourth frame
            // of the hold and not on the next.
            input.RepeatDelay = 2 * Step;
            GameRunner.Frame(host, Step);
            expect(false);
            GameRunner.Frame(host, Step);
            expect(true);
            GameRunner.Frame(host, Step);
            expect(false);

            // Letting go forgets the time held, so a new hold waits the whole delay again.
            GameRunner.Frame(host, Step, () =>
            {
                Input.ReleaseKey(KeyCode.Space);
                Input.SetAxis("Axis DPad Vertical", 0);
            });
            expect(false);
            GameRunner.Frame(host, Step, () =>
            {
                Input.PressKey(KeyCode.Space);
                Input.SetAxis("Axis DPad Vertical", -1);
            });
            // After a release the press is fresh again, so it reports at once.
            expect(true);
            GameRunner.Frame(host, Step);
            expect(false);
        }

        [Fact]
        public void PadAxesAndButtonsPressAndReleaseOnEdges()
        {
            UnityHost host = StartWithDefaultMappings();
            PixInputManager input = PixGame.InputManager;

            GameRunner.Frame(host, setInput: () => Input.SetAxis("Axis DPad Horizontal", 1));
            // The d-pad axis reaching 1 is one press, reported only in the frame it happens.
            Assert.True(input.WasPressed("MenuRight"));
            GameRunner.Frame(host);
            Assert.False(input.WasPressed("MenuRight"));
            Assert.True(input.IsDown("MenuRight"));
            Assert.False(input.WasReleased("MenuRight"));
            // The axis going back to 0 is the release edge.
            GameRunner.Frame(host, setInput: () => Input.SetAxis("Axis DPad Horizontal", 0));
            Assert.True(input.WasReleased("MenuRight"));
            Assert.False(input.IsDown("MenuRight"));

            GameRunner.Frame(host, setInput: () => Input.SetAxis("Axis Stick Vertical", 0.5f));
            // A positive stick vertical is up, and half deflection is enough to press MenuUp.
            Assert.True(input.WasPressed("MenuUp"));
            Assert.False(input.WasPressed("MenuDown"));
            GameRunner.Frame(host, setInput: () => Input.SetAxis("Axis Stick Vertical", 0));
            Assert.True(input.WasReleased("MenuUp"));

            GameRunner.Frame(host, setInput: () => Input.PressButton("Button B"));
            Assert.True(input.WasPressed("MenuBack"));
            // Button B drives both MenuBack and ContinueOrBack.
            Assert.True(input.IsDown("ContinueOrBack"));
            GameRunner.Frame(host, setInput: () => Input.ReleaseButton("Button B"));
            Assert.True(input.WasReleased("MenuBack"));
        }

        [Fact]
        public void AddedPressClicksOnTheFrameAfterAndClearPressedSilencesOneFrame()
        {
            UnityHost host = StartWithDefaultMappings();
            PixInputManager input = PixGame.InputManager;

            // A touch button adds its name each frame it is held, after the input update.
            GameRunner.Frame(host);
            // Added after the input update, the press shows at once as down and pressed, but not
            // yet as clicked.
            input.AddPressed("Jump");
            Assert.True(input.IsDown("Jump"));
            Assert.True(input.WasPressed("Jump"));
            Assert.False(input.WasClicked("Jump"));
            GameRunner.Frame(host);
            // Adding the name again in the next frame is a hold, not a new press.
            input.AddPressed("Jump");
            Assert.False(input.WasPressed("Jump"));
            GameRunner.Frame(host);
            Assert.False(input.IsDown("Jump"));
            Assert.True(input.WasReleased("Jump"));
            // In the first frame without AddPressed, the action is released and clicked.
            Assert.True(input.WasClicked("Jump"));
            GameRunner.Frame(host);
            Assert.False(input.WasClicked("Jump"));

            GameRunner.Frame(host, setInput: () => Input.PressKey(KeyCode.Escape));
            // ClearPressed hides this frame's new presses, clicks and initial input, but leaves
            // the key down, so its release is still reported later.
            input.ClearPressed();
            Assert.False(input.WasPressed("MenuBack"));
            Assert.False(input.WasClicked("MenuBack"));
            Assert.False(input.GetInitialInput());
            Assert.True(input.IsDown("MenuBack"));
            GameRunner.Frame(host, setInput: () => Input.ReleaseKey(KeyCode.Escape));
            Assert.True(input.WasReleased("MenuBack"));
        }

        [Fact]
        public void AxisTakesItsFirstNonZeroSource()
        {
            UnityHost host = StartWithDefaultMappings();
            PixInputManager input = PixGame.InputManager;
            input.AddMapping("Shift", new KeyMapping(PixInputKey.LeftShift));
            // Zoom reads 0 with only RightArrow held, and 1 once LeftShift is held too.
            input.AddAxis("Zoom", new InputAxis("Left", "Right", "Shift"));

            GameRunner.Frame(host, setInput: () =>
            {
                Input.SetAxis("Axis DPad Horizontal", -1);
                Input.PressKey(KeyCode.RightArrow);
            });
            // The d-pad's -1 wins over the held RightArrow, so the d-pad comes before the keys.
            Assert.Equal(-1f, input.GetAxis("MoveLeftRight"));
            Assert.Equal(0f, input.GetAxis("LookLeftRight"));
            Assert.Equal(0f, input.GetAxis("Zoom"));

            GameRunner.Frame(host, setInput: () =>
            {
                Input.SetAxis("Axis DPad Horizontal", 0);
                Input.PressKey(KeyCode.LeftShift);
                Input.PressKey(KeyCode.UpArrow);
            });
            Assert.Equal((1f, 1f), (input.GetAxis("MoveLeftRight"), input.GetAxis("MoveUpDown")));
            Assert.Equal(1f, input.GetAxis("Zoom"));

            GameRunner.Frame(host, setInput: () => Input.PressKey(KeyCode.LeftArrow));
            // LeftArrow and RightArrow both held cancel to 0.
            Assert.Equal(0f, input.GetAxis("MoveLeftRight"));

            GameRunner.Frame(host, setInput: () =>
            {
                Input.SetAxis("Axis Stick Vertical", 0.25f);
                Input.SetAxis("Axis DPad Vertical", 1);
                Input.SetAxis("Axis Right Stick Horizontal", -0.75f);
                Input.SetAxis("Axis Right Stick Vertical", 0.5f);
            });
            // The stick's 0.25 wins over the d-pad's 1 and the still-held UpArrow, so the stick
            // comes first. The right stick drives the Look axes.
            Assert.Equal(0.25f, input.GetAxis("MoveUpDown"));
            Assert.Equal(-0.75f, input.GetAxis("LookLeftRight"));
            Assert.Equal(0.5f, input.GetAxis("LookUpDown"));
            // An unknown axis name reads 0 and does not throw.
            Assert.Equal(0f, input.GetAxis("Unknown"));

            GameRunner.Frame(host, setInput: () =>
            {
                Input.SetAxis("Axis Stick Vertical", 0);
                Input.SetAxis("Axis DPad Vertical", 0);
                Input.ReleaseKey(KeyCode.RightArrow);
                Input.ReleaseKey(KeyCode.UpArrow);
                Input.PressKey(KeyCode.DownArrow);
            });
            // LeftArrow is still held from before and RightArrow is released, giving -1; DownArrow
            // gives -1 on MoveUpDown.
            Assert.Equal((-1f, -1f), (input.GetAxis("MoveLeftRight"), input.GetAxis("MoveUpDown")));
        }

        [Fact]
        public void MappingsShareNamesAndAliasesAndReadUnityKeys()
        {
            UnityHost host = StartWithDefaultMappings();
            PixInputManager input = PixGame.InputManager;
            input.AddMappingAlias("Fire", "MenuSelect");
            input.AddMappingAlias("Nothing", "Unknown");
            // A second mapping under an existing name adds Home as a further source, and the alias
            // Fire sees it.
            input.AddMapping("MenuSelect", new KeyMapping(PixInputKey.Home));
            input.AddMapping("Broken", new KeyMapping((PixInputKey)999));

            GameRunner.Frame(host, setInput: () => Input.PressKey(KeyCode.Home));
            Assert.True(input.WasPressed("Fire"));
            // An alias to a name with no mapping does not count as an existing mapping.
            Assert.False(input.MappingExists("Nothing"));
            // The unknown key code is accepted by AddMapping and throws only when the mapping is
            // read.
            Assert.Throws<Exception>(() => input.IsDown("Broken"));
        }

        [Theory]
        [InlineData(EAppStore.Ouya, false, "ButtonOuyaO ButtonOuyaU ButtonOuyaA ButtonOuyaY", true)]
        [InlineData(EAppStore.AmazonBox, false, "ButtonAmazonA ButtonAmazonX ButtonAmazonB ButtonAmazonY", true)]
        [InlineData(EAppStore.WiiU, false, "ButtonWiiUA ButtonWiiUX ButtonWiiUB ButtonWiiUY", true)]
        [InlineData(EAppStore.Vita, false, "ButtonCross ButtonSquare ButtonCircle ButtonTriangle", true)]
        [InlineData(EAppStore.Xbox, false, "ButtonA ButtonX ButtonB ButtonY", true)]
        [InlineData(EAppStore.WindowsStore, true, "ButtonA ButtonX ButtonB ButtonY", true)]
        [InlineData(EAppStore.WindowsStore, false, "ButtonA ButtonX ButtonB ButtonY", false)]
        [InlineData(EAppStore.None, true, "ButtonA ButtonX ButtonB ButtonY", false)]
        public void ButtonIconsFollowTheStore(EAppStore store, bool joystick, string icons, bool shown)
        {
            // AppStore.StoreType is static, so it is restored in finally for later tests.
            EAppStore storeBefore = AppStore.StoreType;
            try
            {
                AppStore.StoreType = store;
                PixGame2D game = new PixGame2D(320, 180);
                GameRunner.Start(game);
                if (joystick)
                    Input.SetJoystickNames("Pad");
                foreach (string icon in icons.Split(' '))
                    game.AddImage(icon, PixImageGen.CreateSinglePixelImage(PixColor.White));
                PixInputManager input = PixGame.InputManager;
                input.AddDefaultMappings();
                input.AddMapping("Pause", new KeyMapping(PixInputKey.P));

                // A, X, B and Y, in the order the icons are listed.
                string[] names = { "MainButtonBottom", "MainButtonLeft", "MainButtonRight", "MainButtonTop" };
                for (int i = 0; i < names.Length; i++)
                    Assert.Same(shown ? game.GetImage(icons.Split(' ')[i]) : null, input.GetInputImage(names[i]));
                // MenuNext, the keyboard-only Pause and an unknown name all give no icon.
                Assert.Null(input.GetInputImage("MenuNext"));
                Assert.Null(input.GetInputImage("Pause"));
                Assert.Null(input.GetInputImage("Unknown"));
            }
            finally
            {
                AppStore.StoreType = storeBefore;
            }
        }
    }
}
