/*
 * Builds UI element trees on a 320x180 game, shows them with GameRunner.Show, and checks the
 * resulting layouts and the quads drawn per image. Synthetic Unity touches then drive buttons,
 * toggle groups, a repeating button and drag and drop. Touch turns a y measured from the top into
 * Unity's bottom-up screen y and runs one frame holding that touch. Tap first waits without
 * touches, so that successive taps stay single. Dispose resets the static PixGame.SupportsTouch,
 * so its value does not carry into the next test.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace PixelEngine.Tests
{
    public class UITests : IDisposable
    {
        public void Dispose()
        {
            PixGame.SupportsTouch = false;
        }

        [Fact]
        public void LaidOutWidgetsAreDrawnOnTheOverlayAndATapRunsTheButtonsActions()
        {
            UnityHost host = GameRunner.Start(out PixGame2D game);
            // The image is looked up by the same name the ImageElement uses, so its quads can be
            // found.
            PixImage logo = game.AddImage("BrarafenSoftware");
            int pressed = 0, released = 0;
            var stack = new VerticalStack();
            stack.Children.Add(new ImageElement("BrarafenSoftware"));
            stack.Children.Add(new TextBlock("HI"));
            stack.Children.Add(new TextTouchButton("Ok") { PressAction = () => pressed++, ReleaseAction = () => released++ });
            var dock = new Dock();
            dock.Children.Add(new Border { BorderColor = PixColor.Red, BorderThickness = 2, Child = stack });
            GameRunner.Show(game, host, dock);

            // A quad reads x, y, width, height, then red, green, blue, alpha from 0 to 255. The
            // border's top edge is the full 320 width by the 2-pixel thickness.
            Assert.Equal(new float[] { 0, 0, 320, 2, 255, 0, 0, 255 }, GameRunner.Quads(game.SingleWhitePixelImage)[0]);
            // The fourth quad is the right edge, at 320-2 = 318, spanning the full 180 height.
            Assert.Equal(new float[] { 318, 0, 2, 180, 255, 0, 0, 255 }, GameRunner.Quads(game.SingleWhitePixelImage)[3]);
            // The logo is the stack's first child, inset by the border's thickness to 2,2.
            Assert.Equal(new float[] { 2, 2, 24, 12, 255, 255, 255, 255 }, GameRunner.Quads(logo)[0]);
            // "HI", then "Ok" centred in the button's 20-pixel text padding.
            Assert.Equal(new[] { 2f, 10, 24, 32 }, GameRunner.Quads(game.DefaultFont.FontImage).ConvertAll(q => q[0]));
            // HI sits right under the 12-high logo at 2+12 = 14. The button starts 8 lower, at 22,
            // and its text sits at 24+20 = 44.
            Assert.Equal(new[] { 14f, 14, 44, 44 }, GameRunner.Quads(game.DefaultFont.FontImage).ConvertAll(q => q[1]));
            // The 6x6 nine patch keeps its 2-pixel corners and stretches the rest round the 56x48 text block.
            List<float[]> frame = GameRunner.Quads(PixUI.DefaultUnpressedNinePatch);
            // Nine quads: four corners, four edges and the centre.
            Assert.Equal(9, frame.Count);
            // The first quad is the top-left corner at the button's origin 2,22. The centre, the
            // fifth quad, is 56x48: 16x8 of text plus 20 on each side.
            Assert.Equal(new float[] { 2, 22, 2, 2 }, frame[0][..4]);
            Assert.Equal(new float[] { 4, 24, 56, 48 }, frame[4][..4]);

            Wait(host);
            // 30,40 lies inside the 60x52 button, which spans x 2 to 62 and y 22 to 74; while
            // held, the button is drawn with the pressed nine patch.
            Touch(host, TouchPhase.Began, 30, 40);
            Assert.Equal(9, GameRunner.Quads(PixUI.DefaultPressedNinePatch).Count);
            Touch(host, TouchPhase.Ended, 30, 40);
            // Both actions ran once, and the release switches back to the unpressed nine patch.
            Assert.Equal(new[] { 1, 1 }, new[] { pressed, released });
            Assert.Equal(9, GameRunner.Quads(PixUI.DefaultUnpressedNinePatch).Count);
        }

        [Fact]
        public void AlignmentPaddingAndStacksPlaceEachElementInItsRegion()
        {
            UnityHost host = GameRunner.Start(out PixGame2D game);
            var right = new UIElement { Width = 40, Height = 20, HorizontalPadding = 5, VerticalPadding = 3,
                HorizontalAlignment = EHorizontalAlignment.Right, VerticalAlignment = EVerticalAlignment.Bottom };
            var centre = new UIElement { Width = 40, Height = 20,
                HorizontalAlignment = EHorizontalAlignment.Center, VerticalAlignment = EVerticalAlignment.Center };
            var stretch = new UIElement { Width = 40, Height = 20, HorizontalPadding = 5, VerticalPadding = 3, BackgroundColor = new PixColor(0, 0, 255, 200),
                HorizontalAlignment = EHorizontalAlignment.Stretch, VerticalAlignment = EVerticalAlignment.Stretch };
            UIElement[] rows = { new UIElement { Height = 10 }, new UIElement { Height = 10, Greedy = true }, new UIElement { Height = 50, Visible = false },
                new UIElement { Height = 20, VerticalAlignment = EVerticalAlignment.Stretch }, new UIElement { Height = 10 } };
            var column = new VerticalStack { Height = 100, ChildSpacing = 4 };
            column.Children.AddRange(rows);
            UIElement[] cells = { new UIElement { Width = 30, Greedy = true }, new UIElement { Width = 60 } };
            var row = new HorizontalStack { Width = 200, Height = 30, HorizontalAlignment = EHorizontalAlignment.Right };
            row.Children.AddRange(cells);
            var dock = new Dock();
            dock.Children.AddRange(new UIElement[] { right, centre, stretch, column, row });
            GameRunner.Show(game, host, dock);

            // The 40x20 box sits in the bottom-right corner at 280,160. Padding of 5,3 is taken
            // from inside it, leaving content at 285,163 sized 30x14.
            Assert.Equal(new float[] { 285, 163, 30, 14 }, Rect(right.ContentLayout));
            // Centred with no padding: (320-40)/2 = 140 and (180-20)/2 = 80.
            Assert.Equal(new float[] { 140, 80, 40, 20 }, Rect(centre.ContentLayout));
            // Stretch ignores the 40x20 size and fills 320x180, less the padding on each side:
            // 310x174 at 5,3.
            Assert.Equal(new float[] { 5, 3, 310, 174 }, Rect(stretch.ContentLayout));
            // The background covers the padding too.
            Assert.Equal(new float[] { 0, 0, 320, 180, 0, 0, 255, 200 }, GameRunner.Quads(game.SingleWhitePixelImage)[0]);
            // 100 less 50 of visible heights and three spacings of 4 leaves 38, 19 for each expanding row.
            Assert.Equal(new float[] { 0, 0, 320, 10 }, Rect(rows[0].Layout));
            // The greedy row is 10+19 = 29 high. It follows row 0 and one spacing, at 10+4 = 14.
            Assert.Equal(new float[] { 0, 14, 320, 29 }, Rect(rows[1].Layout));
            // The invisible row takes neither height nor a spacing. So row 3 starts at 14+29+4 =
            // 47, and its vertical Stretch makes it expand too: 20+19 = 39.
            Assert.Equal(new float[] { 0, 47, 320, 39 }, Rect(rows[3].Layout));
            // 47+39+4 = 90, and the last 10-high row ends exactly at the column's 100.
            Assert.Equal(new float[] { 0, 90, 320, 10 }, Rect(rows[4].Layout));
            // The 200-wide row is right aligned at 320-200 = 120. The greedy cell takes the
            // 200-30-60 = 110 left over, growing to 140, and the 60-wide cell follows at 260.
            Assert.Equal(new float[] { 120, 0, 140, 30 }, Rect(cells[0].Layout));
            Assert.Equal(new float[] { 260, 0, 60, 30 }, Rect(cells[1].Layout));
        }

        [Fact]
        public void ToggleButtonsOfAGroupKeepOnePressedAndAnUngroupedOneFlips()
        {
            UnityHost host = GameRunner.Start(out PixGame2D game);
            TextTouchButton[] buttons = { new TextTouchButton("A"), new TextTouchButton("B"), new TextTouchButton("C") };
            var row = new HorizontalStack();
            foreach (TextTouchButton button in buttons)
            {
                button.IsToggleButton = true;
                row.Children.Add(button);
            }
            // Only A and B share a toggle group; C is ungrouped.
            buttons[0].ToggleGroup = buttons[1].ToggleGroup = "UITests";
            GameRunner.Show(game, host, row);

            // The buttons are 52 wide.
            Tap(host, 10, 10);
            // A tap on A leaves it pressed after the release.
            Assert.Equal(new[] { true, false, false }, Array.ConvertAll(buttons, b => b.Pressed));
            // The first tap on B releases A. The second tap leaves B pressed, because a grouped
            // toggle stays down when tapped again.
            Tap(host, 70, 10);
            Tap(host, 70, 10);
            Assert.Equal(new[] { false, true, false }, Array.ConvertAll(buttons, b => b.Pressed));
            // The first pressed quad starts at 52, B's left edge.
            Assert.Equal(52, GameRunner.Quads(PixUI.DefaultPressedNinePatch)[0][0]);
            // The ungrouped C flips on, then off again, and the group's B is left as it was.
            Tap(host, 130, 10);
            Assert.True(buttons[2].Pressed);
            Tap(host, 130, 10);
            Assert.Equal(new[] { false, true, false }, Array.ConvertAll(buttons, b => b.Pressed));
        }

        [Fact]
        public void HeldRepeatingButtonClicksAfterTheInitialDelayThenEachRepeatDelay()
        {
            UnityHost host = GameRunner.Start(out PixGame2D game);
            int clicks = 0;
            GameRunner.Show(game, host, new TextTouchButton("Fire") { DoRepeat = true, InitialDelay = 0.25f, RepeatDelay = 0.125f, PressAction = () => clicks++ });

            var counts = new List<int>();
            // No click has run by frame 2, so the press itself does not fire PressAction.
            Touch(host, TouchPhase.Began, 10, 10, 1 / 32f);
            // 1/32 s is exact in binary floating point, so the summed frame times reach 0.25 and
            // 0.375 without rounding.
            for (int frame = 2; frame <= 13; frame++)
            {
                Touch(host, TouchPhase.Stationary, 10, 10, 1 / 32f);
                counts.Add(clicks);
            }
            // Frames of 1/32 s: over 0.25 s on frame 9, then over 0.125 s more on frame 13.
            Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2 }, counts);
        }

        [Fact]
        public void ReleaseActionRunsOnlyForAPressThatBeganOnTheButton()
        {
            UnityHost host = GameRunner.Start(out PixGame2D game);
            int released = 0;
            var row = new HorizontalStack();
            row.Children.AddRange(new[] { new TextTouchButton("Ok") { ReleaseAction = () => released++ }, new UIElement { Width = 100 } });
            GameRunner.Show(game, host, row);
            // A whole tap on the button runs ReleaseAction once.
            Tap(host, 10, 10);

            // x 100 is past the 60-wide button, on the spacer. Sliding onto the button does not
            // press it, so no pressed nine patch is drawn.
            Touch(host, TouchPhase.Began, 100, 10);
            Touch(host, TouchPhase.Moved, 10, 10);
            Assert.Empty(GameRunner.Quads(PixUI.DefaultPressedNinePatch));
            // Ending over the button adds no release, so the count stays at the tap's 1.
            Touch(host, TouchPhase.Ended, 10, 10);
            Assert.Equal(1, released);
        }

        [Fact]
        public void ADropOnAnAcceptingTargetCompletesTheDragAndAnyOtherEndCancelsIt()
        {
            UnityHost host = GameRunner.Start(out PixGame2D game);
            PixImage gem = PixImageGen.CreateRectangleImage(4, 4, PixColor.Green, PixColor.Green);
            var log = new List<string>();
            var row = new HorizontalStack();
            row.Children.AddRange(new[] { new Tile(log, gem), new Tile(log, null) });
            GameRunner.Show(game, host, row);

            // The touch presses the first tile, which starts dragging the gem.
            Touch(host, TouchPhase.Began, 20, 20);
            Touch(host, TouchPhase.Moved, 150, 40);
            // The dragged 4x4 image is centred on the touch: 150-2, 40-2.
            Assert.Equal(new float[] { 148, 38, 4, 4 }, GameRunner.Quads(gem)[0][..4]);
            Touch(host, TouchPhase.Ended, 150, 40);
            // The drop is handled before completion is reported, and the dragged image is no
            // longer drawn afterwards.
            Assert.Equal(new[] { "dropped gem", "completed gem" }, log);
            Assert.Empty(GameRunner.Quads(gem));

            Touch(host, TouchPhase.Began, 20, 20);
            // x 300 is past both 100-wide tiles, so no element accepts the drop and the drag is
            // cancelled. A Canceled touch over the accepting tile cancels as well.
            Touch(host, TouchPhase.Ended, 300, 40);
            Touch(host, TouchPhase.Began, 20, 20);
            Touch(host, TouchPhase.Canceled, 150, 40);
            Assert.Equal(new[] { "dropped gem", "completed gem", "cancelled gem", "cancelled gem" }, log);
            Assert.Empty(GameRunner.Quads(gem));
        }

        /// <summary>
        /// A 100x100 element that starts dragging its image when pressed, or without one accepts drops.
        /// </summary>
        private sealed class Tile : UIElement
        {
            /// <summary>
            /// Both tiles write into the same log, so the test sees the events in the order they
            /// happen.
            /// </summary>
            private readonly List<string> log;
            private readonly PixImage image;

            public Tile(List<string> log, PixImage image)
            {
                this.log = log;
                this.image = image;
                Width = Height = 100;
            }

            /// <summary>
            /// Returns true for every touch. Only a tile with an image starts a drag, on the
            /// Pressed state, from the touch position with "gem" as the drop object.
            /// </summary>
            public override bool HandleTouch(PixTouch touch)
            {
                if (image != null && touch.TouchState == EPixTouchState.Pressed)
                    BeginDrag(touch.TouchID, "gem", image, touch.Position.X, touch.Position.Y);
                return true;
            }

            /// <summary>
            /// Only the imageless tile answers as a drop target, returning itself.
            /// </summary>
            public override UIElement AcceptsDrop(object dropObject, Microsoft.Xna.Framework.Vector2 dropPosition)
            {
                return image == null ? this : null;
            }

            public override bool HandleDrop(object dropObject)
            {
                log.Add("dropped " + dropObject);
                return true;
            }

            public override void HandleDragCompleted(object dropObject)
            {
                log.Add("completed " + dropObject);
            }

            public override void HandleDragCancelled(object dropObject)
            {
                log.Add("cancelled " + dropObject);
            }
        }

        /// <summary>
        /// Sets one touch for a frame; an ended or cancelled one is lifted the frame after.
        /// </summary>
        private static void Touch(UnityHost host, TouchPhase phase, float x, float y, float seconds = 1 / 60f)
        {
            // Test coordinates count y down from the top, while Unity touch positions count up
            // from the bottom, hence ScreenHeight - y.
            var position = new Vector2(x, PixGame.Instance.ScreenHeight - y);
            // The frame length can be set, which the repeat test uses to run frames of 1/32 s.
            GameRunner.Frame(host, seconds, () => Input.SetTouches(new Touch { phase = phase, position = position }));
            if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
                GameRunner.Frame(host, 1 / 60f, () => Input.SetTouches());
        }

        /// <summary>
        /// A quarter second without touches, so that the next tap is no double tap.
        /// </summary>
        private static void Wait(UnityHost host)
        {
            // Six frames of 0.05 s add up to 0.3 s, past the quarter second.
            for (int i = 0; i < 6; i++)
                GameRunner.Frame(host, 0.05f);
        }

        private static void Tap(UnityHost host, float x, float y)
        {
            Wait(host);
            Touch(host, TouchPhase.Began, x, y);
            Touch(host, TouchPhase.Ended, x, y);
        }

        private static float[] Rect(UILayout layout)
        {
            // Offset first, then size, in the same order as the first four values of a quad.
            return new[] { layout.Offset.X, layout.Offset.Y, layout.Width, layout.Height };
        }
    }
}
