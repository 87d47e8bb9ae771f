/*
 * Sells in-app products and applies what they grant. Awake subscribes to the connection result and
 * connects to the billing service. On success, the connection handler copies each store product's
 * id and localized price into the matching Products entry and wires its buy button to BuyAction.
 * BuyAction either starts a store purchase, whose result arrives in OnPurchaseFlowFinishedAction,
 * or grants the item at once through Buy. On iPhone, restore buttons subscribe to StoreKit
 * transaction and restore events, and each purchased or restored transaction also goes through
 * Buy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MarketManager : MonoBehaviour {
    /// <summary>
    /// Decides what Buy grants: money adds the product's moneyToAdd, and unlockCars sets the
    /// unlock-all-cars flag.
    /// </summary>
    public enum ItemTypes
    {
        money , unlockCars
    }

    /// <summary>
    /// Entries are paired with store products by position when the billing service connects, which
    /// overwrites each productId and price text; there must be at least as many entries as store
    /// products.
    /// </summary>
    public List<Product> Products;
    public Text infoText;
    public List<GameObject> BtnRestores;
 
 
    /// <summary>
    /// Subscribing before Connect ensures the connection result reaches
    /// OnBillingConnectFinishedAction.
    /// </summary>
    void Awake()
    {
        //Assigns event handler for service connection
        UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
        //Connects to the In-App Purchase service
        UM_InAppPurchaseManager.Client.Connect(); 
    }

    void Start()
    {
        // Every restore button starts hidden and is shown and wired only on iPhone; a click
        // subscribes the iOS handlers before StoreKit is asked to restore.
        foreach (GameObject BtnRestore in BtnRestores)
        {
            BtnRestore.SetActive(false);
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                BtnRestore.SetActive(true);
                BtnRestore.GetComponent<Button>().onClick.AddListener(() =>
                {
                    IOSInAppPurchaseManager.OnTransactionComplete += OnTransactionComplete;
                    IOSInAppPurchaseManager.OnRestoreComplete += OnRestoreComplete;

                    SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.Instance.RestorePurchases();
                });
            }
        }
    }

    public void BuyAction(string productId)
    {
        // Without a connection, only a message is shown and nothing is bought.
        if (UM_InAppPurchaseManager.Client.IsConnected) 
        {
            var pid = productId;
            bool purchased = UM_InAppPurchaseManager.Client.IsProductPurchased(productId);

            // A product the client already reports as purchased is granted again through Buy
            // without a store call.
            if (purchased == false) 
            {
                //Assigning event handler for purchase flow
                UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction; 

                // The handler added above removes itself in OnPurchaseFlowFinishedAction, so each
                // purchase result is handled once.
                UM_InAppPurchaseManager.Client.Purchase(pid);
                infoText.text = "Start purchasing " + pid + " product";
            }
            else
            {
                Buy(productId);
                infoText.text = "Products are restored";
            }
        }
        else
        {
            infoText.text = "Internet Connection Problem";
        } 
    }

    /// <summary>
    /// productId must match an entry in Products, whose ids the connection handler sets from the
    /// store.
    /// </summary>
    private void Buy(string productId)
    {
        //Finds the product to be bought
        Product product = Products.FirstOrDefault(x => x.productId == productId);
        //checks the item type
        if (product.itemType == ItemTypes.money)
        {
            //adds money if item type is money
            Player.AddMoney(product.moneyToAdd);
        }
        if (product.itemType == ItemTypes.unlockCars)
        {
            //unlocks cars if item type is unlockCars
            Player.SetUnlockAllCars(true);
        }

        Scripts.GetAudioManager().PlaySFX("CoinSound");
    }

    void OnPurchaseFlowFinishedAction(UM_PurchaseResult result) {
        //Unassigns the event handler
        UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFlowFinishedAction;

        //Checks the Purchase Result
        if (result.isSuccess) 
        {
            //Buys the item of the product
            Buy(result.product.id);
        } else
        {
            //Show product purchasing failed text
            infoText.text = "Product " + result.product.id + " purchase Failed";
        } 
    }
         
    //--------------------------------------
    // Event Handlers
    //--------------------------------------
    void OnBillingConnectFinishedAction(UM_BillingConnectionResult result) {
        //Unassigns the event handler
        UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;

        //If connection is succesfull
        if (result.isSuccess && UM_InAppPurchaseManager.Client.IsConnected)
        {
            infoText.text = "Connected";
            // i advances in step with the store's product list, so the third store product fills
            // Products[2].
            int i = 0;
            //sets the product id and price of on-screen products
            foreach (UM_InAppProduct InAppProducts in UM_InAppPurchaseManager.InAppProducts)
            {
                Debug.Log("Id: " + InAppProducts.id);
                Debug.Log("IsConsumable: " + InAppProducts.IsConsumable);
                Debug.Log("Title: " + InAppProducts.Title);
                Debug.Log("Description: " + InAppProducts.Description);
                Debug.Log("Actual Price: " + InAppProducts.ActualPrice);
                Debug.Log("Local Price: " + InAppProducts.LocalizedPrice);

                //Logs the iOS id
                Debug.Log("IOSId: " + InAppProducts.IOSId); 
                //Logs the Android id
                Debug.Log("AndroidId: " + InAppProducts.AndroidId);
                //Logs the WP8 id
                Debug.Log("WP8Id: " + InAppProducts.WP8Id); 

                Products[i].productId = InAppProducts.id;
                Products[i].priceText.text = InAppProducts.LocalizedPrice;
                // s holds this product's id so each button's listener calls BuyAction with its own
                // product.
                var s = InAppProducts.id;

                //Assigns event handler on_click action for in-app purchase listeners
                Products[i].buyButton.onClick.AddListener(() => BuyAction(s));
                i++;
            }
        } else
        {
            infoText.text = "Failed";
        }
    }

    /// <summary>
    /// Only reports the outcome in a native popup; restored items are granted per transaction in
    /// OnTransactionComplete.
    /// </summary>
    void OnRestoreComplete(IOSStoreKitRestoreResult res)
    { 
        if (res.IsSucceeded)
        {
            IOSNativePopUpManager.showMessage("Success", "Restore Completed");
        }
        else
        {
            IOSNativePopUpManager.showMessage("Error: " + res.Error.Code, res.Error.Message);
        }
    }

    void OnTransactionComplete(IOSStoreKitResult result) {
        Debug.Log("OnTransactionComplete: " + result.ProductIdentifier);
        Debug.Log("OnTransactionComplete: state: " + result.State);
 
        // Purchased and Restored both grant the item, while Deferred grants nothing.
        switch (result.State) {
            case InAppPurchaseState.Purchased:
            case InAppPurchaseState.Restored:
                Buy(result.ProductIdentifier);
                break;
            case InAppPurchaseState.Deferred:
                break;
            case InAppPurchaseState.Failed:
                Debug.Log("Transaction failed with error, code: " + result.Error.Code);
                Debug.Log("Transaction failed with error, description: " + result.Error.Message);

                IOSNativePopUpManager.showMessage("Failed", "Restore Failed");
                break;
        }

        // This popup follows the one from the switch, so a failed transaction shows two popups and
        // every other state shows the store response.
        if (result.State == InAppPurchaseState.Failed)
        {
            IOSNativePopUpManager.showMessage("Transaction Failed", "Error code: " + result.Error.Code + "\nError description:" + result.Error.Message);
        }
        else
        {
            IOSNativePopUpManager.showMessage("Store Kit Response", "product " + result.ProductIdentifier + " state: " + result.State.ToString());
        } 
    }
    
}
