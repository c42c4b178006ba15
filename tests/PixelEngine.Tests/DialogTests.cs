using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace PixelEngine.Tests
{
    public class DialogTests : IDisposable
    {
        private readonly List<string> chosen = new List<string>();

        public void Dispose()
        {
            PixGame.SupportsTouch = false;
            PixGame.UseDirectionalInputInDialogs = false;
            PixInputManager.UseUnityMouse = false;
        }

        [Fact]
        public void PopupDrawsItsFramedBodyAndRunsTheClickedInputOnce()
        {
            UnityHost host = Start(out PixGame2D game);
            Show(game, host, new Popup("Quit?", Input("Yes"), Input("No")));

            // Centred 148x64: the frame round the 40x8 body, then the 78- and 70-wide buttons 52 high.
            List<float[]> frame = Quads(game.GetImage("PopupOutlineNinePatch"));
            Assert.Equal(9, frame.Count);
            Assert.Equal(new float[] { 86, 58, 2, 2 }, frame[0][..4]);
            Assert.Equal(new float[] { 88, 60, 144, 8 }, frame[4][..4]);
            Assert.Equal(new float[] { 88, 60, 8, 8 }, Quads(game.DefaultFont.FontImage)[0][..4]);
            List<float[]> buttons = Quads(PixUI.DefaultUnpressedNinePatch);
            Assert.Equal(new float[] { 86, 70 }, buttons[0][..2]);
            Assert.Equal(new float[] { 164, 70 }, buttons[9][..2]);
            Click(host, 200, 96);
            Assert.Equal(new[] { "No" }, chosen);
        }

        [Fact]
        public void DirectionalInputMovesTheHighlightRoundTheButtonsAndSelectChoosesIt()
        {
            PixGame.UseDirectionalInputInDialogs = true;
            UnityHost host = Start(out PixGame2D game);
            Show(game, host, new Popup("Save?", Input("Yes"), Input("No"), Input("Cancel")));
            List<float[]> yes = YellowGlyphs(game);
            Key(host, KeyCode.RightArrow);
            List<float[]> no = YellowGlyphs(game);

            Assert.Equal(new[] { 3, 2 }, new[] { yes.Count, no.Count });
            Assert.Equal(78, no[0][0] - yes[0][0]);
            foreach (KeyCode key in new[] { KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.Return })
                Key(host, key);
            Assert.Equal(new[] { "No" }, chosen);
        }

        [Fact]
        public void WithoutDirectionalInputAKeyChoosesTheFirstInputItsMappingNamesAndNothingElseSeesIt()
        {
            UnityHost host = Start(out PixGame2D game);
            PixImage buttonA = PixImageGen.CreateRectangleImage(4, 4, PixColor.Green, PixColor.Green);
            PixGame.InputManager.SetButtonImage(Buttons.A, buttonA);
            var dock = new Dock();
            dock.Children.Add(new Popup("?", Input("Continue"), Input("MenuBack"), Input("ContinueOrBack")));
            var menu = new GameMenu();
            menu.StartRow();
            menu.AddMenuItem(new MenuTextButton(menu, new GameMenuItem("Menu", () => chosen.Add("Menu"))));
            dock.Children.Add(menu);
            Show(game, host, dock);

            // Continue and ContinueOrBack are first mapped to the A button, MenuBack to B.
            Assert.Equal(2, Quads(buttonA).Count);
            foreach (KeyCode key in new[] { KeyCode.RightArrow, KeyCode.Escape, KeyCode.Return })
                Key(host, key);
            Assert.Equal(new[] { "MenuBack", "Continue" }, chosen);
            // Only the menu's item is highlighted.
            Assert.Equal(4, YellowGlyphs(game).Count);
        }

        [Fact]
        public void ADialogPushedOnAnOverlayStackAloneIsShownAndTakesInputUntilPopped()
        {
            UnityHost host = Start(out PixGame2D game);
            var overlay = new OverlayStack { HorizontalAlignment = EHorizontalAlignment.Stretch, VerticalAlignment = EVerticalAlignment.Stretch };
            var popup = new Popup("Quit?", Input("Yes"), new DialogInput("MenuBack", "No", () => chosen.Add("No " + overlay.PopElement().GetType().Name)));
            var menu = new GameMenu();
            menu.StartRow();
            menu.AddMenuItem(new MenuTextButton(menu, new GameMenuItem("Delete", () =>
            {
                chosen.Add("Delete");
                overlay.PushElement(popup);
                game.UserInterface.NeedLayoutUpdate = true;
            })));
            overlay.PushElement(menu);
            Show(game, host, overlay);

            Key(host, KeyCode.Return);
            Key(host, KeyCode.Return);
            // The glyphs of "Quit?", "Yes" and "No", none of the menu's "Delete".
            Assert.Equal(10, Quads(game.DefaultFont.FontImage).Count);
            Key(host, KeyCode.Escape);
            Key(host, KeyCode.Return);
            Assert.Equal(new[] { "Delete", "No Popup", "Delete" }, chosen);
            overlay.Clear();
            Assert.Throws<InvalidOperationException>(() => overlay.PopElement());
        }

        private DialogInput Input(string name)
        {
            return new DialogInput(name, name, () => chosen.Add(name));
        }

        private static UnityHost Start(out PixGame2D game)
        {
            game = new PixGame2D(320, 180);
            UnityHost host = GameRunner.Start(game);
            game.DefaultFont = new PixFont(PixImageGen.CreateGridImage(8, 26, 2, PixColor.White, PixColor.Black));
            game.AddImage("PopupOutlineNinePatch");
            PixGame.InputManager.AddDefaultMappings();
            PixGame.SupportsTouch = true;
            PixInputManager.UseUnityMouse = true;
            return host;
        }

        private static List<float[]> YellowGlyphs(PixGame game)
        {
            return Quads(game.DefaultFont.FontImage).FindAll(q => q[4] == 0);
        }

        private static void Show(PixGame game, UnityHost host, UIElement root)
        {
            game.AddGameState("UI", new UIGameState { Element = root });
            game.SetGameState("UI");
            GameRunner.Frame(host);
        }

        private static void Key(UnityHost host, KeyCode key)
        {
            GameRunner.Frame(host, 1 / 60f, () => UnityEngine.Input.PressKey(key));
            GameRunner.Frame(host, 1 / 60f, () => UnityEngine.Input.ReleaseKey(key));
        }

        /// <summary>
        /// A mouse click at (x, y) in UI coordinates, a quarter second after the last, so that it is no double tap.
        /// </summary>
        private static void Click(UnityHost host, float x, float y)
        {
            UnityEngine.Input.mousePosition = new Vector3(x, PixGame.Instance.ScreenHeight - y, 0);
            for (int i = 0; i < 6; i++)
                GameRunner.Frame(host, 0.05f);
            GameRunner.Frame(host, 1 / 60f, () => UnityEngine.Input.PressMouseButton(0));
            GameRunner.Frame(host, 1 / 60f, () => UnityEngine.Input.ReleaseMouseButton(0));
            GameRunner.Frame(host);
        }

        /// <summary>
        /// The quads drawn this frame with image's texture: x, y (in UI coordinates), width, height, blue.
        /// </summary>
        private static List<float[]> Quads(PixImage image)
        {
            var quads = new List<float[]>();
            foreach (Graphics.DrawnMesh mesh in Graphics.Drawn)
            {
                for (int i = 0; mesh.Texture == image.Texture && i < mesh.Vertices.Length; i += 4)
                {
                    Vector3 corner = mesh.Vertices[i + 3];
                    quads.Add(new[] { corner.x, PixGame.Instance.ScreenHeight - corner.y, mesh.Vertices[i].x - corner.x, corner.y - mesh.Vertices[i].y, mesh.Colors[i].b });
                }
            }
            return quads;
        }
    }
}
