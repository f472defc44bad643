using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseManager : MonoBehaviour, IStoreListener {
    /// <summary>
    /// Held once so the ids the buttons ask the store for always match the products listed with it.
    /// </summary>
    public const string PRODUCT_PREFIX = "com.examplestudio.troveball.";
    public static PurchaseManager Instance = null;
    public List<PremiumItem> availableProducts;
    Dictionary<string, PremiumItem> productDictionary = new Dictionary<string, PremiumItem>();
    IStoreController controller;
    IExtensionProvider extensions;
    
    void Awake() {
        // This is the singleton pattern in its natural habitat!
        if (Instance != null && Instance != this)
            Destroy(this);
        else {
            Instance = this;

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // Add all products
            foreach (PremiumItem _item in availableProducts) {
                productDictionary.Add(_item.productID, _item);
                builder.AddProduct(_item.productID, ProductType.NonConsumable);
            }

            UnityPurchasing.Initialize(this, builder);
        }
    }
    
    private bool IsInitialized() {
        return controller != null && extensions != null;
    }
    
    public void OnInitialized(IStoreController _controller, IExtensionProvider _extensions) {
        Debug.Log("Purchaser initialized.");
        controller = _controller;
        extensions = _extensions;

        // Restoring right after initialization lets earlier purchases come back through
        // ProcessPurchase on Apple platforms.
        RestorePurchases();
    }

    public void OnInitializeFailed(InitializationFailureReason _error) {
        Debug.LogError("Purchaser failed to be initialized!");
    }
    
    public static void BuyProduct(string _productID) {
        if (Instance == null)
            return;

        if (Instance.IsInitialized()) {
            Product _product = Instance.controller.products.WithID(_productID);

            // An unknown or unavailable product is skipped without a log. Only an uninitialized
            // store is reported.
            if (_product != null && _product.availableToPurchase) {
                Debug.Log(string.Format("Purchasing product asynchronously: '{0}'", _product.definition.id));
                Instance.controller.InitiatePurchase(_product);
            }
        } else Debug.LogError("BuyProduct FAILED for product with ID " + _productID);
    }
    
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs _event) {
        Debug.Log("Successfully purchased \"" + _event.purchasedProduct.definition.id + "\"");

        PremiumItem _item;
        if (!productDictionary.TryGetValue(_event.purchasedProduct.definition.id, out _item)) {
            Debug.LogError("Failed to get item info for premium item!");
            // Complete is returned even for unknown ids, so the store treats the purchase as
            // finished and doesn't deliver it again.
            return PurchaseProcessingResult.Complete;
        }

        // Ad_Free also sets the no_ads stat and refreshes the ads menu before the usual unlock.
        if (_item.itemName == "Ad_Free") {
            Trove.SetStat("no_ads", 1);
            UIManager.RefreshAdsMenu();
        }

        Trove.UnlockItem(_item.itemName);

        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product _product, PurchaseFailureReason _reason) {
        Debug.LogError("Purchasing of product \"" + _product.definition.id + "\" FAILED." + _reason);
    }
    
    public void RestorePurchases() {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized()) {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.LogError("RestorePurchases FAILED.");
            return;
        }
        
        // If we are running on Apple's Mac/iOS platforms, start restoring
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
            // ... begin restoring purchases
            var apple = extensions.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
                // The first phase until the operation completes. May take a long time, possibly a user prompt.
                Debug.Log("Restoring purchases...If no more messages appear then there are no purchases available to restore.");
            });
        } else Debug.Log("RestorePurchases SKIPPED. Not necessary for this platform.");
    }
}
