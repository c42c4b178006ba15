/*
 * Runs a 320x180 3D game frame by frame through GameRunner and checks what it hands to Unity. Quad
 * objects draw through the Pix3DScene, and the meshes in UnityEngine.Graphics.Drawn are read back
 * for vertices, UVs, colours and triangle indices. A FixedCamera gives known matrices, so pausing,
 * resuming and Unproject can be checked against worked numbers. Sound positions are read back from
 * OpenAL through reflection into MonoGame. The second test checks that quads with one texture
 * share a single mesh.
 */
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Xunit;
using DrawnMesh = UnityEngine.Graphics.DrawnMesh;

namespace PixelEngine.Tests
{
    public class Game3DTests
    {
        /// <summary>
        /// Camera with fixed matrices that counts its Update calls, so the test can tell whether
        /// the game updated it while paused.
        /// </summary>
        class FixedCamera : IPixCamera
        {
            public int Updates;
            /// <summary>
            /// The eye is at (5, 0, 0) and looks toward (5, 0, -1), down -z, with +y up.
            /// </summary>
            public Matrix View = Matrix.CreateLookAt(new Vector3(5, 0, 0), new Vector3(5, 0, -1), Vector3.Up);
            /// <summary>
            /// The aspect ratio is the game's 320/180, so a screen corner unprojects to x = 5 ±
            /// depth * 320/180.
            /// </summary>
            public Matrix Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver2, 320 / 180f, 1, 100);

            public void Update(float secondsElapsed) => Updates++;

            public Matrix GetViewMatrix() => View;

            public Matrix GetProjectionMatrix() => Projection;
        }

        /// <summary>
        /// Draws a unit square in the z = 0 plane, x from Left to Left + 1 and y from 0 to 1; Draw
        /// casts scene to Pix3DScene, so a Quad needs a 3D scene.
        /// </summary>
        class Quad : PixObject
        {
            public PixImage Image;
            public Rectangle? Source;
            public float Left;
            public int Updates;

            public override void Update(float secondsElapsed) => Updates++;

            public override void Draw()
            {
                var scene3D = (Pix3DScene)scene;
                // The corners go bottom-left, top-left, top-right, bottom-right, and the tests
                // expect the mesh vertices in this order.
                Vector3 bottomLeft = new Vector3(Left, 0, 0), topLeft = new Vector3(Left, 1, 0), topRight = new Vector3(Left + 1, 1, 0), bottomRight = new Vector3(Left + 1, 0, 0);
                // With no Source the four corners are coloured red, green, blue and white so each
                // one can be told apart; with a Source every corner is white and only the UVs
                // matter.
                if (Source == null)
                    scene3D.DrawQuad(Image, bottomLeft, PixColor.Red, topLeft, PixColor.Green, topRight, PixColor.Blue, bottomRight, PixColor.White);
                else
                    scene3D.DrawQuad(Image, Source.Value, bottomLeft, PixColor.White, topLeft, PixColor.White, topRight, PixColor.White, bottomRight, PixColor.White);
            }
        }

        [Fact]
        public void Game3DDrawsSceneQuadsOnceAFrameAndUnprojectsThroughItsCameraUpdatedUnlessPaused()
        {
            var game = new PixGame3D(320, 180);
            UnityHost host = GameRunner.Start(game);
            var camera = new FixedCamera();
            game.Camera = camera;
            game.PushScene(new Pix3DScene());
            game.AddSound("Static");
            PixImage image = PixImageGen.CreateRectangleImage(4, 4, PixColor.White, PixColor.White);
            var quad = new Quad { Image = image };
            game.AddObject(quad);

            for (int frame = 0; frame < 3; frame++)
            {
                if (frame == 2)
                    game.PauseGame();
                GameRunner.Frame(host);
                // One mesh with the image's texture is expected on each frame, including the
                // paused one, so pausing stops updates but not drawing.
                DrawnMesh mesh = Assert.Single(UnityEngine.Graphics.Drawn, drawn => drawn.Texture == image.Texture);
                Assert.Equal(PixGame3DLayers.Layer3D, mesh.Layer);
                // With Left 0 the corners are (0,0,0), (0,1,0), (1,1,0) and (1,0,0).
                Assert.Equal(new float[] { 0, 0, 0, 0, 1, 0, 1, 1, 0, 1, 0, 0 }, mesh.Vertices.SelectMany(v => new[] { v.x, v.y, v.z }));
                // The whole image maps bottom-left to (0, 0) and top-right to (1, 1), so v counts
                // up from the bottom.
                Assert.Equal(new float[] { 0, 0, 0, 1, 1, 1, 1, 0 }, mesh.UVs.SelectMany(v => new[] { v.x, v.y }));
                Assert.Equal(new byte[] { 255, 0, 0, 0, 255, 0, 0, 0, 255, 255, 255, 255 }, mesh.Colors.SelectMany(c => new[] { c.r, c.g, c.b }));
                // Only the set of indices is checked, not how the two triangles wind.
                Assert.Equal(new[] { 0, 1, 2, 3 }, mesh.Triangles.Distinct().OrderBy(i => i));
            }
            // Frames 0 and 1 updated the camera and the quad; frame 2 ran paused and updated
            // neither.
            Assert.Equal((2, 2), (camera.Updates, quad.Updates));
            game.ResumeGame();
            GameRunner.Frame(host);
            Assert.Equal((3, 3), (camera.Updates, quad.Updates));
            // The camera at (5, 0, 0) looks down -z; its view spans 90 degrees high, from the near plane 1 away to the far one 100 away.
            AssertNear(new Vector3(5 - 320 / 180f, 1, -1), game.Unproject(new Vector3(0, 0, 0)));
            // Screen (320, 180) at depth 1 is the bottom-right of the far plane: 100 away, so y =
            // -100 (screen y grows downward) and x = 5 + 100 * 320/180.
            AssertNear(new Vector3(5 + 32000 / 180f, -100, -100), game.Unproject(new Vector3(320, 180, 1)));

            game.PlaySound("Static", new Vector3(1, 2, 3));
            PixSoundInstance hum = game.StartSound("Static", new Vector3(-50, 0, 0), true);
            PixSoundInstance far = game.StartSound("Static", new Vector3(50, 0, 20), false);
            Assert.True(hum.IsPlaying && SoundTests.Native(hum).IsLooped);
            // Different positions passed to StartSound must reach the OpenAL sources.
            Assert.NotEqual(SourcePosition(hum), SourcePosition(far));
            hum.Stop();
        }

