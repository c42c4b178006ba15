/*
 * Checks the platform calls a PixGame2D makes through the Unity host: purchase requests and trial
 * state, store and web links, the Android share intent, suspending, quitting, on-screen keyboard
 * input and the purchase check when focus returns. StoreGame counts its GamePurchased and Exiting
 * callbacks. The recorded URL and Java call lists are compared in the exact order the game makes
 * its calls.
 */
using System.Collections.Generic;
using System.Linq;
using Billing;
using UnityEngine;
using Xunit;

namespace PixelEngine.Tests
{
    public class PlatformTests
    {
        class StoreGame : PixGame2D
        {
            public int Purchases;
            public int Exits;

            public StoreGame() : base(320, 180)
            {
            }

            public override void GamePurchased() => Purchases++;

            public override void Exiting() => Exits++;
        }

        [Fact]
        public void UnpaidGameOpensStorePagesSharesSuspendsAndQuits()
        {
            // These must be set before the store calls below, which build their store links from
            // the identifier and the company name.
            Application.identifier = "com.studio.game";
            Application.companyName = "Studio";
            var game = new StoreGame();
            UnityHost host = GameRunner.Start(game);

            game.PurchaseGame();
            // One purchase request is sent, but with no completed purchase the game stays in trial
            // mode.
            GameRunner.Frame(host);
            Assert.True(game.IsTrialMode);
            Assert.Equal(1, Store.PurchaseRequests);

            game.RateGame();
            game.ShowCompanyInStore();
            game.ShowGamePage("com.other.game");
            game.OpenUrl("http://example.org/help");
            game.ShowWebsite();
            Assert.Equal(new[] { "market://details?id=com.studio.game", "market://search?q=pub:Studio", "market://details?id=com.other.game", "http://example.org/help", PixGame.WebsiteURL }, Application.OpenedURLs);

            game.ShareImage("/sdcard/shot.png", "image/png", "My score");
            const string intent = "android.content.Intent", activity = "com.unity3d.player.UnityPlayer.currentActivity";
            // The share intent is built step by step: the send action, a file URI made from the
            // path as the stream extra, then the MIME type. The current activity then starts it.
            Assert.Equal(new[] { intent + " new", intent + " setAction " + intent + ".ACTION_SEND", "android.net.Uri parse file:///sdcard/shot.png", intent + " putExtra " + intent + ".EXTRA_STREAM android.net.Uri", intent + " setType image/png", activity + " startActivity " + intent }, Calls());

            // Clearing the recorded calls leaves only what Suspend does.
            AndroidJavaObject.Calls.Clear();
            game.Suspend();
            Assert.Equal(new[] { activity + " moveTaskToBack True" }, Calls());

            game.Exit();
            host.OnApplicationQuit();
            Assert.True(Application.QuitRequested);
            Assert.Equal(1, game.Exits);
        }

        [Fact]
        public void KeyboardTextReachesItsCallbackOnceWhenDone()
        {
            var game = new StoreGame();
            UnityHost host = GameRunner.Start(game);
            var received = new List<string>();
            game.GetKeyboardInput("Name", "Your name", "Player", (text, userData) => received.Add(text + userData), 7);
            TouchScreenKeyboard keyboard = TouchScreenKeyboard.Current;

            GameRunner.Frame(host, 1 / 60f, () => keyboard.text = "Ada");
            Assert.Empty(received);
            GameRunner.Frame(host, 1 / 60f, () => keyboard.status = TouchScreenKeyboard.Status.Done);
            GameRunner.Frame(host);

            // Two frames pass after Done is set, yet the callback ran once, with the typed text
            // followed by the user data 7. Typing alone did not trigger it.
            Assert.Equal(new[] { "Ada7" }, received);
        }

        [Fact]
        public void RegainedFocusCallsGamePurchasedOnlyOnceTheTrialEnds()
        {
            var game = new StoreGame();
            UnityHost host = GameRunner.Start(game);
            try
            {
                host.OnApplicationFocus(false);
                host.OnApplicationFocus(true);
                // Regaining focus while still in trial mode reports no purchase.
                Assert.Equal(0, game.Purchases);

                host.OnApplicationFocus(false);
                Store.MarkPurchasedForTest();
                host.OnApplicationFocus(true);
                host.OnApplicationFocus(false);
                host.OnApplicationFocus(true);

                Assert.False(game.IsTrialMode);
                // After the purchase, the first regained focus reports it and the second does not
                // repeat it.
                Assert.Equal(1, game.Purchases);
            }
            finally
            {
                // Store state is static, so it is reset even when an assertion fails.
                Store.ResetForTest();
            }
        }

        /// <summary>
        /// Turns each recorded Java call into one string of class, method and arguments. An
        /// argument that is itself a Java object is named by its class, which is why the URI
        /// appears as its class name.
        /// </summary>
        static string[] Calls()
        {
            return AndroidJavaObject.Calls.Select(call => string.Join(" ", new[] { call.ClassName, call.Method }.Concat(call.Args.Select(arg => arg is AndroidJavaObject java ? java.ClassName : arg.ToString())))).ToArray();
        }
    }
}
