/*
 * Starts store purchases for two in-app products and applies each one once the store reports
 * payment: removing ads, or granting magic hats to the square or hex board controller, whichever
 * the shared game data marks as active.
 */
using UnityEngine;

public class Purchaser : MonoBehaviour {

	// === public ===
	public static string	kProductIDConsumable 		= "consumable";
	public static string 	kProductIDNonConsumable 	= "nonconsumable";
	public static string 	kProductIDSubscription 		= "subscription";

	public static bool 		didRestore;

	void Start () {
	}

	public void InitializePurchasing () {

	}

	public void Buy3MagicHats () {
		BuyProductID(VersionConfig.KEY_IP_3_MAGIC_HATS);
	}

	public void BuyRemoveAds () {
		BuyProductID(VersionConfig.KEY_IP_REMOVE_ADS);
	}

	void BuyProductID(string productId) {
		// The callback gets the product id; unpaid results are ignored, and ids other than the two
		// known keys do nothing.
		Billing.Store.Purchase(productId, (id, paid) => {
			if (!paid) {
				return;
			}
			if (id == VersionConfig.KEY_IP_REMOVE_ADS) {
				RemoveAds();
			} else if (id == VersionConfig.KEY_IP_3_MAGIC_HATS) {
				if (GameData.GetSharedGamedata().isHex) {
					GameControllerHex.sharedGameController.BuyMagicHat();
				} else {
					GameController.sharedGameController.BuyMagicHat();
				}
			}
		});
	}

	public void RestorePurchases (){
	}

	void RemoveAds () {
		// Ads are switched off only in the in-memory shared game data, which this method does not
		// save, and a confirmation canvas is then spawned.
		didRestore = true;
		GameData.GetSharedGamedata().isAdmobEnable = false;
		GameObject prefab	=	Resources.Load("Prefab/CanvasDidRemoveAds") as GameObject;
		GameObject.Instantiate (prefab);
	}
}
