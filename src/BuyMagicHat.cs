/*
 * Offers a rewarded video for a magic hat. On Android the video plays only if one is available,
 * and its completion result goes to GameControllerHex; on other platforms the reward is granted at
 * once. The panel closes after either button.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyMagicHat : MonoBehaviour {
	public Button btnWatchVideo;
	public Button btnNo;

	// Use this for initialization
	void Start () {
		btnWatchVideo.onClick.AddListener (OnClickWatchVideo);
		btnNo.onClick.AddListener (() => {
			gameObject.SetActive (false);
		});
	}

	void Callback(bool isComplete) { 
		GameControllerHex.sharedGameController.CallbackVideo(isComplete);    
	}

	void OnClickWatchVideo() {
		if (Application.platform == RuntimePlatform.Android) {
			if (Advertisements.Instance.IsRewardVideoAvailable()) {
				// With no video available, no callback fires and the panel simply closes.
				Advertisements.Instance.ShowRewardedVideo(Callback);
			}
			gameObject.SetActive (false);
		} else {
			// Off Android the watch counts as completed.
			Callback(true);
			gameObject.SetActive (false);
		}
	}
}
