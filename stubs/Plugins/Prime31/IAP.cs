// Stand-in for Prime31's IAP combo plug-in with Google IAB (IAP, GoogleIABManager, GooglePurchase, IAPProduct): billing is unavailable, nothing can be bought.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Google billing results. Raised on the main loop by <see cref="IAP.init"/>.</summary>
public static class GoogleIABManager
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;

    internal static void RaiseBillingNotSupported(string error)
    {
        Action<string> handler = billingNotSupportedEvent;
        if (handler != null)
        {
            handler(error);
        }
    }
}

/// <summary>A finished Google Play purchase.</summary>
public class GooglePurchase
{
    public string orderId;
    public string signature;
    public string originalJson;
}

/// <summary>A store product with its localised price.</summary>
public class IAPProduct
{
    public string productId;
    public string price;
    public string currencyCode;
}

/// <summary>
/// In-app purchases with no billing service: init creates the plug-in's "prime[31]" manager object
/// and reports billing as not supported on the next frame; product requests find no products and
/// purchases fail.
/// </summary>
public static class IAP
{
    private const string BillingUnavailable = "billing unavailable";
    private const string ManagerObjectName = "prime[31]";

    /// <summary>Starts the plug-in with the store's licence key (a placeholder in the game).</summary>
    public static void init(string androidPublicKey)
    {
        if (GameObject.Find(ManagerObjectName) == null)
        {
            GameObject manager = new GameObject(ManagerObjectName);
            UnityEngine.Object.DontDestroyOnLoad(manager);
        }
        EngineLoop.Post(() => GoogleIABManager.RaiseBillingNotSupported(BillingUnavailable));
    }

    /// <summary>No products can be fetched: the handler gets an empty list on the next frame.</summary>
    public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
    {
        EngineLoop.Post(() =>
        {
            if (completionHandler != null)
            {
                completionHandler(new List<IAPProduct>());
            }
        });
    }

    /// <summary>Nothing can be bought: the handler gets (null, false, error) on the next frame.</summary>
    public static void purchaseConsumableProduct(string productId, Action<GooglePurchase, bool, string> completionHandler)
    {
        EngineLoop.Post(() =>
        {
            if (completionHandler != null)
            {
                completionHandler(null, false, BillingUnavailable);
            }
        });
    }
}
