// Stands in for the Unity engine: the application, the screen, frame time, the on-screen
// keyboard and the start of each frame. Addresses to open and a request to quit are recorded
// instead of acted on.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The running application.
    /// </summary>
    public static class Application
    {
        /// <summary>
        /// (stand-in) Every address OpenURL was given, in order.
        /// </summary>
        public static List<string> OpenedURLs { get; } = new List<string>();

        /// <summary>
        /// (stand-in) Whether Quit was called.
        /// </summary>
        public static bool QuitRequested { get; set; }

        /// <summary>
        /// The application's identifier in the store, from the project's settings; the run sets it.
        /// </summary>
        public static string identifier { get; set; }

        /// <summary>
        /// The company name from the project's settings; the run sets it.
        /// </summary>
        public static string companyName { get; set; }

        /// <summary>
        /// The folder where the application keeps its data; the run sets it.
        /// </summary>
        public static string persistentDataPath { get; set; }

        /// <summary>
        /// Opens an address in the browser or the store.
        /// </summary>
        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
        }

        /// <summary>
        /// Asks the application to close.
        /// </summary>
        public static void Quit()
        {
            QuitRequested = true;
        }
    }

    /// <summary>
    /// The display.
    /// </summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1280;

        public static int height { get; private set; } = 720;

        /// <summary>
        /// Pixels per inch; a run may set another display's.
        /// </summary>
        public static float dpi { get; set; } = 96f;

        /// <summary>
        /// Changes the resolution to width x height pixels.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    /// <summary>
    /// Frame time.
    /// </summary>
    public static class Time
    {
        /// <summary>
        /// Seconds since the last frame; PlayerLoop.BeginFrame sets it.
        /// </summary>
        public static float deltaTime { get; set; }

        /// <summary>
        /// Frames begun so far.
        /// </summary>
        public static int frameCount { get; private set; }

        internal static void NextFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            frameCount++;
        }
    }

    /// <summary>
    /// (stand-in) What the engine does at the start of each frame.
    /// </summary>
    public static class PlayerLoop
    {
        /// <summary>
        /// Starts a frame of deltaTime seconds: the frame count goes up, what was drawn and the
        /// last frame's presses and releases are forgotten; held input stays.
        /// </summary>
        public static void BeginFrame(float deltaTime)
        {
            Time.NextFrame(deltaTime);
            Graphics.Drawn.Clear();
            Input.ClearFrame();
        }
    }

    /// <summary>
    /// The on-screen keyboard.
    /// </summary>
    public class TouchScreenKeyboard
    {
        /// <summary>
        /// Where the keyboard stands.
        /// </summary>
        public enum Status
        {
            Visible,
            Done
        }

        /// <summary>
        /// (stand-in) The keyboard opened last.
        /// </summary>
        public static TouchScreenKeyboard Current { get; private set; }

        /// <summary>
        /// The text being edited; a run or a test types here.
        /// </summary>
        public string text { get; set; }

        /// <summary>
        /// Visible while open; a run or a test sets Done when the user is done.
        /// </summary>
        public Status status { get; set; }

        /// <summary>
        /// Shows the keyboard, starting with text.
        /// </summary>
        public static TouchScreenKeyboard Open(string text)
        {
            Current = new TouchScreenKeyboard { text = text, status = Status.Visible };
            return Current;
        }
    }
}
