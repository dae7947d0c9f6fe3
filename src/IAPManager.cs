using System;
using UnityEngine.Purchasing;

/// <summary>
/// Buys products from the app store and reads their listed prices.
/// </summary>
public static class IAPManager
{
    public static void BuyConsumable(string productId, Action<string> onSuccess, Action<string> onFailure)
    {
        Buy(productId, onSuccess, onFailure);
    }

    public static void BuyNonConsumable(string productId, Action<string> onSuccess, Action<string> onFailure)
    {
        Buy(productId, onSuccess, onFailure);
    }

    /// <summary>
    /// The localised price the store lists for the product, empty where it lists none.
    /// </summary>
    public static string GetCostText(string productId)
    {
        return AppStore.PriceText(productId);
    }

    static void Buy(string productId, Action<string> onSuccess, Action<string> onFailure)
    {
        AppStore.Purchase(productId, (success, message) =>
        {
            if (success)
            {
                onSuccess(message);
            }
            else
            {
                onFailure(message);
            }
        });
    }
}
