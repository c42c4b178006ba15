using System.Collections.Generic;
using Billing;
using PixelEngine;
using UnityEngine;
using Xunit;

// The engine keeps its game, input and drawing in statics, as Unity does, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PixelEngine.Tests
{
    /// <summary>
    /// Plays Unity's part for a test: a GameObject with a UnityHost runs the game, and each Frame
    /// is one Update of the host after the engine's start of a frame.
    /// </summary>
    /// <summary>
    /// Gives each test of a class an empty folder of its own as Application.persistentDataPath.
    /// </summary>
    public abstract class SaveFolderTest : System.IDisposable
    {
        readonly string savedDataPath = Application.persistentDataPath;
        protected readonly string folder = System.IO.Directory.CreateTempSubdirectory("save").FullName;

        protected SaveFolderTest()
        {
            Application.persistentDataPath = folder;
        }

        public void Dispose()
        {
            Application.persistentDataPath = savedDataPath;
            System.IO.Directory.Delete(folder, true);
        }
    }

    static class GameRunner
    {
        /// <summary>
        /// Starts the game on a new host, with no input held and nothing recorded.
        /// </summary>
        public static UnityHost Start(PixGame game)
        {
            Input.ResetAll();
            Application.OpenedURLs.Clear();
            Application.QuitRequested = false;
            AndroidJavaObject.Calls.Clear();
            Store.ResetForTest();
            UnityHost host = new GameObject("Game").AddComponent<UnityHost>();
            game.SetGameHost(host);
            game.Run();
            return host;
        }

        /// <summary>
        /// Runs one frame of secondsElapsed; setInput, if given, sets this frame's input first.
        /// </summary>
        public static void Frame(UnityHost host, float secondsElapsed = 1 / 60f, System.Action setInput = null)
        {
            PlayerLoop.BeginFrame(secondsElapsed);
            if (setInput != null)
                setInput();
            host.Update();
        }

        /// <summary>
        /// Starts a 320x180 2D game for a UI test: an 8x8 grid font, the default mappings, touch on.
        /// </summary>
        public static UnityHost Start(out PixGame2D game)
        {
            game = new PixGame2D(320, 180);
            UnityHost host = Start(game);
            game.DefaultFont = new PixFont(PixImageGen.CreateGridImage(8, 26, 2, PixColor.White, PixColor.Black));
            PixGame.InputManager.AddDefaultMappings();
            PixGame.SupportsTouch = true;
            return host;
        }

        /// <summary>
        /// Shows root as the game's user interface for a frame.
        /// </summary>
        public static void Show(PixGame game, UnityHost host, UIElement root)
        {
            game.AddGameState("UI", new UIGameState { Element = root });
            game.SetGameState("UI");
            Frame(host);
        }

        /// <summary>
        /// Presses key for a frame and releases it the next.
        /// </summary>
        public static void Key(UnityHost host, KeyCode key)
        {
            Frame(host, 1 / 60f, () => Input.PressKey(key));
            Frame(host, 1 / 60f, () => Input.ReleaseKey(key));
        }

        /// <summary>
        /// The quads drawn this frame with image's texture: x, y (in UI coordinates), width, height, r, g, b, a.
        /// </summary>
        public static List<float[]> Quads(PixImage image)
        {
            var quads = new List<float[]>();
            foreach (Graphics.DrawnMesh mesh in Graphics.Drawn)
            {
                for (int i = 0; mesh.Texture == image.Texture && i < mesh.Vertices.Length; i += 4)
                {
                    Vector3 corner = mesh.Vertices[i + 3];
                    Color32 c = mesh.Colors[i];
                    quads.Add(new[] { corner.x, PixGame.Instance.ScreenHeight - corner.y, mesh.Vertices[i].x - corner.x, corner.y - mesh.Vertices[i].y, c.r, c.g, c.b, c.a });
                }
            }
            return quads;
        }
    }
}
