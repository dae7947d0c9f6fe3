// Stand-in for the app store's billing service: prices that the host lists; unpaid, so every purchase fails unless a test approved it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class AppStore
    {
        // Host side: productId -> price text, and the products whose next purchase goes through.
        public static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
        public static readonly HashSet<string> approved = new HashSet<string>();

        static AppStore()
        {
            Engine.OnReset += () => { prices.Clear(); approved.Clear(); };
        }

        public static void List(string productId, string priceText) => prices[productId] = priceText;
        public static void ApproveNext(string productId) => approved.Add(productId);

        public static string PriceText(string productId) => prices.TryGetValue(productId, out string p) ? p : "";

        public static void Purchase(string productId, Action<bool, string> done)
        {
            bool paid = approved.Remove(productId);
            done(paid, paid ? productId : "Payment declined");
        }
    }
}
