using System;
using UnityEngine;
using UnityEngine.Purchasing;

// Componet that adds IAP functionalities
public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so the store connection outlives this component and scene reloads; Start skips
    /// InitializePurchasing once it is set.
    /// </summary>
    private static  IStoreController m_StoreController;          // The Unity Purchasing system.
    /// <summary>
    /// Only read by IsInitialized; both references are set together in OnInitialized.
    /// </summary>
    private static IExtensionProvider m_StoreExtensionProvider;  // The store-specific Purchasing subsystems.

    // instance of the IAPManager
    public static IAPManager instance;

    // Catalogue of IAP product ids that must also be added to the Unity Editor IAP Catalog
    public static string BUY_ME_COFFEE = "coffee";
    /// <summary>
    /// ProcessPurchase matches against these IDs with an ordinal, case-sensitive comparison.
    /// </summary>
    public static string BUY_ME_BEER = "beer";
    public static string BUY_ME_WHISKEY = "whiskey";

    // Object with credits -Thanks!
    public GameObject thanks;

    // Make an instance of this class
    void Awake()
    {
        // Store instance in instance variable
        instance = this;
    }

    /// <summary>
    /// Runs on every scene load; with the static controller already set, a later instance reuses
    /// the existing connection.
    /// </summary>
    void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    // Custom methods

    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.

        // Add the consumable products.
        builder.AddProduct(BUY_ME_COFFEE, ProductType.Consumable);
        // All three are consumable, so each can be bought again and grants credits on every
        // purchase.
        builder.AddProduct(BUY_ME_BEER, ProductType.Consumable);
        builder.AddProduct(BUY_ME_WHISKEY, ProductType.Consumable);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    // Returns true if the Purchasing system has been set-up, set-up in this game instance.
    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing and the store extension providers are available.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    // Methods to buy the three products

    public void BuyCoffee()
    {
        // Buy the product by it's productId
        BuyProductID(BUY_ME_COFFEE);
    }

    public void BuyBeer()
    {
        // Buy the product by it's productId
        BuyProductID(BUY_ME_BEER);
    }

    public void BuyWhiskey()
    {
        // Buy the product by it's productId
        BuyProductID(BUY_ME_WHISKEY);
    }

    // Method that performs the purchase
    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general productId ...
            Product product = m_StoreController.products.WithID(productId);

            // ... and if the Product is available for purchase ...
            if (product != null && product.availableToPurchase)
            {
                // Only reached once initialized and the product is available; the failure branches
                // below only log and show nothing to the player.
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or
            // retrying initiailization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    // Methods for subclasse IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    // Method for subclasse IStoreListener
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    // Method for subclasse IStoreListener
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, BUY_ME_COFFEE, StringComparison.Ordinal))
        {
            // Coffee grants 15 credits, beer 40 and whiskey 90; each then closes the purchase
            // canvas and spawns the thanks object.
            Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The consumable item has been successfully purchased, add 15 credits to the player.
            CreditsController.instance.BuyCredits(15);
            // Purchases can be delivered as soon as initialization completes, so
            // CreditsController.instance and Poker.instance need to be set by then.
            Poker.instance.HideIAPCanvas();
            Instantiate(thanks);
        }
        // Or ... another consumable product has been purchased by this user.
        else if (String.Equals(args.purchasedProduct.definition.id, BUY_ME_BEER, StringComparison.Ordinal))
        {
            Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The consumable item has been successfully purchased, add 40 credits to the player.
            CreditsController.instance.BuyCredits(40);
            Poker.instance.HideIAPCanvas();
            Instantiate(thanks);
        }
        // Or ... another consumable product has been purchased by this user.
        else if (String.Equals(args.purchasedProduct.definition.id, BUY_ME_WHISKEY, StringComparison.Ordinal))
        {
            Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The consumable item has been successfully purchased, add 90 credits to the player.
            CreditsController.instance.BuyCredits(90);
            Poker.instance.HideIAPCanvas();
            Instantiate(thanks);
        }
        // Or ... an unknown product has been purchased by this user.
        else 
        {
                // Unknown IDs grant nothing but still fall through to Complete below, which tells
                // the store the transaction is finished and it is not delivered again.
                Debug.Log(String.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating that this product has completely been received.
        return PurchaseProcessingResult.Complete;
    }

    // Method for subclasse IStoreListener
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
            Debug.Log(String.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));

    }
}
