/*
 * Checks how the screen scale and resizes set the window size, the Unity camera, the UI width, the
 * title safe area and the pixels per inch. It also checks how a bounded scale is chosen and what
 * the loading indicator draws. Screen, AppStore and ScreenScale values are static, so tests that
 * change them restore them in finally blocks.
 */
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using Rectangle = Microsoft.Xna.Framework.Rectangle;

namespace PixelEngine.Tests
{
    public class ScreenTests
    {
        class LoadingGame : PixGame2D
        {
            public LoadingGame() : base(320, 180)
            {
                // With the indicator shown, the slow LoadContent below makes it draw while the
                // game starts.
                ShowContentLoadingIndicator = true;
            }

            public override void LoadContent()
            {
                base.LoadContent();
                DefaultFont = new PixFont(PixImageGen.CreateGridImage(8, 26, 3, PixColor.White, PixColor.Black));
                // The indicator is drawn once loading has taken more than half a second.
                Thread.Sleep(600);
                AddImage("BrarafenSoftware");
            }
        }

        [Fact]
        public void ScaledScreenSetsTheCameraWindowSafeAreaAndPpi()
        {
            float dpi = Screen.dpi;
            int width = Screen.width, height = Screen.height;
            bool safeArea = AppStore.NeedsTitleSafeArea;
            try
            {
                var game = new PixGame2D(1280, 720);
                game.SetScreenScale(4);
                UnityHost host = GameRunner.Start(game);
                // Scale 4 turns the 1280x720 window into a 320x180 game screen. The orthographic
                // size is half that height, and the camera sits at its centre.
                Assert.Equal((320, 180), (game.ScreenWidth, game.ScreenHeight));
                Assert.Equal(90f, Camera.main.orthographicSize);
                Assert.Equal((160f, 90f), (Camera.main.transform.position.x, Camera.main.transform.position.y));
                Screen.dpi = 192;
                // 192 dpi divided by scale 4 gives 48.
                Assert.Equal(48, game.ScreenPPI);
                Assert.Equal(new Rectangle(0, 0, 320, 180), game.TitleSafeArea);
                AppStore.NeedsTitleSafeArea = true;
                // The safe area leaves 10% on each side, 32 = 320 * 0.1 and 18 = 180 * 0.1,
                // keeping 80% of the screen inside.
                Assert.Equal(new Rectangle(32, 18, 256, 144), game.TitleSafeArea);

                game.ResizeScreen(400, 200, false);
                var logo = new PixDrawable(PixImageGen.CreateSinglePixelImage(PixColor.White)) { X = 399, Y = 199 };
                game.AddObject(logo);
                GameRunner.Frame(host);

                // Without the game-only flag the window follows at scale 4, 400 * 4 by 200 * 4,
                // and the new safe area keeps its 10% margins.
                Assert.Equal((1600, 800), (Screen.width, Screen.height));
                Assert.Equal(100f, Camera.main.orthographicSize);
                Assert.Equal(400f, game.UserInterface.Width);
                Assert.Equal(new Rectangle(40, 20, 320, 160), game.TitleSafeArea);
                Graphics.DrawnMesh mesh = Assert.Single(Graphics.Drawn, m => m.Texture == logo.Image.Texture);
                // Vertex 0 is the bottom-right corner of the pixel at (399, 199): x is 400, and y
                // 200 flips to 0 on the 200-high screen.
                Assert.Equal((400f, 0f), (mesh.Vertices[0].x, mesh.Vertices[0].y));
            }
            finally
            {
                PixGame.ScreenScale = 1;
                AppStore.NeedsTitleSafeArea = safeArea;
                Screen.dpi = dpi;
                Screen.SetResolution(width, height, false);
            }
        }

        [Fact]
        public void GameOnlyResizeKeepsTheWindowAndMovesTheCamera()
        {
            int width = Screen.width, height = Screen.height;
            var game = new PixGame2D(320, 180);
            GameRunner.Start(game);
            game.ResizeScreen(240, 160, true);
            Assert.Equal((width, height), (Screen.width, Screen.height));
            // With the game-only flag the window keeps its size, while the camera and UI take the
            // new 240x160 screen.
            Assert.Equal(80f, Camera.main.orthographicSize);
            Assert.Equal(240f, game.UserInterface.Width);
        }

        /// <summary>
        /// On the 1080-high screen, a maximum height of 400 is first met at scale 3, which is 360
        /// high. With a minimum of 400 and a maximum of 300, scale 3 would fall under the minimum,
        /// so the scale stays at 2.
        /// </summary>
        [Theory]
        [InlineData(0, 400, 0, 0, 3, 640, 360)]
        [InlineData(400, 300, 0, 0, 2, 960, 540)]
        public void BoundedScreenScaleGrowsUntilAMaximumFitsOrAMinimumIsPassed(int minHeight, int maxHeight, int minWidth, int maxWidth, float scale, int width, int height)
        {
            try
            {
                var game = new PixGame2D(1920, 1080);
                game.SetScreenScale(minHeight, maxHeight, minWidth, maxWidth, 1);
                Assert.Equal((scale, width, height), (PixGame.ScreenScale, game.ScreenWidth, game.ScreenHeight));
            }
            finally
            {
                PixGame.ScreenScale = 1;
            }
        }

        [Fact]
        public void LoadingDrawsLoadingWithTheDefaultFontAtTheBottomRight()
        {
            // Clearing first keeps only the meshes drawn while this game starts.
            Graphics.Drawn.Clear();
            var game = new LoadingGame();
            GameRunner.Start(game);

            Graphics.DrawnMesh mesh = Assert.Single(Graphics.Drawn, m => m.Texture == game.DefaultFont.FontImage.Texture);
            // "Loading..." is ten 8-pixel glyphs of a 208x24 grid, 'L' the twelfth cell.
            Assert.Equal(10 * 4, mesh.Vertices.Length);
            // Ten 8-pixel glyphs span 80 pixels ending at the right edge, 320. They sit from 0 to
            // 8 in Unity's upward Y, which is the bottom row of the screen.
            Assert.Equal((240f, 320f), (mesh.Vertices.Min(v => v.x), mesh.Vertices.Max(v => v.x)));
            Assert.Equal((0f, 8f), (mesh.Vertices.Min(v => v.y), mesh.Vertices.Max(v => v.y)));
            // The twelfth cell starts at 11 * 8 = 88 of the 208-pixel width, and a V of 1 is the
            // top of the image.
            Assert.Equal(new Vector2(88 / 208f, 1), mesh.UVs[3]);
            Assert.Equal(new Color32(255, 255, 255, 255), mesh.Colors[0]);
        }
    }
}
