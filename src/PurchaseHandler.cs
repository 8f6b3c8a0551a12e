/*
 * Sets up in-app purchasing for six consumable and four non-consumable products, starts purchases
 * by index, validates receipts and reports outcomes through one callback. Awake keeps a single
 * instance, and Start initializes the store once. OnInitialized stores the controller in static
 * fields, fills price with localized prices and calls CheckNonConsumable, which derives the pack
 * flags and syncs them into user-data flags. BuyItem saves the caller's callback, which
 * BuyProductID, ProcessPurchase and OnPurchaseFailed later invoke with an id or message and a
 * success flag. The callback is a single field, so a later BuyItem replaces the handler of a
 * pending purchase.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;
using UnityEngine.Purchasing.Security;

public class PurchaseHandler : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// General ids used inside the app; each maps to a store id through AddProduct and has index
	/// 0-5 in BuyItem and price.
	/// </summary>
	public static string  kProductIDGold1                              = "goldConsumable1";
	public static string  kProductIDGold2                              = "goldConsumable2";
	public static string  kProductIDGold3                              = "goldConsumable3";
	public static string  kProductIDGold4                              = "goldConsumable4";
	public static string  kProductIDGold5                              = "goldConsumable5";
	public static string  kProductIDGold6                              = "goldConsumable6";
	
	/// <summary>
	/// Non-consumable ids, indices 6-9 in BuyItem and price; their receipts drive isPack1-4.
	/// </summary>
	public static string  kProductIDPack1                              = "nonconsumable1";
	public static string  kProductIDPack2                              = "nonconsumable2";
	public static string  kProductIDPack3                              = "nonconsumable3";
	public static string kProductIDPack4                              = "nonconsumable4";
	
	

	/// <summary>
	/// Store-specific ids, registered under both store names in InitializePurchasing.
	/// </summary>
	private static string kProductNameGooglePlayGold1     = "gem01";
	private static string kProductNameGooglePlayGold2     = "gem02";
	private static string kProductNameGooglePlayGold3     = "gem03";
	private static string kProductNameGooglePlayGold4     = "gem04";
	private static string kProductNameGooglePlayGold5     = "gem05";
	private static string kProductNameGooglePlayGold6     = "gem06";
	
	private static string kProductNameGooglePlayPack1     = "service_pack_001";
	private static string kProductNameGooglePlayPack2     = "service_pack_002";
	private static string kProductNameGooglePlayPack3     = "service_pack_003";
	private static string kProductNameGooglePlayPack4     = "service_pack_004";
	
	/// <summary>
	/// Set by the first Awake that survives; later copies destroy themselves.
	/// </summary>
	public static PurchaseHandler Instance;
	/// <summary>
	/// Both store references are static, so they outlive a destroyed instance, and a new instance's
	/// Start skips setup once the controller exists.
	/// </summary>
	static IStoreController m_StoreController;          // The Unity Purchasing system.
	static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
	
	/// <summary>
	/// isPack1-4 mirror receipt state from CheckNonConsumable and are also set true by a validated
	/// pack purchase in ProcessPurchase.
	/// </summary>
	[Tooltip ("우주선팩")]
	public bool isPack1;
	[Tooltip("승무원팩")]
	public bool isPack2;
	[Tooltip("광산팩")]
	public bool isPack3;
	[Tooltip("성장팩")]
	public bool isPack4;
	
	/// <summary>
	/// Must hold at least ten entries before initialization completes: OnInitialized writes indices
	/// 0-9 and never resizes the array.
	/// </summary>
	public string[] price;
	/// <summary>
	/// The single pending-result handler, replaced on each BuyItem; it may be null, and every call
	/// site checks it.
	/// </summary>
	System.Action<string,bool> purchaseAction = null;

	/// <summary>
	/// Destroys the whole GameObject when an instance already exists or StartFlag.isStart is false.
	/// </summary>
	private void Awake()
	{
		if(Instance != null || !StartFlag.isStart)
		{
			Destroy(this.gameObject);
			return;
		}

		Instance = this;
	}
	
	void Start ()
	{
		// If we haven't set up the Unity Purchasing reference
		if (m_StoreController == null)
		{
			// Begin to configure our connection to Purchasing
			InitializePurchasing();
		}
	}
	
	/// <summary>
	/// Registers all ten products with store ids and starts asynchronous setup; the result comes
	/// back in OnInitialized or OnInitializeFailed on this object.
	/// </summary>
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
		builder.AddProduct(kProductIDGold1, ProductType.Consumable, new IDs() 
		                   {
			                   { kProductNameGooglePlayGold1, AppleAppStore.Name },
			                   { kProductNameGooglePlayGold1, GooglePlay.Name },
		                   } );
		
		builder.AddProduct(kProductIDGold2, ProductType.Consumable, new IDs() 
		                   {
			                   { kProductNameGooglePlayGold2, AppleAppStore.Name },
			                   { kProductNameGooglePlayGold2, GooglePlay.Name },
		                   } );
		
		builder.AddProduct(kProductIDGold3, ProductType.Consumable, new IDs() 
		                   {
			                   { kProductNameGooglePlayGold3, AppleAppStore.Name },
			                   { kProductNameGooglePlayGold3, GooglePlay.Name },
		                   } );
		
		builder.AddProduct(kProductIDGold4, ProductType.Consumable, new IDs() 
		                   {
			                   { kProductNameGooglePlayGold4, AppleAppStore.Name },
			                   { kProductNameGooglePlayGold4, GooglePlay.Name },
		                   } );
		
		builder.AddProduct(kProductIDGold5, ProductType.Consumable, new IDs() 
		                   {
			                   { kProductNameGooglePlayGold5, AppleAppStore.Name },
			                   { kProductNameGooglePlayGold5, GooglePlay.Name },
		                   } );
		
		builder.AddProduct(kProductIDGold6, ProductType.Consumable, new IDs() 
		                   {
			                   { kProductNameGooglePlayGold6, AppleAppStore.Name },
			                   { kProductNameGooglePlayGold6, GooglePlay.Name },
		                   } );
		
		// Packs are NonConsumable, so the store keeps their receipts, which CheckNonConsumable
		// reads through hasReceipt.
		builder.AddProduct(kProductIDPack1, ProductType.NonConsumable, new IDs() 
		                   {
			                   { kProductNameGooglePlayPack1, AppleAppStore.Name },
			                   { kProductNameGooglePlayPack1, GooglePlay.Name },
		                   } );
		
		builder.AddProduct(kProductIDPack2, ProductType.NonConsumable, new IDs() 
		                   {
			                   { kProductNameGooglePlayPack2, AppleAppStore.Name },
			                   { kProductNameGooglePlayPack2, GooglePlay.Name },
		                   } );
		
		builder.AddProduct(kProductIDPack3, ProductType.NonConsumable, new IDs() 
		                   {
			                   { kProductNameGooglePlayPack3, AppleAppStore.Name },
			                   { kProductNameGooglePlayPack3, GooglePlay.Name },
		                   } );
		builder.AddProduct(kProductIDPack4, ProductType.NonConsumable, new IDs() 
		                   {
			                   { kProductNameGooglePlayPack4, AppleAppStore.Name },
			                   { kProductNameGooglePlayPack4, GooglePlay.Name },
		                   } );
		
		// IsInitialized stays false until OnInitialized runs, so a BuyItem before then reports
		// "FAIL. Not initialized".
		UnityPurchasing.Initialize (this, builder);
	}
	
	/// <summary>
	/// Both references are assigned together in OnInitialized.
	/// </summary>
	public bool IsInitialized()
	{
		return (m_StoreController != null) && (m_StoreExtensionProvider != null);
	}

	public void BuyItem(int id, System.Action<string, bool> handler = null)
	{
		// Stored before dispatch because the outcome arrives later in ProcessPurchase or
		// OnPurchaseFailed, or right away from BuyProductID when a check fails.
		this.purchaseAction = handler;
		bool ErrorFlag = false;
		
		// Indices follow the order of price: 0-5 are consumables and 6-9 are packs, so BuyItem(7)
		// buys kProductIDPack2.
		switch (id)
		{
		case 0: ErrorFlag = true;BuyProductID(kProductIDGold1); break;
		case 1: ErrorFlag = true;BuyProductID(kProductIDGold2); break;
		case 2: ErrorFlag = true;BuyProductID(kProductIDGold3);  break;
		case 3: ErrorFlag = true;BuyProductID(kProductIDGold4);  break;
		case 4: ErrorFlag = true;BuyProductID(kProductIDGold5); break;
		case 5: ErrorFlag = true;BuyProductID(kProductIDGold6); break;
		case 6: ErrorFlag = true;BuyProductID(kProductIDPack1); break;
		case 7: ErrorFlag = true;BuyProductID(kProductIDPack2); break;
		case 8: ErrorFlag = true;BuyProductID(kProductIDPack3); break;
		case 9: ErrorFlag = true;BuyProductID(kProductIDPack4); break;
		}
		
		// ErrorFlag is true only when an index matched; an id of 10 or -1 falls through and gets
		// "No item" with false.
		if (!ErrorFlag)
			if(this.purchaseAction != null)
				this.purchaseAction("No item", false);
	}

	// 구매상태 확인
	// 이전에 구매했던 상품라면 고객님의 정보를 통해 갱신합니다.
	public void CheckNonConsumable()
	{
		// If Purchasing has been initialized ...
		if (IsInitialized())
		{
			// Does nothing before initialization. All four flags are reset first, so a pack
			// without a receipt ends false.
			Product product;
			isPack1 = false;
			isPack2 = false;
			isPack3 = false;
			isPack4 = false;

			// WithID gives null for an id the controller doesn't know; a receipt marks the pack as
			// owned.
			product = m_StoreController.products.WithID(kProductIDPack1);
			if (product != null && product.hasReceipt){
				isPack1 = true;
				Debug.Log(string.Format("비소모품 구매 내역1 : '{0}'", product.definition.id));
			}
			
			product = m_StoreController.products.WithID(kProductIDPack2);
			if (product != null && product.hasReceipt){
				isPack2 = true;
				Debug.Log(string.Format("비소모품 구매 내역2 : '{0}'", product.definition.id));
			}

			product = m_StoreController.products.WithID(kProductIDPack3);
			if (product != null && product.hasReceipt){
				isPack3 = true;
				Debug.Log(string.Format("비소모품 구매 내역3 : '{0}'", product.definition.id));
			}

			product = m_StoreController.products.WithID(kProductIDPack4);
			if (product != null && product.hasReceipt){
				isPack4 = true;
				Debug.Log(string.Format("비소모품 구매 내역4 : '{0}'", product.definition.id));
			}

			// User-data sync: a flag becomes 1 when the pack is owned and the flag is not
			// positive, and -1 when it is not owned and the flag is positive. Otherwise it is left
			// alone, so an unowned pack's flag of 0 stays 0 and an owned pack's flag of 2 stays 2.
			if (DataClass.Instance != null)
			{
				Debug.Log("gem : " + DataClass.Instance.userData.gem.Val);
				
				if (isPack1 && DataClass.Instance.userData.GetFlag("shipPack") <= 0)
				{
					DataClass.Instance.userData.SetFlag("shipPack", 1);
				}
				else if (!isPack1 && DataClass.Instance.userData.GetFlag("shipPack") > 0)
				{
					DataClass.Instance.userData.SetFlag("shipPack", -1);
				}
				
				if (isPack2 && DataClass.Instance.userData.GetFlag("crewPack") <= 0)
				{
					DataClass.Instance.userData.SetFlag("crewPack", 1);
				}
				else if (!isPack2 && DataClass.Instance.userData.GetFlag("crewPack") > 0)
				{
					DataClass.Instance.userData.SetFlag("crewPack", -1);
				}
				
				if (isPack3 && DataClass.Instance.userData.GetFlag("minePack") <= 0)
				{
					DataClass.Instance.userData.SetFlag("minePack", 1);
				}
				else if (!isPack3 && DataClass.Instance.userData.GetFlag("minePack") > 0)
				{
					DataClass.Instance.userData.SetFlag("minePack", -1);
				}
				
				if (isPack4 && DataClass.Instance.userData.GetFlag("growthPack") <= 0)
				{
					DataClass.Instance.userData.SetFlag("growthPack", 1);
				}
				else if (!isPack4 && DataClass.Instance.userData.GetFlag("growthPack") > 0)
				{
					DataClass.Instance.userData.SetFlag("growthPack", -1);
				}
			}
		}
	}
	
	
	/// <summary>
	/// Each failed check reports at once through purchaseAction; otherwise a purchase is only
	/// started and the outcome comes back asynchronously.
	/// </summary>
	void BuyProductID(string productId)
	{
		// If Purchasing has been initialized ...
		if (IsInitialized())
		{
			// ... look up the Product reference with the general product identifier and the Purchasing 
			// system's products collection.
			Product product = m_StoreController.products.WithID(productId);
			
			// If the look up found a product for this device's store and that product is ready to be sold ... 
			if (product != null && product.availableToPurchase)
			{
				// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
				// asynchronously.
				m_StoreController.InitiatePurchase(product);
			}
			// Otherwise ...
			else
			{
				// ... report the product look-up failure situation  
				if(this.purchaseAction != null)
					this.purchaseAction("FAIL. Not purchasing product", false);
			}
		}
		// Otherwise ...
		else
		{
			// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
			// retrying initiailization.
			if(this.purchaseAction != null)
				this.purchaseAction("FAIL. Not initialized", false);
		}
	}
	
	/// <summary>
	/// Acts only on iPhone and macOS players after initialization; on other platforms it returns
	/// with no effect.
	/// </summary>
	public void RestorePurchases()
	{
		// If Purchasing has not yet been set up ...
		if (!IsInitialized())
		{
			// ... stop restoring.
			return;
		}

		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases. Restored products arrive through ProcessPurchase.
			apple.RestoreTransactions((result) =>
			{
			});
		}
	}
	
	//  
	// --- IStoreListener
	//
	
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		
		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;

		// Logs each configured product's localized title and price.
		foreach (var item in controller.products.all)
		{
			Debug.Log("localizedTitle : " + item.metadata.localizedTitle);
			Debug.Log("localizedPrice : " + item.metadata.localizedPrice);
		}

		// Indices follow BuyItem ids: price[6] is the localized price string for the pack bought
		// by BuyItem(6).
		price[0] = controller.products.WithID(kProductIDGold1).metadata.localizedPriceString;
		price[1] = controller.products.WithID(kProductIDGold2).metadata.localizedPriceString;
		price[2] = controller.products.WithID(kProductIDGold3).metadata.localizedPriceString;
		price[3] = controller.products.WithID(kProductIDGold4).metadata.localizedPriceString;
		price[4] = controller.products.WithID(kProductIDGold5).metadata.localizedPriceString;
		price[5] = controller.products.WithID(kProductIDGold6).metadata.localizedPriceString;
		
		price[6] = controller.products.WithID(kProductIDPack1).metadata.localizedPriceString;
		price[7] = controller.products.WithID(kProductIDPack2).metadata.localizedPriceString;
		price[8] = controller.products.WithID(kProductIDPack3).metadata.localizedPriceString;
		price[9] = controller.products.WithID(kProductIDPack4).metadata.localizedPriceString;
		// Called after the controller is stored, since CheckNonConsumable returns early until
		// IsInitialized is true.
		CheckNonConsumable();
	}
	
	
	/// <summary>
	/// Nothing is stored and purchaseAction is not called, so IsInitialized stays false and later
	/// purchases report "FAIL. Not initialized".
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
	}
	
	/// <summary>
	/// Validates the receipt, records one analytics transaction per validated receipt entry, then
	/// reports by general product id. Both return points give Complete, whether or not validation
	/// passed. Rewards are left to the handler, which only gets the id and true or false.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		bool validPurchase = true;

		// Checks receipt signatures against the embedded tangle data and the app's identifier.
		var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
		try
		{
			var result = validator.Validate(args.purchasedProduct.receipt);
			// Each receipt entry is recorded with the purchased product's localized price and
			// currency code.
			foreach (var productReceipt in result)
			{
				Analytics.Transaction(productReceipt.productID, args.purchasedProduct.metadata.localizedPrice,
					args.purchasedProduct.metadata.isoCurrencyCode, productReceipt.transactionID, null);
			}
		}
		catch (IAPSecurityException)
		{
			// Only IAPSecurityException marks the purchase invalid; this method does not catch
			// other exceptions.
			validPurchase = false;
		}
		
		Debug.Log(args.purchasedProduct.definition.id+ "_success : " + validPurchase);
		
		// A failed validation sends the general id with false before any product matching.
		if (!validPurchase)
		{
			if(this.purchaseAction != null)
				this.purchaseAction(args.purchasedProduct.definition.id, false);
			
			return PurchaseProcessingResult.Complete;
		}
		
		// Ordinal match on general ids: consumables only notify the handler, while packs also set
		// their isPack flag.
		if (string.Equals(args.purchasedProduct.definition.id, kProductIDGold1, System.StringComparison.Ordinal))
		{
			if (this.purchaseAction != null)			
				this.purchaseAction (args.purchasedProduct.definition.id, true);
		}
		else if (string.Equals(args.purchasedProduct.definition.id, kProductIDGold2, System.StringComparison.Ordinal))
		{
			if(this.purchaseAction != null)
				this.purchaseAction(args.purchasedProduct.definition.id, true);
		}
		else if (string.Equals(args.purchasedProduct.definition.id, kProductIDGold3, System.StringComparison.Ordinal))
		{
			if(this.purchaseAction != null)
				this.purchaseAction(args.purchasedProduct.definition.id, true);
		}
		else if (string.Equals(args.purchasedProduct.definition.id, kProductIDGold4, System.StringComparison.Ordinal))
		{
			if(this.purchaseAction != null)
				this.purchaseAction(args.purchasedProduct.definition.id, true);
		}
		else if (string.Equals(args.purchasedProduct.definition.id, kProductIDGold5, System.StringComparison.Ordinal))
		{
			if(this.purchaseAction != null)
				this.purchaseAction(args.purchasedProduct.definition.id, true);
		}
		else if (string.Equals(args.purchasedProduct.definition.id, kProductIDGold6, System.StringComparison.Ordinal))
		{
			if(this.purchaseAction != null)
				this.purchaseAction(args.purchasedProduct.definition.id, true);
		}
		else if (string.Equals(args.purchasedProduct.definition.id, kProductIDPack1, System.StringComparison.Ordinal))
		{
			// Sets the in-memory flag only; the user-data pack flag changes only when
			// CheckNonConsumable runs.
			isPack1 = true;
			
			if(this.purchaseAction != null)
				this.purchaseAction(args.purchasedProduct.definition.id, true);
		}
		else if (string.Equals(args.purchasedProduct.definition.id, kProductIDPack2, System.StringComparison.Ordinal))
		{
			isPack2 = true;
			
			if(this.purchaseAction != null)
				this.purchaseAction(args.purchasedProduct.definition.id, true);
		}
		else if (string.Equals(args.purchasedProduct.definition.id, kProductIDPack3, System.StringComparison.Ordinal))
		{
			isPack3 = true;
			
			if(this.purchaseAction != null)
				this.purchaseAction(args.purchasedProduct.definition.id, true);
		}
		else if (string.Equals(args.purchasedProduct.definition.id, kProductIDPack4, System.StringComparison.Ordinal))
		{
			isPack4 = true;
			
			if(this.purchaseAction != null)
				this.purchaseAction(args.purchasedProduct.definition.id, true);
		}
		else
		{
			// ... report the unknown product
			// vvv 구매 실패 vvv
			if(this.purchaseAction != null)
				this.purchaseAction(args.purchasedProduct.definition.id, false);
			// ^^^ 구매 실패 ^^^
		}
		
		return PurchaseProcessingResult.Complete;
	}
	
	/// <summary>
	/// Reports the store-specific id (such as "gem01"), not the general id that ProcessPurchase
	/// sends, so a handler matching kProductID constants gets a different string here.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		
		if(this.purchaseAction != null)
			this.purchaseAction(product.definition.storeSpecificId, false);
	}
}
