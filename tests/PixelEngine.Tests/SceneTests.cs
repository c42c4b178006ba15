/*
 * Checks what a game's scenes update and draw, and where the draws land. Objects added to the game
 * are walked every frame. The tests then read the recorded meshes through Quads, which turns each
 * four-vertex quad back into game coordinates. The tests cover plain object lists, the pixel
 * scene's camera with whole-pixel scrolling, and a zoomable scene pushed over the base scene and
 * popped off again.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using UnityEngine;
using Xunit;
using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace PixelEngine.Tests
{
    public class SceneTests
    {
        /// <summary>
        /// Sums the elapsed time it is updated with and counts its draws. It can run an action
        /// during its update, so a test can change the object list partway through a walk.
        /// </summary>
        class CountingObject : PixObject
        {
            public float Seconds;
            public int Draws;
            public Action Updating;

            public override void Update(float secondsElapsed)
            {
                Seconds += secondsElapsed;
                Updating?.Invoke();
            }

            public override void Draw()
            {
                Draws++;
            }
        }

        /// <summary>
        /// Draws the image stretched over a rectangle, as a nine patch draws its parts.
        /// </summary>
        class StretchedImage : PixObject
        {
            public PixImage Image;
            public Rectangle Destination;

            /// <summary>
            /// Uses the whole image as the source rectangle and draws it at depth 0.1 into
            /// Destination through the current 2D scene.
            /// </summary>
            public override void Draw()
            {
                Rectangle source = new Rectangle(0, 0, Image.Width, Image.Height);
                ((PixScene2D)scene).DrawImage(Image, 0.1f, ref source, ref Destination);
            }
        }

        static PixImage Square(int size)
        {
            return PixImageGen.CreateRectangleImage(size, size, PixColor.White, PixColor.White);
        }

        /// <summary>
        /// The left, top, right and bottom of each quad drawn this frame, in game coordinates.
        /// </summary>
        static float[][] Quads()
        {
            // Vertex 3 gives the left and top, and vertex 0 gives the right and bottom. Y is
            // flipped against 180, the test screens' height, because drawn Y grows upward. For
            // example, a 4-pixel square at (10, 20) gives 10, 20, 14, 24.
            return Graphics.Drawn.SelectMany(mesh => mesh.Vertices.Chunk(4))
                .Select(v => new[] { v[3].x, 180 - v[3].y, v[0].x, 180 - v[0].y }).ToArray();
        }

        [Fact]
        public void AddedObjectsAreUpdatedAndDrawnUntilRemoved()
        {
            var game = new PixGame2D(320, 180);
            UnityHost host = GameRunner.Start(game);
            var sprite = new PixDrawable(Square(4)) { X = 10, Y = 20 };
            var removed = new CountingObject();
            var kept = new CountingObject();
            game.AddObject(sprite);
            game.AddObject(removed);
            game.AddObject(kept);
            // An object that removes itself and adds another mid-walk leaves the rest of the walk to run.
            removed.Updating = () =>
            {
                game.RemoveObject(removed);
                game.AddObject(new CountingObject());
            };

            GameRunner.Frame(host, 0.05f);
            Assert.Equal(new[] { 10f, 20, 14, 24 }, Assert.Single(Quads()));
            // The removed object was updated in the frame it removed itself, and kept was still
            // updated after it.
            Assert.Equal((0.05f, 0.05f), (removed.Seconds, kept.Seconds));

            GameRunner.Frame(host, 0.05f);
            // The object added during the walk draws no quad, so only the sprite's quad is seen.
            Assert.Single(Quads());
            game.RemoveAllObjectsExcept(kept);
            GameRunner.Frame(host, 0.05f);

            // RemoveAllObjectsExcept dropped the sprite and the added object. Kept drew in all
            // three frames, while removed never drew, so its removal took effect before the first
            // frame's draw.
            Assert.Empty(Quads());
            Assert.Equal(0.05f, removed.Seconds);
            Assert.Equal(0, removed.Draws);
            Assert.Equal(3, kept.Draws);
        }

        [Fact]
        public void PixelSceneCameraScrollsEveryDrawByWholePixels()
        {
            var game = new PixGame2D(320, 180);
            UnityHost host = GameRunner.Start(game);
            PixImage image = Square(6);
            // Depths keep the sorted batch in this order: farthest first.
            game.AddObject(new PixDrawable(image) { X = 10.7f, Y = 5.5f, Depth = 0.4f });
            game.AddObject(new PixDrawable(image) { X = 10.7f, Y = 5.5f, Depth = 0.3f, SrcRectangle = new Rectangle(0, 0, 6, 6) });
            game.AddObject(new StretchedImage { Image = image, Destination = new Rectangle(10, 5, 6, 6) });
            // Absolute draws ignore the camera and keep their fractional position, which gives the
            // last quad at 10.5, 5.5.
            game.AddObject(new PixDrawable(image) { X = 10.5f, Y = 5.5f, Depth = 0f, DrawAbsolute = true });
            game.CameraX = 0.4f;
            game.CameraDX = 60;
            game.CameraY = 1;

            // The camera moves 60 * 0.05 = 3, to 3.4. The scrolled quads match floor(10.7) -
            // floor(3.4) = 7 and floor(5.5) - 1 = 4, and the rectangle at (10, 5) lands on the
            // same pixels.
            GameRunner.Frame(host, 0.05f);

            Assert.Equal(3.4f, game.CameraX, 4);
            Assert.Equal(new[]
            {
                new[] { 7f, 4, 13, 10 },
                new[] { 7f, 4, 13, 10 },
                new[] { 7f, 4, 13, 10 },
                new[] { 10.5f, 5.5f, 16.5f, 11.5f },
            }, Quads());
        }

        [Fact]
        public void ZoomableSceneDrawsThroughItsCameraUntilPopped()
        {
            var game = new PixGame2D(320, 180);
            UnityHost host = GameRunner.Start(game);
            game.AddObject(new PixDrawable(Square(4)) { X = 1, Y = 2 });
            var zoomable = new PixZoomableScene();
            game.PushScene(zoomable);
            zoomable.Camera.Position = new Vector2(10, 0);
            zoomable.Camera.Velocity = new Vector2(20, 0);
            zoomable.Camera.Zoom = 2;
            var sprite = new PixDrawable(Square(4)) { X = 21, Y = 30 };
            game.AddObject(sprite);
            game.AddObject(new StretchedImage { Image = Square(4), Destination = new Rectangle(21, 30, 4, 4) });

            // The camera moves to x 11 first, so both draw at ((21 - 11) * 2, 30 * 2), twice the size.
            GameRunner.Frame(host, 0.05f);
            Assert.Equal(new[] { new[] { 20f, 60, 28, 68 }, new[] { 20f, 60, 28, 68 } }, Quads());

            // Popping removes the zoomable scene along with the objects added while it was on top,
            // so the first sprite draws again without zoom.
            game.PopScene();
            GameRunner.Frame(host, 0.05f);
            Assert.Equal(new[] { 1f, 2, 5, 6 }, Assert.Single(Quads()));
            // The popped scene's camera is no longer moved, so it stays at 11.
            Assert.Equal(new Vector2(11, 0), zoomable.Camera.Position);
            // Only the base scene is left, and popping that throws.
            Assert.Throws<InvalidOperationException>(() => game.PopScene());
        }
    }
}
