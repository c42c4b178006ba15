using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace PixelEngine.Tests
{
    public class MenuTests : IDisposable
    {
        private readonly List<string> chosen = new List<string>();
        private PixFont savedOptionsFont;

        public void Dispose()
        {
            PixGame.SupportsTouch = false;
            if (savedOptionsFont != null)
                OptionsMenuItem.Font = savedOptionsFont;
        }

        [Fact]
        public void GameMenuRunsATappedOrKeySelectedItemOnceAndHighlightsIt()
        {
            UnityHost host = Start(out PixGame2D game);
            PixGame.SupportsTouch = true;
            var menu = new GameMenu();
            foreach (string name in new[] { "New", "Load", "Quit" })
            {
                menu.StartRow();
                menu.AddMenuItem(new MenuTextButton(menu, Item(name)));
            }
            Show(game, host, menu);

            Tap(host, 50, 78);
            Assert.Equal(new[] { "Load" }, chosen);
            // Each item is a 52-pixel row; the highlighted item's text is yellow.
            Assert.Equal(new[] { 74f, 74, 74, 74 }, YellowGlyphRows(game));
            Key(host, KeyCode.DownArrow);
            Key(host, KeyCode.Return);
            GameRunner.Frame(host);
            Assert.Equal(new[] { "Load", "Quit" }, chosen);
            Assert.Equal(new[] { 126f, 126, 126, 126 }, YellowGlyphRows(game));
        }

        [Fact]
        public void MultiRowMenuMovesAlongRowsIntoTheNextAndToTheClosestItemUpOrDown()
        {
            UnityHost host = Start(out PixGame2D game);
            var menu = new GameMenu();
            var items = new List<MenuTextButton>();
            foreach (string row in new[] { "AB", "CDE" })
            {
                menu.StartRow();
                foreach (char name in row)
                {
                    items.Add(new MenuTextButton(menu, Item(name.ToString())));
                    menu.AddMenuItem(items[items.Count - 1]);
                }
            }
            items[3].Visible = false;
            Show(game, host, menu);

            foreach (KeyCode key in new[] { KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.UpArrow })
            {
                Key(host, key);
                Key(host, KeyCode.Return);
            }
            // E sits at x 152-228, nearest to B (76-152) in the row above.
            Assert.Equal(new[] { "B", "C", "E", "A", "E", "B" }, chosen);
        }

        [Fact]
        public void OptionsMenuStepsOverHiddenRowsAndItsItemsSetTheirBoundPropertiesByKeyOrTouch()
        {
            UnityHost host = Start(out PixGame2D game);
            PixGame.SupportsTouch = true;
            var settings = new Settings();
            int started = 0;
            var size = new EnumerationOptionsMenuItem("Size", settings, "Size", new[] { "S", "M", "L" });
            var mute = new BooleanOptionsMenuItem("Mute", settings, "Mute", "Off", "On", true);
            // A boolean row measures as wide as an enumeration row showing the same text.
            mute.GetSize(out float muteWidth, out _);
            new EnumerationOptionsMenuItem("Mute", settings, "Size", new[] { "On" }).GetSize(out float enumerationWidth, out _);
            Assert.Equal(enumerationWidth, muteWidth);
            var menu = new OptionsMenu(new List<OptionsMenuItem>
            {
                new ActionOptionsMenuItem("Go", () => started++), size, mute, new ActionOptionsMenuItem("Hid", () => started += 100) { Visible = false }
            });
            Show(game, host, menu);

            Key(host, KeyCode.Return);
            Key(host, KeyCode.DownArrow);
            var sizes = new List<int>();
            foreach (KeyCode key in new[] { KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.Return })
            {
                Key(host, key);
                sizes.Add(settings.Size);
            }
            Assert.Equal(new[] { 1, 2, 0, 2, 0 }, sizes);
            Assert.Equal(1, started);
            Key(host, KeyCode.DownArrow);
            Assert.Equal("On", mute.ValueText.Text);
            Key(host, KeyCode.LeftArrow);
            Assert.True(settings.Mute);
            Assert.Equal("Off", mute.ValueText.Text);
            Key(host, KeyCode.DownArrow);
            Key(host, KeyCode.Return);
            Assert.Equal(2, started);
            Key(host, KeyCode.UpArrow);
            // Rows are 64 high; Mute's name is centred in the third.
            Assert.Equal(new[] { 156f, 156, 156, 156 }, YellowGlyphRows(game));

            // A press on a row selects it, and tapping its value button (x 168-220, y 70-122) clicks MenuSelect.
            Tap(host, 190, 96);
            Assert.Equal(1, menu.SelectedIndex);
            Assert.Equal("M", size.ValueText.Text);
        }

        private GameMenuItem Item(string name)
        {
            return new GameMenuItem(name, () => chosen.Add(name));
        }

        private sealed class Settings
        {
            public int Size { get; set; }

            public bool Mute { get; set; }
        }

        private UnityHost Start(out PixGame2D game)
        {
            game = new PixGame2D(320, 180);
            UnityHost host = GameRunner.Start(game);
            game.DefaultFont = new PixFont(PixImageGen.CreateGridImage(8, 26, 2, PixColor.White, PixColor.Black));
            PixGame.InputManager.AddDefaultMappings();
            // Options items read their font once, from the first game that uses them.
            savedOptionsFont = OptionsMenuItem.Font;
            OptionsMenuItem.Font = game.DefaultFont;
            return host;
        }

        private static void Show(PixGame game, UnityHost host, UIElement root)
        {
            game.AddGameState("UI", new UIGameState { Element = root });
            game.SetGameState("UI");
            GameRunner.Frame(host);
        }

        private static void Key(UnityHost host, KeyCode key)
        {
            GameRunner.Frame(host, 1 / 60f, () => Input.PressKey(key));
            GameRunner.Frame(host, 1 / 60f, () => Input.ReleaseKey(key));
        }

        private static void Tap(UnityHost host, float x, float y)
        {
            for (int i = 0; i < 6; i++)
                GameRunner.Frame(host, 0.05f, () => Input.SetTouches());
            var position = new Vector2(x, PixGame.Instance.ScreenHeight - y);
            GameRunner.Frame(host, 1 / 60f, () => Input.SetTouches(new Touch { phase = TouchPhase.Began, position = position }));
            GameRunner.Frame(host, 1 / 60f, () => Input.SetTouches(new Touch { phase = TouchPhase.Ended, position = position }));
            GameRunner.Frame(host, 1 / 60f, () => Input.SetTouches());
        }

        /// <summary>
        /// The top of each yellow glyph drawn this frame.
        /// </summary>
        private static float[] YellowGlyphRows(PixGame game)
        {
            var rows = new List<float>();
            foreach (Graphics.DrawnMesh mesh in Graphics.Drawn)
            {
                for (int i = 0; mesh.Texture == game.DefaultFont.FontImage.Texture && i < mesh.Vertices.Length; i += 4)
                {
                    if (mesh.Colors[i].b == 0)
                        rows.Add(game.ScreenHeight - mesh.Vertices[i + 3].y);
                }
            }
            return rows.ToArray();
        }
    }
}
