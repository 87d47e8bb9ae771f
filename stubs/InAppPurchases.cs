// Stand-in for the in-app purchase assets (Ultimate Mobile, its iOS StoreKit parts and native
// popups). The catalogue is read from Resources/Products.csv. The store answers unpaid: every
// purchase fails and nothing is bought. Only a test's own call (the internal members, visible to
// the test assembly alone) may mark a product paid or take the store offline.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class UM_InAppProduct
{
    public string id, Title, Description, LocalizedPrice, IOSId, AndroidId, WP8Id;
    public bool IsConsumable;
    public float ActualPrice;
}

public class UM_BillingConnectionResult
{
    public bool isSuccess;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
    public UM_InAppProduct product;
}

public class UM_InAppPurchaseManager
{
    public static UM_InAppPurchaseManager Client { get; internal set; } = new UM_InAppPurchaseManager();

    // A row a product: id, consumable, title, description, price, local price, iOS, Android and WP8 ids.
    public static List<UM_InAppProduct> InAppProducts = File.ReadAllLines(Resources.Find("Products")).Skip(1)
        .Select(line => line.Split(',')).Select(c => new UM_InAppProduct
        {
            id = c[0], IsConsumable = c[1] == "true", Title = c[2], Description = c[3],
            ActualPrice = float.Parse(c[4], CultureInfo.InvariantCulture), LocalizedPrice = c[5], IOSId = c[6], AndroidId = c[7], WP8Id = c[8]
        }).ToList();

    internal readonly HashSet<string> paid = new HashSet<string>();
    internal bool offline;

    public event Action<UM_BillingConnectionResult> OnServiceConnected;
    public event Action<UM_PurchaseResult> OnPurchaseFinished;
    public bool IsConnected { get; private set; }

    public void Connect()
    {
        IsConnected = !offline;
        OnServiceConnected?.Invoke(new UM_BillingConnectionResult { isSuccess = IsConnected });
    }

    // Bought for good: paid, and not a consumable.
    public bool IsProductPurchased(string id) => paid.Contains(id) && !InAppProducts.First(p => p.id == id).IsConsumable;

    // The store answers on a later frame, after Purchase has returned.
    public void Purchase(string id)
    {
        var result = new UM_PurchaseResult { isSuccess = paid.Contains(id), product = InAppProducts.First(p => p.id == id) };
        Engine.Later(0, () => OnPurchaseFinished?.Invoke(result));
    }
}

public enum InAppPurchaseState { Purchased, Restored, Deferred, Failed }

public class IOSStoreKitError
{
    public int Code;
    public string Message;
}

public class IOSStoreKitResult
{
    public string ProductIdentifier;
    public InAppPurchaseState State;
    public IOSStoreKitError Error;
}

public class IOSStoreKitRestoreResult
{
    public bool IsSucceeded;
    public IOSStoreKitError Error;
}

public class IOSInAppPurchaseManager
{
    public static event Action<IOSStoreKitResult> OnTransactionComplete;
    public static event Action<IOSStoreKitRestoreResult> OnRestoreComplete;

    // A Restored transaction for each product bought for good, then the restore's result.
    public void RestorePurchases()
    {
        UM_InAppPurchaseManager store = UM_InAppPurchaseManager.Client;
        if (store.offline)
        {
            OnRestoreComplete?.Invoke(new IOSStoreKitRestoreResult { Error = new IOSStoreKitError { Code = 1, Message = "Cannot connect to the store" } });
            return;
        }
        foreach (UM_InAppProduct p in UM_InAppPurchaseManager.InAppProducts.Where(p => store.IsProductPurchased(p.id)))
            OnTransactionComplete?.Invoke(new IOSStoreKitResult { ProductIdentifier = p.id, State = InAppPurchaseState.Restored });
        OnRestoreComplete?.Invoke(new IOSStoreKitRestoreResult { IsSucceeded = true });
    }
}

public static class IOSNativePopUpManager
{
    public static void showMessage(string title, string message)
    {
        Debug.Log("[popup] " + title + ": " + message);
    }
}

namespace SA.Common.Pattern
{
    public static class Singleton<T> where T : new()
    {
        public static readonly T Instance = new T();
    }
}
