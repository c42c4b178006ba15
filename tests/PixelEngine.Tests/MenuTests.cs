/*
 * Drives GameMenu and OptionsMenu through the test host with taps and key presses, records which
 * items run in chosen, and reads the highlight from where yellow glyphs are drawn. Tap converts
 * top-down coordinates to Unity's bottom-up touch positions and feeds a press and release over a
 * few frames. YellowGlyphRows reads the glyph quads of the default font drawn this frame. Dispose
 * runs after every test, turning touch support off and restoring any options font a test replaced,
 * because both are static and would otherwise carry into other tests.
 */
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
            // Only a test that replaced the font saved it, so after the others the font is left
            // alone.
            if (savedOptionsFont != null)
                OptionsMenuItem.Font = savedOptionsFont;
        }

        [Fact]
        public void GameMenuRunsATappedOrKeySelectedItemOnceAndHighlightsIt()
        {
            UnityHost host = GameRunner.Start(out PixGame2D game);
            var menu = new GameMenu();
            foreach (string name in new[] { "New", "Load", "Quit" })
            {
                menu.StartRow();
                menu.AddMenuItem(new MenuTextButton(menu, Item(name)));
            }
            GameRunner.Show(game, host, menu);

            // (50, 78) lies in the second 52-pixel row, so the tap runs Load, and only once,
            // though the touch spans a began and an ended frame.
            Tap(host, 50, 78);
            // All four glyphs of "Load" share the row top 74; one row down, the top is 126.
            Assert.Equal(new[] { "Load" }, chosen);
            // Each item is a 52-pixel row; the highlighted item's text is yellow.
            Assert.Equal(new[] { 74f, 74, 74, 74 }, YellowGlyphRows(game));
            // Down moves the highlight from Load to Quit and Return runs Quit; the extra frame
            // draws the new highlight before it is read.
            GameRunner.Key(host, KeyCode.DownArrow);
            GameRunner.Key(host, KeyCode.Return);
            GameRunner.Frame(host);
            Assert.Equal(new[] { "Load", "Quit" }, chosen);
            Assert.Equal(new[] { 126f, 126, 126, 126 }, YellowGlyphRows(game));
        }

        [Fact]
        public void MultiRowMenuMovesAlongRowsIntoTheNextAndToTheClosestItemUpOrDown()
        {
            UnityHost host = GameRunner.Start(out PixGame2D game);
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
            // D is hidden, so moves along the second row skip from C straight to E.
            items[3].Visible = false;
            GameRunner.Show(game, host, menu);

            // Each step is followed by Return, which records where it landed. Right from B, the
            // end of a row, goes to C in the next row. Right from E, the last item, wraps to A.
            // Left from A wraps back to E, and Up from E picks B.
            foreach (KeyCode key in new[] { KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.UpArrow })
            {
                GameRunner.Key(host, key);
                GameRunner.Key(host, KeyCode.Return);
            }
            // E sits at x 152-228, nearest to B (76-152) in the row above.
            Assert.Equal(new[] { "B", "C", "E", "A", "E", "B" }, chosen);
        }

        [Fact]
        public void OptionsMenuStepsOverHiddenRowsAndItsItemsSetTheirBoundPropertiesByKeyOrTouch()
        {
            UnityHost host = GameRunner.Start(out PixGame2D game);
            // Options items read their font once, from the first game that uses them.
            savedOptionsFont = OptionsMenuItem.Font;
            OptionsMenuItem.Font = game.DefaultFont;
            var settings = new Settings();
            int started = 0;
            var size = new EnumerationOptionsMenuItem("Size", settings, "Size", new[] { "S", "M", "L" });
            // Both items reach settings by property name. With Mute false the value text reads
            // "On"; one Left sets Mute true and shows "Off".
            var mute = new BooleanOptionsMenuItem("Mute", settings, "Mute", "Off", "On", true);
            // A boolean row measures as wide as an enumeration row showing the same text.
            mute.GetSize(out float muteWidth, out _);
            new EnumerationOptionsMenuItem("Mute", settings, "Size", new[] { "On" }).GetSize(out float enumerationWidth, out _);
            Assert.Equal(enumerationWidth, muteWidth);
            var menu = new OptionsMenu(new List<OptionsMenuItem>
            {
                new ActionOptionsMenuItem("Go", () => started++), size, mute, new ActionOptionsMenuItem("Hid", () => started += 100) { Visible = false }
            });
            GameRunner.Show(game, host, menu);

            // Return on Go runs it once; Down then selects Size.
            GameRunner.Key(host, KeyCode.Return);
            GameRunner.Key(host, KeyCode.DownArrow);
            var sizes = new List<int>();
            // Right steps Size 0→1→2 and then wraps to 0, Left wraps back to 2, and Return
            // advances it again, wrapping to 0 without running Go.
            foreach (KeyCode key in new[] { KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.Return })
            {
                GameRunner.Key(host, key);
                sizes.Add(settings.Size);
            }
            Assert.Equal(new[] { 1, 2, 0, 2, 0 }, sizes);
            Assert.Equal(1, started);
            GameRunner.Key(host, KeyCode.DownArrow);
            Assert.Equal("On", mute.ValueText.Text);
            GameRunner.Key(host, KeyCode.LeftArrow);
            Assert.True(settings.Mute);
            Assert.Equal("Off", mute.ValueText.Text);
            // Down from Mute steps over the hidden row and wraps to Go, so Return runs Go a second
            // time and the hidden action never runs.
            GameRunner.Key(host, KeyCode.DownArrow);
            GameRunner.Key(host, KeyCode.Return);
            Assert.Equal(2, started);
            // Up wraps back to Mute, whose four glyphs are checked below.
            GameRunner.Key(host, KeyCode.UpArrow);
            // Rows are 64 high; Mute's name is centred in the third.
            Assert.Equal(new[] { 156f, 156, 156, 156 }, YellowGlyphRows(game));

            // A press on a row selects it, and tapping its value button (x 168-220, y 70-122) clicks MenuSelect.
            Tap(host, 190, 96);
            // Size was 0, so the click steps it to 1, shown as "M".
            Assert.Equal(1, menu.SelectedIndex);
            Assert.Equal("M", size.ValueText.Text);
            // With every row hidden, a step moves once and stops.
            menu.Children.ForEach(row => row.Visible = false);
            GameRunner.Key(host, KeyCode.DownArrow);
            // From index 1, the selection ends at index 2, though that row is hidden.
            Assert.Equal(2, menu.SelectedIndex);
        }

        private GameMenuItem Item(string name)
        {
            // Each item adds its own name to chosen when run, so chosen records the run order.
            return new GameMenuItem(name, () => chosen.Add(name));
        }

        /// <summary>
        /// Target for the options items, which reach these properties by the names passed to them.
        /// </summary>
        private sealed class Settings
        {
            public int Size { get; set; }

            public bool Mute { get; set; }
        }

        private static void Tap(UnityHost host, float x, float y)
        {
            // Six frames of 0.05 s with no touch come first. A press then begins and ends at the
            // same point, and a final frame with no touch follows.
            for (int i = 0; i < 6; i++)
                GameRunner.Frame(host, 0.05f, () => Input.SetTouches());
            // Touch positions count y from the bottom of the screen, so the top-down y is mirrored
            // against the screen height.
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
            return GameRunner.Quads(game.DefaultFont.FontImage).FindAll(q => q[6] == 0).ConvertAll(q => q[1]).ToArray();
        }
    }
}
