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
    }
}
