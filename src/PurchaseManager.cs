using UnityEngine;
using UnityEngine.Purchasing;
using System;

/// <summary>
/// Store listener singleton. The store references are static, so every instance shares them and
/// they outlive this component. Only the first instance to wake becomes Instance.
/// </summary>
public class PurchaseManager : MonoBehaviour, IStoreListener {
	
	public static PurchaseManager Instance;
	
	public static string COIN_PACK_1 = "coins_pack_1";
	public static string COIN_PACK_2 = "coins_pack_2";
	public static string COIN_PACK_3 = "coins_pack_3";
	public static string COIN_PACK_4 = "coins_pack_4";
	public static string COIN_PACK_5 = "coins_pack_5";
	
	private static IStoreController m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.	

	void Awake()
	{
		if (Instance == null) {
			Instance = this;
		}
	}
	
	// Use this for initialization
	void Start () {
		// Skipped when an earlier instance already finished initializing, since the static
		// controller is still set.
		if (m_StoreController == null) {
			// Begin to configure our connection to Purchasing
			InitializePurchasing ();
		}
	}
	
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
		builder.AddProduct(COIN_PACK_1, ProductType.Consumable);
		builder.AddProduct(COIN_PACK_2, ProductType.Consumable);
		builder.AddProduct(COIN_PACK_3, ProductType.Consumable);
		builder.AddProduct(COIN_PACK_4, ProductType.Consumable);
		builder.AddProduct(COIN_PACK_5, ProductType.Consumable);
		
		// Every character except DEFAULT and JERI is registered as a non-consumable. JERI has a
		// store id below but is never added, so the store never lists it.
		foreach (CharacterControl.CHARACTERS characterType in Enum.GetValues(typeof(CharacterControl.CHARACTERS)))
		{
			if (characterType != CharacterControl.CHARACTERS.DEFAULT && characterType != CharacterControl.CHARACTERS.JERI)
			{
				string productId = GetCharacterStoreId(characterType);
				// Characters without a case in GetCharacterStoreId map to an empty id and are left
				// out.
				if (productId != string.Empty)
				{
					builder.AddProduct(productId, ProductType.NonConsumable);
					Debug.Log (characterType);
					Debug.Log ("ADDED " + GetCharacterStoreId(characterType));
				}
			}
		}		
		
		// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
		// and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize (this, builder);
	}
	
	/// <summary>
	/// Both references are set together in OnInitialized. Until that callback arrives, every store
	/// call below falls back or returns early.
	/// </summary>
	private bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	/// <summary>
	/// Returns the store's localized price. It returns the translated "buy" label when the store is
	/// not ready, the id is unknown, or the price string is empty.
	/// </summary>
	public string GetPriceTag(string productId)
	{
		if (IsInitialized())
		{		
			if(m_StoreController.products.WithID(productId) != null)
			{
				if(m_StoreController.products.WithID(productId).metadata.localizedPriceString != string.Empty)
				{
					return m_StoreController.products.WithID(productId).metadata.localizedPriceString;
				}
				else
				{
					Debug.Log("STORE NO PRODUCT ID DATA: " + productId);
					return MyboxLocaleController.Instance.Translate("buy");	
				}
			}
			else
			{
				Debug.Log("STORE NO PRODUCT ID: " + productId);
				return MyboxLocaleController.Instance.Translate("buy");
			}
		} 
		else
		{
			Debug.Log("STORE NOT INITIALIZED");
			return MyboxLocaleController.Instance.Translate("buy");
		}
	}
	
	public void BuyProductID(string productId)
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
				Debug.Log (string.Format("PURCHASE Purchasing product asychronously: '{0}'", product.definition.id));
				// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
				// asynchronously.
				m_StoreController.InitiatePurchase(product);
			}
			// Otherwise ...
			else
			{
				// ... report the product look-up failure situation  
				Debug.Log ("PURCHASE BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		// Otherwise ...
		else
		{
			// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
			// retrying initiailization.
			Debug.Log ("PURCHASE BuyProductID FAIL. Not initialized.");
		}
	}
	
	public void RestorePurchases()
	{
		// If Purchasing has not yet been set up ...
		if (!IsInitialized())
		{
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			Debug.Log ("PURCHASE RestorePurchases FAIL. Not initialized.");
			return;
		}
		
		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
		    Application.platform == RuntimePlatform.OSXPlayer)
		{
			// ... begin restoring purchases
			Debug.Log ("PURCHASE RestorePurchases started ...");
			
			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			
			apple.RestoreTransactions((result) => {
				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
				Debug.Log("PURCHASE RestorePurchases continuing: " + result +". If no further messages, no purchases available to restore.");
				// Raised once the restore request finishes, whether result is true or false.
				// Restored products arrive separately through ProcessPurchase.
				EventManager.TriggerEvent("RestorePurchases", new GameEventArg());
			});
		}
		// Otherwise ...
		else
		{
			// We are not running on an Apple device. No work is necessary to restore purchases.
			Debug.Log("PURCHASE RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}
	

	//  
	// --- IStoreListener
	//

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) 
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		Debug.Log("PURCHASE OnInitialized: PASS");
		
		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;
		// Raised only after both references are stored, so listeners can already read prices.
		EventManager.TriggerEvent ("PurchaseManagerInitialized", new GameEventArg ());
	}
	
	
	public void OnInitializeFailed(InitializationFailureReason error) 
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.Log("PURCHASE OnInitializeFailed InitializationFailureReason:" + error);
	}
	
	/// <summary>
	/// Reverse of GetCharacterStoreId. It scans the enum in declaration order and returns the first
	/// match, or UNDEFINED. Values with no store id map to an empty string and never match a
	/// non-empty product id.
	/// </summary>
	private CharacterControl.CHARACTERS GetCharacterForProductId(string productId)
	{
		foreach (CharacterControl.CHARACTERS characterType in Enum.GetValues(typeof(CharacterControl.CHARACTERS)))
		{
			if (GetCharacterStoreId(characterType) == productId)
			{
				return characterType;
			}
		}
		return CharacterControl.CHARACTERS.UNDEFINED;
	}	
	
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
	{	
		// Coin packs are matched first, by exact case-sensitive id; any other id is tried as a
		// character.
		if (
			String.Equals(args.purchasedProduct.definition.id, COIN_PACK_1, StringComparison.Ordinal) || 
			String.Equals(args.purchasedProduct.definition.id, COIN_PACK_2, StringComparison.Ordinal) ||
			String.Equals(args.purchasedProduct.definition.id, COIN_PACK_3, StringComparison.Ordinal) ||
			String.Equals(args.purchasedProduct.definition.id, COIN_PACK_4, StringComparison.Ordinal) || 
			String.Equals(args.purchasedProduct.definition.id, COIN_PACK_5, StringComparison.Ordinal)
			 )
		{
			// A consumable product has been purchased by this user.
			Debug.Log(string.Format("PURCHASE ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			// Packs 1 to 5 grant 250, 1000, 2500, 6000 and 15000 coins.
			int amount = 0;
			if (String.Equals (args.purchasedProduct.definition.id, COIN_PACK_1, StringComparison.Ordinal)) {
				amount = 250;
			} else if (String.Equals (args.purchasedProduct.definition.id, COIN_PACK_2, StringComparison.Ordinal)) {
				amount = 1000;
			} else if (String.Equals (args.purchasedProduct.definition.id, COIN_PACK_3, StringComparison.Ordinal)) {
				amount = 2500;
			} else if (String.Equals (args.purchasedProduct.definition.id, COIN_PACK_4, StringComparison.Ordinal)) {
				amount = 6000;
			} else if (String.Equals (args.purchasedProduct.definition.id, COIN_PACK_5, StringComparison.Ordinal)) {
				amount = 15000;
			} 
			
			// The spendable balance and the lifetime purchase total grow by the same amount;
			// buying pack 3 twice adds 5000 to each.
			PDSaveManager.Coins += amount;
			PDSaveManager.totalCoinsPurchased += amount;

            EventManager.TriggerEvent("PDCoinReceived", new PDGameCoinEvent() { amount = amount, source = "PURCHASE" });
			// Saved after the balance change and before CoinsPurchased is raised.
			PDSaveManager.SaveData ();			
			EventManager.TriggerEvent("CoinsPurchased", new GameEventArg());
            // Reports the running lifetime total, not just this pack.
            TapjoyUnity.Tapjoy.TrackEvent("purchase", "coin pack purchased", args.purchasedProduct.definition.id, null, "total coins purchased", PDSaveManager.totalCoinsPurchased);
        }
		else
		{
			CharacterControl.CHARACTERS characterType = GetCharacterForProductId(args.purchasedProduct.definition.id);
			if (characterType != CharacterControl.CHARACTERS.UNDEFINED)
			{
				// Also reached when the store replays an earlier non-consumable purchase, such as
				// during an Apple restore.
				CharacterControl.Instance.UnlockCharacter(characterType);
				EventManager.TriggerEvent("CharacterPurchased", new GameEventArg());
                TapjoyUnity.Tapjoy.TrackEvent("purchase", "character purchased", args.purchasedProduct.definition.id);
            }
			else
			{
				// Or ... an unknown product has been purchased by this user.
				Debug.Log(string.Format("PURCHASE ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
			}
		}
		
		// Return a flag indicating whether this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, 
		// and when that save is delayed.
		return PurchaseProcessingResult.Complete;
	}
	
	/// <summary>
	/// Only logs; no event is raised, so no listener hears of the failure.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) 
	{
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		Debug.Log(string.Format("PURCHASE OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", 
		                        product.definition.storeSpecificId, failureReason));
	}


	/// <summary>
	/// Maps each purchasable character to its store product id. These ids must match the ones
	/// configured in the store. Characters without a case, such as DEFAULT and UNDEFINED, return an
	/// empty string.
	/// </summary>
	public string GetCharacterStoreId(CharacterControl.CHARACTERS characterType)
	{
		switch (characterType)
		{
		case CharacterControl.CHARACTERS.BOMB:
			return "char_bomb";
			
		case CharacterControl.CHARACTERS.CAT:
			return "char_cat";
			
		case CharacterControl.CHARACTERS.COW:
			return "char_cow";
			
		case CharacterControl.CHARACTERS.FAIRY:
			return "char_fairy";
			
		case CharacterControl.CHARACTERS.JERI:
			return "char_jeri";
			
		case CharacterControl.CHARACTERS.JERRY:
			return "char_jerry";
			
		case CharacterControl.CHARACTERS.LINK:
			return "char_link";
			
		case CharacterControl.CHARACTERS.NINJA:
			return "char_ninja";
			
		case CharacterControl.CHARACTERS.RAPTOR:
			return "char_raptor";
			
		case CharacterControl.CHARACTERS.TERMINATOR:
			return "char_terminator";
			
		case CharacterControl.CHARACTERS.WIZARD:
			return "char_wizard";
			
		case CharacterControl.CHARACTERS.ZOMBIE:
			return "char_zombie";
			
		case CharacterControl.CHARACTERS.FANTASMA:
			return "char_halloween_ghost";
			
		case CharacterControl.CHARACTERS.JERRYHALLOWEEN:
			return "char_halloween_jerry";
			
		case CharacterControl.CHARACTERS.JERYHALLOWEEN:
			return "char_halloween_jeri";
			
		case CharacterControl.CHARACTERS.LOBO:
			return "char_halloween_wolf";
			
		case CharacterControl.CHARACTERS.MAMMOTH:
			return "char_halloween_mammoth";
			
		case CharacterControl.CHARACTERS.VAMPIRO:
			return "char_halloween_vampiro";
			
		case CharacterControl.CHARACTERS.CHINA:
			return "char_china_meilin";
			
		case CharacterControl.CHARACTERS.DRAGON:
			return "char_china_dragon";

		case CharacterControl.CHARACTERS.DRAGONBEBE:
			return "char_china_babydragon";

		case CharacterControl.CHARACTERS.PANDA:
			return "char_china_panda";
			
		case CharacterControl.CHARACTERS.REYMONO:
			return "char_china_monkeyking";
			
		case CharacterControl.CHARACTERS.ROOSTER:
			return "char_china_rooster";			
			
		default:
			return string.Empty;
		}
	}	
}
