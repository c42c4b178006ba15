/*
 * Checks that sprite draws made during a frame come out in Graphics.Drawn as meshes with the right
 * vertices, UVs, colours, triangles, textures and render order. DrawingState runs test code from
 * its two draw hooks. Start builds a 320×180 PixGame2D, starts its host and makes that state
 * current. Each test then runs GameRunner.Frame and reads the recorded meshes. The static
 * PixGame.SuppressDepthSort flag is shared by all tests, so the test that sets it resets it in a
 * finally block.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using SpriteEffects = Microsoft.Xna.Framework.Graphics.SpriteEffects;
using UnityEngine;
using Xunit;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

namespace PixelEngine.Tests
{
    public class SpriteTests
    {
        /// <summary>
        /// A game state whose draw overrides run whichever hook a test sets; an unset hook makes
        /// that pass draw nothing.
        /// </summary>
        class DrawingState : UIGameState
        {
            public Action InScene;
            public Action InImmediate;

            public override void DrawImages()
            {
                InScene?.Invoke();
            }

            public override void DrawImmediate()
            {
                InImmediate?.Invoke();
            }
        }

        /// <summary>
        /// The host is started before the state is added and selected, and the caller keeps the
        /// returned host to drive frames.
        /// </summary>
        static UnityHost Start(DrawingState state)
        {
            var game = new PixGame2D(320, 180);
            UnityHost host = GameRunner.Start(game);
            game.AddGameState("Draw", state);
            game.SetGameState("Draw");
            return host;
        }

        /// <summary>
        /// Every image is 8 wide and 4 high, so a UV of 0.25 means 2 pixels across or 1 pixel down.
        /// </summary>
        static PixImage Image()
        {
            return PixImageGen.CreateRectangleImage(8, 4, PixColor.White, PixColor.White);
        }

        /// <summary>
        /// Reads PixGame.Instance each time, so it is only usable after Start and gives whichever
        /// scene is current when a hook runs.
        /// </summary>
        static PixScene Scene
        {
            get { return PixGame.Instance.Scene; }
        }

        /// <summary>
        /// The 4×2 source at scale 2 gives an 8×4 quad at (10, 20): x runs 10..18, and y runs
        /// 180-20=160 down to 180-24=156. Depth 0 maps to z 0.3, the start of the clip range.
        /// </summary>
        [Fact]
        public void DrawImageReachesUnityAsAQuadWithItsVerticesUVsAndColour()
        {
            PixImage image = Image();
            var state = new DrawingState
            {
                InScene = () =>
                {
                    // The source rectangle is passed by ref.
                    Rectangle source = new Rectangle(2, 1, 4, 2);
                    Scene.DrawImage(image, 10, 20, 0, ref source, new PixColor(255, 128, 0, 64), 2, SpriteEffects.FlipHorizontally);
                }
            };
            UnityHost host = Start(state);

            GameRunner.Frame(host);

            Graphics.DrawnMesh mesh = Assert.Single(Graphics.Drawn);
            Assert.Same(image.Texture, mesh.Texture);
            // Corners right-bottom, right-top, left-bottom, left-top, y up from the screen's bottom.
            Assert.Equal(new[] { new Vector3(18, 156, 0.3f), new Vector3(18, 160, 0.3f), new Vector3(10, 156, 0.3f), new Vector3(10, 160, 0.3f) }, mesh.Vertices);
            // Source columns 2..6 of 8 and rows 1..3 of 4 counted from the top, left and right swapped.
            Assert.Equal(new[] { new Vector2(0.25f, 0.25f), new Vector2(0.25f, 0.75f), new Vector2(0.75f, 0.25f), new Vector2(0.75f, 0.75f) }, mesh.UVs);
            // The PixColor bytes reach every vertex unchanged as a Color32.
            Assert.All(mesh.Colors, color => Assert.Equal(new Color32(255, 128, 0, 64), color));
            // Two triangles, (2, 1, 0) and (3, 1, 2), both share vertices 1 and 2, which is the
            // quad's diagonal.
            Assert.Equal(new[] { 2, 1, 0, 3, 1, 2 }, mesh.Triangles);
        }

        [Fact]
        public void FlipsSwapTheUVsAndRotationTurnsTheCornersAroundTheOrigin()
        {
            PixImage image = Image();
            PixImage turned = Image();
            var state = new DrawingState
            {
                InImmediate = () =>
                {
                    // With only a vertical flip, v runs 1 at the bottom and 0 at the top. The
                    // second draw also swaps u, which gives the second row of four expected UVs.
                    Scene.DrawImageAbsolute(image, 0, 0, 0, PixColor.White, 1, SpriteEffects.FlipVertically);
                    Scene.DrawImageAbsolute(image, 0, 0, 0, PixColor.White, 1, SpriteEffects.FlipHorizontally | SpriteEffects.FlipVertically);
                    // The assertions expect this batch's mesh first in Graphics.Drawn and the two
                    // DrawImageAbsolute quads together as the second mesh.
                    var batch = new SpriteBatch();
                    batch.Begin(false, PixGame2DLayers.SceneLayer);
                    // The origin (4, 2) is the image's centre, so the quad spans x 6..14 and y
                    // 162..158 before it is turned by Pi.
                    batch.Draw(turned, 10, 20, 0, PixColor.White, MathHelper.Pi, new Microsoft.Xna.Framework.Vector2(4, 2), SpriteEffects.None);
                    batch.End();
                }
            };
            UnityHost host = Start(state);

            GameRunner.Frame(host);

            Assert.Equal(new[]
            {
                new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 1), new Vector2(0, 0),
                new Vector2(0, 1), new Vector2(0, 0), new Vector2(1, 1), new Vector2(1, 0),
            }, Graphics.Drawn[1].UVs);
            // Turned half round its centre, which stays at (10, 20): the right-bottom corner is now left-top.
            float[] expected = { 6, 162, 6, 158, 14, 162, 14, 158 };
            float[] rotated = Graphics.Drawn[0].Vertices.SelectMany(v => new[] { v.x, v.y }).ToArray();
            // A rotation by Pi leaves float rounding in the sines and cosines, so the coordinates
            // are compared within 0.001.
            Assert.Equal(expected, rotated, (a, b) => Math.Abs(a - b) < 0.001f);
        }

        [Fact]
        public void SpritesShareAMeshOnlyWhileTheyRunOnOneTextureAndEachMeshHoldsExactlyItsQuads()
        {
            PixImage a = Image();
            PixImage b = Image();
            // The hook reads count when it runs, so changing count between frames changes what the
            // next frame draws.
            int count = 0;
            var state = new DrawingState
            {
                InImmediate = () =>
                {
                    for (int i = 0; i < count; i++)
                        Scene.DrawImageAbsolute(a, i, 0, 0.5f, PixColor.White);
                    if (count == 2)
                    {
                        Scene.DrawImageAbsolute(b, 0, 0, 0.5f, PixColor.White);
                        Scene.DrawImageAbsolute(a, 0, 0, 0.5f, PixColor.White);
                    }
                }
            };
            UnityHost host = Start(state);

            // More quads than the buffer's first 128, then one, then runs of two and one.
            count = 200;
            GameRunner.Frame(host);
            Graphics.DrawnMesh many = Assert.Single(Graphics.Drawn);
            Assert.Equal(800, many.Vertices.Length);
            // The last quad, index 199, starts at vertex 796 and at triangle index 199 × 6 = 1194.
            Assert.Equal(new[] { 798, 797, 796, 799, 797, 798 }, many.Triangles.Skip(1194));
            // Vertex 799 is the left-top corner of quad 199, whose left edge is at x 199.
            Assert.Equal(199f, many.Vertices[799].x);
            count = 1;
            GameRunner.Frame(host);
            // After the 200-quad frame, one draw yields exactly 4 vertices, so a mesh never keeps
            // quads from an earlier frame.
            Assert.Equal(4, Assert.Single(Graphics.Drawn).Vertices.Length);
            count = 2;
            GameRunner.Frame(host);

            // The runs a, a | b | a give three meshes, because a change of texture ends a mesh
            // even when the texture was used before.
            Assert.Equal(new Texture[] { a.Texture, b.Texture, a.Texture }, Graphics.Drawn.Select(mesh => mesh.Texture));
            Assert.Equal(new[] { 8, 4, 4 }, Graphics.Drawn.Select(mesh => mesh.Vertices.Length));
            Assert.Equal(new[] { 2, 1, 0, 3, 1, 2, 6, 5, 4, 7, 5, 6 }, Graphics.Drawn[0].Triangles);
            Assert.Equal(new[] { 2, 1, 0, 3, 1, 2 }, Graphics.Drawn[2].Triangles);
            Assert.True(Graphics.Drawn[0].RenderQueue < Graphics.Drawn[1].RenderQueue && Graphics.Drawn[1].RenderQueue < Graphics.Drawn[2].RenderQueue);
            Assert.All(Graphics.Drawn.SelectMany(mesh => mesh.Vertices), v => Assert.Equal(0f, v.z));
        }

        [Fact]
        public void DepthSortDrawsTheFarthestFirstGroupingTexturesUnlessSuppressed()
        {
            PixImage a = Image();
            PixImage b = Image();
            var state = new DrawingState
            {
                InScene = () =>
                {
                    // Unsorted, the order would be a (0.2), b (1), a (0.5). Sorted farthest first
                    // it is b (1), a (0.5), a (0.2), so both a quads fall into one mesh.
                    Scene.DrawImage(a, 0, 0, 0.2f);
                    Scene.DrawImage(b, 10, 0, 1);
                    Scene.DrawImage(a, 20, 0, 0.5f);
                }
            };
            UnityHost host = Start(state);
            Camera camera = Camera.main;
            try
            {
                GameRunner.Frame(host);
                Assert.Equal(new Texture[] { b.Texture, a.Texture }, Graphics.Drawn.Select(mesh => mesh.Texture));
                // Every fourth vertex (index 3 of each quad) is a left-top corner. There is one
                // per quad, in drawn order.
                Vector3[] corners = Graphics.Drawn.SelectMany(mesh => mesh.Vertices).Where((v, i) => i % 4 == 3).ToArray();
                Assert.Equal(new[] { 10f, 20, 0 }, corners.Select(v => v.x));
                // Depth 0..1 is spread over the clip range 0.3..1000, times 0.99.
                Assert.Equal(new[] { 990.0, 495.15, 198.24 }, corners.Select(v => Math.Round(v.z, 2)));
                Assert.All(corners, v => Assert.InRange(v.z - camera.transform.position.z, camera.nearClipPlane, camera.farClipPlane));

                PixGame.SuppressDepthSort = true;
                GameRunner.Frame(host);
                // With sorting off, draw order is kept, so a, b, a make three meshes and every z
                // stays 0.
                Assert.Equal(new Texture[] { a.Texture, b.Texture, a.Texture }, Graphics.Drawn.Select(mesh => mesh.Texture));
                Assert.All(Graphics.Drawn.SelectMany(mesh => mesh.Vertices), v => Assert.Equal(0f, v.z));
                // The z = 0 plane must lie inside the camera's clip range for unsorted sprites to
                // show.
                Assert.InRange(-camera.transform.position.z, camera.nearClipPlane, camera.farClipPlane);
            }
            finally
            {
                // The flag is static, so leaving it set would change every later test's drawing.
                PixGame.SuppressDepthSort = false;
            }
        }

        [Fact]
        public void UIOverlayIsDrawnAfterTheSceneOutsideTheSceneCamera()
        {
            // The root element stretches over the whole screen with a red background, so it is
            // drawn as a full-screen overlay quad.
            var state = new DrawingState
            {
                Element = new UIElement
                {
                    BackgroundColor = PixColor.Red,
                    HorizontalAlignment = EHorizontalAlignment.Stretch,
                    VerticalAlignment = EVerticalAlignment.Stretch,
                }
            };
            UnityHost host = Start(state);
            var zoomable = new PixZoomableScene();
            // At zoom 2, the drawable's right-bottom corner at x 8 lands on x 16.
            zoomable.Camera.Zoom = 2;
            PixGame.Instance.PushScene(zoomable);
            PixGame.Instance.AddObject(new PixDrawable(Image()));

            GameRunner.Frame(host);

            Assert.Equal(new[] { PixGame2DLayers.SceneLayer, PixGame2DLayers.Overlay }, Graphics.Drawn.Select(mesh => mesh.Layer));
            Assert.True(Graphics.Drawn[1].RenderQueue > Graphics.Drawn[0].RenderQueue);
            Assert.Equal(16f, Graphics.Drawn[0].Vertices[0].x);
            // The overlay's first vertex is the screen's right-bottom corner (320, 0) at z 0,
            // unaffected by the scene camera's zoom.
            Assert.Equal(new Vector3(320, 0, 0), Graphics.Drawn[1].Vertices[0]);
            Assert.Equal(new Color32(255, 0, 0, 255), Graphics.Drawn[1].Colors[0]);
        }

        [Fact]
        public void DrawableSizeIsItsCellOrImageTimesItsScale()
        {
            Start(new DrawingState());
            // The cell is 4×2 at scale 2, which is 8×4.
            var sprite = new PixDrawable(Image()) { Scale = 2, SrcRectangle = new Rectangle(0, 0, 4, 2) };
            // An image of the same size keeps the cell; from a scale of 0 the size is found again.
            sprite.Image = Image();
            Assert.Equal((true, 8f), (sprite.HaveSrcRectangle, sprite.Width));
            sprite.Scale = 0;
            // Going through a scale of 0 must not lose the cell: at scale 3 the size is recomputed
            // as 4×3 by 2×3.
            sprite.Scale = 3;
            Assert.Equal((12f, 6f), (sprite.Width, sprite.Height));
            sprite.ClearSrcRectangle();
            // Without the cell, the full 8×4 image at scale 3 is 24×12.
            Assert.Equal((24f, 12f), (sprite.Width, sprite.Height));
        }
    }
}