        /// <summary>
        /// Matches OpenAL's alGetSource3f: source name, parameter, and three floats written back.
        /// </summary>
        delegate void GetSource3f(int source, int param, out float x, out float y, out float z);

        /// <summary>
        /// Where OpenAL, in the library MonoGame loaded, has placed the sound's source (AL_POSITION).
        /// </summary>
        static Vector3 SourcePosition(PixSoundInstance sound)
        {
            int source = (int)typeof(SoundEffectInstance).GetField("SourceId", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SoundTests.Native(sound));
            // Uses the native library handle MonoGame loaded, so the query goes to the same OpenAL
            // instance that owns the source.
            var library = (System.IntPtr)typeof(SoundEffectInstance).Assembly.GetType("MonoGame.OpenAL.AL").GetField("NativeLibrary", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var getSource3f = Marshal.GetDelegateForFunctionPointer<GetSource3f>(NativeLibrary.GetExport(library, "alGetSource3f"));
            getSource3f(source, 0x1004, out float x, out float y, out float z);
            return new Vector3(x, y, z);
        }

        [Fact]
        public void QuadsOfOneTextureShareAMeshWithUVsFromTheirSourceCell()
        {
            var game = new PixGame3D(320, 180);
            UnityHost host = GameRunner.Start(game);
            game.PushScene(new Pix3DScene());
            PixImage sheet = PixImageGen.CreateRectangleImage(8, 8, PixColor.White, PixColor.White);
            // The 4x4 cell at (4, 4) of the 8x8 sheet uses the sheet's texture, so its quads batch
            // into the sheet's mesh.
            var cell = new PixImage(sheet) { XOffset = 4, YOffset = 4, Width = 4, Height = 4 };
            PixImage other = PixImageGen.CreateSinglePixelImage(PixColor.White);
            var second = new Quad { Image = cell, Source = new Rectangle(1, 1, 2, 2), Left = 5 };
            game.AddObject(new Quad { Image = cell, Source = new Rectangle(1, 1, 2, 2) });
            game.AddObject(second);
            game.AddObject(new Quad { Image = other });

            GameRunner.Frame(host);
            // Both cell quads land in one mesh, and the single-pixel image gets its own.
            DrawnMesh mesh = Assert.Single(UnityEngine.Graphics.Drawn, drawn => drawn.Texture == sheet.Texture);
            Assert.Single(UnityEngine.Graphics.Drawn, drawn => drawn.Texture == other.Texture);
            Assert.Equal(8, mesh.Vertices.Length);
            // Vertex 4 is the second quad's bottom-left corner, at x = Left = 5.
            Assert.Equal(5, mesh.Vertices[4].x);
            // Each quad takes 6 indices, so the indices after the first 6 belong to the second
            // quad and must refer only to its vertices 4 to 7.
            Assert.Equal(new[] { 4, 5, 6, 7 }, mesh.Triangles.Skip(6).Distinct().OrderBy(i => i));
            // Texture x 5..7 of 8, and rows 5..7 from the top, which are v 0.125..0.375 from the bottom.
            Assert.Equal(new[] { 0.625f, 0.125f, 0.625f, 0.375f, 0.875f, 0.375f, 0.875f, 0.125f }, mesh.UVs.Take(4).SelectMany(v => new[] { v.x, v.y }));

            game.RemoveObject(second);
            GameRunner.Frame(host);
            // The removed quad's four vertices are no longer drawn on the next frame.
            Assert.Equal(4, Assert.Single(UnityEngine.Graphics.Drawn, drawn => drawn.Texture == sheet.Texture).Vertices.Length);
        }

        /// <summary>
        /// The tolerance grows with the expected vector's length: about 0.0005 for the near-plane
        /// point and about 0.023 for the far-plane point, which is about 231 units away.
        /// </summary>
        static void AssertNear(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 1e-4f * (1 + expected.Length()), "expected " + expected + ", got " + actual);
        }
    }
}
