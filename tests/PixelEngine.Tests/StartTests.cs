/*
 * Runs a PixGame2D frame by frame through GameRunner and the Unity host, and checks how time,
 * drawing, the camera and pausing behave. StartPlaying registers a CountingState under "Play" and
 * selects it, so a test can count state updates and find the image that state draws.
 * CountingObject counts updates of a scene object, so state updates and scene updates can be told
 * apart while paused.
 */
using UnityEngine;
using Xunit;

namespace PixelEngine.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Counts Update calls and, on every draw, puts its Image at 10,20 through
        /// PixGame.Instance, which gives the first test one known quad to find.
        /// </summary>
        class CountingState : PixGameState
        {
            public int Updates;
            public PixImage Image;

            public override void Update(float secondsElapsed)
            {
                Updates++;
            }

            public override void DrawImages()
            {
                PixGame.Instance.Scene.DrawImage(Image, 10, 20, 0);
            }
        }

        class CountingObject : PixObject
        {
            public int Updates;

            public override void Update(float secondsElapsed)
            {
                Updates++;
            }
        }

        /// <summary>
        /// The name passed to AddGameState and SetGameState must match. The 4x2 white rectangle is
        /// the texture and size the mesh checks rely on.
        /// </summary>
        static CountingState StartPlaying(PixGame game)
        {
            var state = new CountingState { Image = PixImageGen.CreateRectangleImage(4, 2, PixColor.White, PixColor.White) };
            game.AddGameState("Play", state);
            game.SetGameState("Play");
            return state;
        }

        [Fact]
        public void EachUpdateAdvancesTheGameByACappedStepDrawsAndHandsUnityTheMeshes()
        {
            var game = new PixGame2D(320, 180);
            UnityHost host = GameRunner.Start(game);
            CountingState state = StartPlaying(game);
            game.BackgroundColor = PixColor.Blue;

            GameRunner.Frame(host, 0.02f);
            // A half-second stall advances the game by MaxSecondsElapsed (0.05 s) only.
            GameRunner.Frame(host, 0.5f);

            Assert.Equal(2, state.Updates);
            // SecondsElapsed holds only the last capped step, while TotalSecondsElapsed sums 0.02
            // + 0.05 = 0.07, compared to five decimals.
            Assert.Equal(0.05f, game.SecondsElapsed);
            Assert.Equal(0.07f, game.TotalSecondsElapsed, 5);
            // One mesh: the first frame's mesh went back to the pool and is not drawn again.
            Graphics.DrawnMesh mesh = Assert.Single(Graphics.Drawn);
            // The texture is the state's own image, drawn on the scene layer.
            Assert.Same(state.Image.Texture, mesh.Texture);
            Assert.Equal(PixGame2DLayers.SceneLayer, mesh.Layer);
            // The 4x2 image drawn at 10,20 spans x 10 to 14 and, with y flipped against the
            // 180-high screen, y 180-20-2 = 158 to 160.
            Assert.Equal(new[] { 14f, 14f, 10f, 10f }, System.Array.ConvertAll(mesh.Vertices, v => v.x));
            Assert.Equal(new[] { 158f, 160f, 158f, 160f }, System.Array.ConvertAll(mesh.Vertices, v => v.y));
            Assert.Equal(new Color(0, 0, 1, 1), Camera.main.backgroundColor);
            Assert.True(Camera.main.orthographic);
            // The orthographic size is half the 180-pixel height, and the camera sits at the
            // screen centre, 160,90.
            Assert.Equal(90, Camera.main.orthographicSize);
            Assert.Equal(160, Camera.main.transform.position.x);
            Assert.Equal(90, Camera.main.transform.position.y);
        }

        [Fact]
        public void PausedGameSkipsStateAndSceneUpdatesButKeepsDrawing()
        {
            var game = new PixGame2D(320, 180);
            UnityHost host = GameRunner.Start(game);
            CountingState state = StartPlaying(game);
            var obj = new CountingObject();
            game.AddObject(obj);

            // Paused with UpdateWhenPaused unset: neither the state nor the object updates, yet
            // one mesh is still drawn.
            game.PauseGame();
            GameRunner.Frame(host);
            Assert.Equal(0, state.Updates);
            Assert.Equal(0, obj.Updates);
            Assert.Single(Graphics.Drawn);

            // The flag lets only the state update while paused; the scene object waits for
            // ResumeGame.
            state.UpdateWhenPaused = true;
            GameRunner.Frame(host);
            Assert.Equal(1, state.Updates);
            Assert.Equal(0, obj.Updates);

            game.ResumeGame();
            GameRunner.Frame(host);
            Assert.Equal(2, state.Updates);
            Assert.Equal(1, obj.Updates);
        }
    }
}
