/*
 * Runs the base canvas setup and then shows an interstitial with no completion handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasAddMagicHat : CanvasGame {
	public Text textMessage;

	public override void Start () {
		base.Start ();

		Advertisements.Instance.ShowInterstitial ((UnityEngine.Events.UnityAction)null);
	}
}
