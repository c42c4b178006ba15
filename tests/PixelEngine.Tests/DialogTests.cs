/*
 * Tests Popup dialogs and an OverlayStack: how the popup is laid out and drawn, clicks,
 * directional highlighting, keys mapped to inputs, and which element takes input. The constructor
 * starts a game, loads the popup nine-patch and turns on the Unity mouse, and Dispose resets the
 * static input flags the tests change. Input builds a DialogInput that appends its name to chosen,
 * so every assertion compares that list. YellowGlyphs picks out the highlighted glyph quads, and
 * Click performs a timed press and release.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace PixelEngine.Tests
{
    public class DialogTests : IDisposable
    {
        /// <summary>
        /// Each chosen input appends its name here in order.
        /// </summary>
        private readonly List<string> chosen = new List<string>();
        private readonly PixGame2D game;
        private readonly UnityHost host;

        public DialogTests()
        {
            host = GameRunner.Start(out game);
            game.AddImage("PopupOutlineNinePatch");
            PixInputManager.UseUnityMouse = true;
        }

        public void Dispose()
        {
            // These flags are static, so they are reset to keep one test's settings out of the
            // next.
            PixGame.SupportsTouch = false;
            PixGame.UseDirectionalInputInDialogs = false;
            PixInputManager.UseUnityMouse = false;
        }

        [Fact]
        public void PopupDrawsItsFramedBodyAndRunsTheClickedInputOnce()
        {
            GameRunner.Show(game, host, new Popup("Quit?", Input("Yes"), Input("No")));

            // Centred 148x64: the frame round the 40x8 body, then the 78- and 70-wide buttons 52 high.
            List<float[]> frame = GameRunner.Quads(game.GetImage("PopupOutlineNinePatch"));
            Assert.Equal(9, frame.Count);
            // The 148x64 popup centred on 320x180 starts at (86, 58). The first frame quad is its
            // 2x2 corner, and the middle piece spans 148 - 2 * 2 = 144.
            Assert.Equal(new float[] { 86, 58, 2, 2 }, frame[0][..4]);
            Assert.Equal(new float[] { 88, 60, 144, 8 }, frame[4][..4]);
            Assert.Equal(new float[] { 88, 60, 8, 8 }, GameRunner.Quads(game.DefaultFont.FontImage)[0][..4]);
            List<float[]> buttons = GameRunner.Quads(PixUI.DefaultUnpressedNinePatch);
            Assert.Equal(new float[] { 86, 70 }, buttons[0][..2]);
            // Each button is a nine-patch of nine quads, so index 9 starts the second button, 78
            // to the right of the first.
            Assert.Equal(new float[] { 164, 70 }, buttons[9][..2]);
            // The point (200, 96) lies in the No button, which runs over x 164..234 and y 70..122.
            Click(host, 200, 96);
            Assert.Equal(new[] { "No" }, chosen);
        }

        [Fact]
        public void DirectionalInputMovesTheHighlightRoundTheButtonsAndSelectChoosesIt()
        {
            PixGame.UseDirectionalInputInDialogs = true;
            GameRunner.Show(game, host, new Popup("Save?", Input("Yes"), Input("No"), Input("Cancel")));
            List<float[]> yes = YellowGlyphs(game);
            GameRunner.Key(host, KeyCode.RightArrow);
            List<float[]> no = YellowGlyphs(game);

            // The highlight starts on Yes (3 glyphs) and moves to No (2 glyphs), whose text begins
            // one 78-wide button further right.
            Assert.Equal(new[] { 3, 2 }, new[] { yes.Count, no.Count });
            Assert.Equal(78, no[0][0] - yes[0][0]);
            // Ending on No needs the highlight to wrap both ways: No, Cancel, Yes, Cancel, No.
            foreach (KeyCode key in new[] { KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.Return })
                GameRunner.Key(host, key);
            Assert.Equal(new[] { "No" }, chosen);
        }

        [Fact]
        public void WithoutDirectionalInputAKeyChoosesTheFirstInputItsMappingNamesAndNothingElseSeesIt()
        {
            PixImage buttonA = PixImageGen.CreateRectangleImage(4, 4, PixColor.Green, PixColor.Green);
            // The A prompt image is drawn beside every input mapped to that button.
            PixGame.InputManager.SetButtonImage(Buttons.A, buttonA);
            var dock = new Dock();
            dock.Children.Add(new Popup("?", Input("Continue"), Input("MenuBack"), Input("ContinueOrBack")));
            var menu = new GameMenu();
            menu.StartRow();
            menu.AddMenuItem(new MenuTextButton(menu, new GameMenuItem("Menu", () => chosen.Add("Menu"))));
            dock.Children.Add(menu);
            GameRunner.Show(game, host, dock);

            // Continue and ContinueOrBack are first mapped to the A button, MenuBack to B.
            Assert.Equal(2, GameRunner.Quads(buttonA).Count);
            foreach (KeyCode key in new[] { KeyCode.RightArrow, KeyCode.Escape, KeyCode.Return })
                GameRunner.Key(host, key);
            // Escape picks MenuBack, and Return picks Continue rather than ContinueOrBack. The
            // menu's item is never chosen.
            Assert.Equal(new[] { "MenuBack", "Continue" }, chosen);
            // Only the menu's item is highlighted.
            Assert.Equal(4, YellowGlyphs(game).Count);
        }

        [Fact]
        public void ADialogPushedOnAnOverlayStackAloneIsShownAndTakesInputUntilPopped()
        {
            var overlay = new OverlayStack { HorizontalAlignment = EHorizontalAlignment.Stretch, VerticalAlignment = EVerticalAlignment.Stretch };
            // The No input pops the overlay and records the type of what it popped.
            var popup = new Popup("Quit?", Input("Yes"), new DialogInput("MenuBack", "No", () => chosen.Add("No " + overlay.PopElement().GetType().Name)));
            var menu = new GameMenu();
            menu.StartRow();
            menu.AddMenuItem(new MenuTextButton(menu, new GameMenuItem("Delete", () =>
            {
                chosen.Add("Delete");
                overlay.PushElement(popup);
                // The pushed popup needs a new layout before it can be drawn.
                game.UserInterface.NeedLayoutUpdate = true;
            })));
            overlay.PushElement(menu);
            GameRunner.Show(game, host, overlay);

            GameRunner.Key(host, KeyCode.Return);
            // The second Return, with the popup on top, adds nothing to chosen and does not reach
            // the menu.
            GameRunner.Key(host, KeyCode.Return);
            // The glyphs of "Quit?", "Yes" and "No", none of the menu's "Delete".
            Assert.Equal(10, GameRunner.Quads(game.DefaultFont.FontImage).Count);
            // Escape picks the MenuBack input, which pops the popup, and the following Return
            // reaches the menu again.
            GameRunner.Key(host, KeyCode.Escape);
            GameRunner.Key(host, KeyCode.Return);
            Assert.Equal(new[] { "Delete", "No Popup", "Delete" }, chosen);
            overlay.Clear();
            // After Clear the stack is empty, and popping it throws.
            Assert.Throws<InvalidOperationException>(() => overlay.PopElement());
        }

        private DialogInput Input(string name)
        {
            // The name serves both as the input's mapping name and as its label.
            return new DialogInput(name, name, () => chosen.Add(name));
        }

        private static List<float[]> YellowGlyphs(PixGame game)
        {
            // Glyph quads with 0 at index 6 are taken to be the yellow, highlighted ones.
            return GameRunner.Quads(game.DefaultFont.FontImage).FindAll(q => q[6] == 0);
        }

        /// <summary>
        /// A mouse click at (x, y) in UI coordinates, a quarter second after the last, so that it is no double tap.
        /// </summary>
        private static void Click(UnityHost host, float x, float y)
        {
            // Unity's mouse y counts up from the bottom, so the UI y is flipped against the screen
            // height.
            UnityEngine.Input.mousePosition = new Vector3(x, PixGame.Instance.ScreenHeight - y, 0);
            // Six 0.05 s frames are 0.3 s, more than a quarter second since any earlier click.
            for (int i = 0; i < 6; i++)
                GameRunner.Frame(host, 0.05f);
            // The press and the release fall in separate frames, and a final frame lets the click
            // take effect.
            GameRunner.Frame(host, 1 / 60f, () => UnityEngine.Input.PressMouseButton(0));
            GameRunner.Frame(host, 1 / 60f, () => UnityEngine.Input.ReleaseMouseButton(0));
            GameRunner.Frame(host);
        }
    }
}
