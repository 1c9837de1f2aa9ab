/*
 * Sells one non-consumable product, unlock_full, through Unity IAP and records ownership in the
 * "rmvd" PlayerPref, which hides the remove-ads button. Start calls AdsCheck, which begins store
 * initialization; OnInitialized then stores the controller in static fields. BuyRAds passes a
 * purchase through BuyProductID to the store, and the outcome arrives in ProcessPurchase or
 * OnPurchaseFailed. Status messages in resultText are cleared by ClearResTxt 1.8 s later.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class IAPManager : MonoBehaviour, IStoreListener
{
	public Text resultText;
	public GameObject RemoveAdsButton;
	public Text[] pacTxts;
    //Sku of purchased product eg: com.sample.sample
    public static string unlockFull = "unlock_full";
	int ra;
	/// <summary>
	/// Static, so a store initialized once is reused by later instances, and AdsCheck skips
	/// re-initializing.
	/// </summary>
	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;

	void Start ()
	{
		AdsCheck();
	}

	void AdsCheck()
	{
		ra = PlayerPrefs.GetInt("rmvd");
		// A value of 1 means the product is owned. Otherwise the button labels are reset and the
		// store is initialized if needed.
		if(ra == 1)RemoveAdsButton.SetActive(false);
		else
		{
			pacTxts[0].text = "buy";
			pacTxts[1].text = "buy";
			if (m_StoreController == null)InitializePurchasing();	
		}
	}

	public void InitializePurchasing() 
	{
        if (IsInitialized())return;
        
        // Only unlock_full is registered, so it is the only ID BuyProductID can find.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        
        // add non-consumer products
        builder.AddProduct(unlockFull, ProductType.NonConsumable);
        UnityPurchasing.Initialize (this, builder);
    }
    
    private bool IsInitialized()
    {
    	// Both callbacks' results must be present. They are set together in OnInitialized.
    	return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyRAds()
    {
    	// If the store is not ready, the user sees a failure message and initialization is retried
    	// so that a later press can succeed.
    	if (!IsInitialized ()) 
    	{
    		resultText.text = "connection failed";Invoke("ClearResTxt",1.8f);
    		if (m_StoreController == null)InitializePurchasing();
    	}
        else BuyProductID (unlockFull);
    }
    void ClearResTxt()
    {
    	resultText.text = string.Empty;
    	// After a purchase has set ra to 1, the cleared message is replaced with a thank-you
    	// message.
    	if(ra == 1)resultText.text = "thank you for your support";
    }

    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            // Missing or unavailable products are reported as a lost connection rather than as a
            // purchase attempt.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                resultText.text = "connection lost";Invoke("ClearResTxt",1.8f);
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            resultText.text = "connection failed";Invoke("ClearResTxt",1.8f);
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }
        
        // Restoring is only attempted through the Apple extension on iOS and macOS. Restored
        // transactions are delivered to ProcessPurchase.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((bool result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

#region IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        Invoke("ClearResTxt",1.8f);
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
    {
        // The unlock is saved to PlayerPrefs before returning, and AdsCheck then hides the button.
        if (String.Equals(args.purchasedProduct.definition.id, unlockFull, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            PlayerPrefs.SetInt("rmvd",1);
            ra = 1;
            pacTxts[0].text = "1";
            pacTxts[1].text = "1";
            AdsCheck();
            Debug.Log("You bought pack3!!");
            resultText.text = "purchasing completed";Invoke("ClearResTxt",1.8f);
        }

        // Complete is returned for every product, telling the store not to deliver the purchase
        // again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        resultText.text = "purchase failed";Invoke("ClearResTxt",1.8f);
        // AdsCheck resets the button labels after the failure message.
        AdsCheck();
    }
#endregion
}
