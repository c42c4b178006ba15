/*
 * Checks that a MouseCursor image is drawn centred on the pointer, scaled and tinted, on the
 * overlay layer of a 2D game with a UI state and of a 3D game. The input setup supplies the
 * pointer in Unity's y-up pixels, and the expected corners are computed in game units and flipped
 * back. Corners flattens a mesh's vertices into x, y pairs so that a whole quad can be compared in
 * one assertion.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace PixelEngine.Tests
{
    public class CursorTests
    {
        private static float[] Corners(Graphics.DrawnMesh mesh)
        {
            return mesh.Vertices.SelectMany(v => new[] { v.x, v.y }).ToArray();
        }

        [Fact]
        public void CursorFollowsThePointerInGameUnitsOverTheUI()
        {
            // SetScreenScale changes the static PixGame.ScreenScale, and the finally block puts it
            // back to 1 for the other tests.
            try
            {
                PixGame2D game = new PixGame2D(640, 360);
                game.SetScreenScale(2);
                UnityHost host = GameRunner.Start(game);
                PixImage arrow = game.AddImage("BrarafenSoftware");
                game.AddGameState("Menu", new UIGameState { Element = new UIElement { BackgroundColor = PixColor.Blue } });
                game.SetGameState("Menu");
                // The cursor is drawn at scale 2 with a red tint.
                game.MouseCursor = new MouseCursor("BrarafenSoftware", PixColor.Red, 2);

                // Pixels (200, 160), y up, at scale 2 are game units (100, 100).
                GameRunner.Frame(host, setInput: () => Input.mousePosition = new Vector3(200, 160, 0));

                // The UI's blue background is drawn with the single white pixel image, so the
                // overlay holds that quad and the cursor.
                Graphics.DrawnMesh[] overlay = Graphics.Drawn.Where(m => m.Layer == PixGame2DLayers.Overlay).ToArray();
                Assert.Equal(2, overlay.Length);
                Assert.Same(game.SingleWhitePixelImage.Texture, overlay[0].Texture);
                Graphics.DrawnMesh cursor = overlay[1];
                Assert.Same(arrow.Texture, cursor.Texture);
                // A higher render queue puts the cursor on top of the UI.
                Assert.True(cursor.RenderQueue > overlay[0].RenderQueue);
                // 24x12 at scale 2, centred: x 76..124, game y 88..112, which is Unity y 68..92.
                Assert.Equal(new float[] { 124, 68, 124, 92, 76, 68, 76, 92 }, Corners(cursor));
                Assert.All(cursor.Colors, c => Assert.Equal(new Color32(255, 0, 0, 255), c));
            }
            finally
            {
                PixGame.ScreenScale = 1;
            }
        }

        [Fact]
        public void Game3DDrawsTheCursorOnItsOverlay()
        {
            PixGame3D game = new PixGame3D(320, 180);
            UnityHost host = GameRunner.Start(game);
            game.PushScene(new Pix3DScene());
            game.AddImage("BrarafenSoftware");
            game.MouseCursor = new MouseCursor("BrarafenSoftware", PixColor.White, 1);

            GameRunner.Frame(host, setInput: () => Input.mousePosition = new Vector3(50, 130, 0));

            // The cursor is the only mesh on the 3D overlay layer.
            Graphics.DrawnMesh cursor = Graphics.Drawn.Single(m => m.Layer == PixGame3DLayers.Overlay);
            // 24x12 centred on game (50, 50): x 38..62, game y 44..56, which is Unity y 124..136.
            Assert.Equal(new float[] { 62, 124, 62, 136, 38, 124, 38, 136 }, Corners(cursor));
        }
    }
}
