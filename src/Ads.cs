/*
 * Initializes the ad service in Awake, then in Start shows a bottom smart banner only if one is
 * available.
 */
using UnityEngine;

public class Ads : MonoBehaviour {
	// Use this for initialization
	void Awake () {
		Advertisements.Instance.Initialize ();
	}

	void Start () {
		// banner example
		if (Advertisements.Instance.IsBannerAvailable()) {
				Advertisements.Instance.ShowBanner (BannerPosition.BOTTOM, BannerType.SmartBanner);
		}
	}

}
