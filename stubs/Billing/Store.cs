// Stands in for the app store's billing service. It answers unpaid: a purchase it is asked
// to start is counted and never completes. Only a test's own call marks the game bought.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PixelEngine.Tests")]

namespace Billing
{
    /// <summary>
    /// Whether the game is bought, and requests to buy it.
    /// </summary>
    public static class Store
    {
        /// <summary>
        /// Whether the game is bought; false unless a test marks it.
        /// </summary>
        public static bool IsPurchased { get; private set; }

        /// <summary>
        /// How many purchases were started.
        /// </summary>
        public static int PurchaseRequests { get; private set; }

        /// <summary>
        /// Starts a purchase; the stand-in counts it and it never completes.
        /// </summary>
        public static void StartPurchase()
        {
            PurchaseRequests++;
        }

        /// <summary>
        /// Marks the game bought. Only a test calls this.
        /// </summary>
        internal static void MarkPurchasedForTest()
        {
            IsPurchased = true;
        }

        /// <summary>
        /// Back to unpaid with no requests.
        /// </summary>
        internal static void ResetForTest()
        {
            IsPurchased = false;
            PurchaseRequests = 0;
        }
    }
}
