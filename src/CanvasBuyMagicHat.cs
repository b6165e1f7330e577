/*
 * A shop panel: buttons buy magic hats, confirm ad removal, close the panel or open a tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasBuyMagicHat : CanvasGame {	

	public override void Start () {
		base.Start ();

		// Passing true includes inactive children, so hidden buttons are also sized to their
		// images.
		Button[] arr = GetComponentsInChildren<Button> (true);
		foreach (Button btn in arr) {
			Image image = btn.GetComponent<Image> ();
			image.SetNativeSize ();	
		}
	}

	public void ButtonBuyMagicHat() {			
		GlobalServices.shareInstance.inAppPurchaser.Buy3MagicHats();
	}

	public void ButtonNoAds() {
		GameData gameData = GameData.GetSharedGamedata ();
		// The "did remove ads" canvas appears only when ads are already disabled.
		if (gameData.isAdmobEnable == false) {
			Object obj = Resources.Load ("Prefab/CanvasDidRemoveAds");
			Instantiate (obj);
		}
	}

	public void ButtonBack() {
		HidePanelMain ();
	}

	public void ButtonQuestion() {
		GameData gameData = GameData.GetSharedGamedata ();
		// The tutorial prefab comes from the hex or the square controller, depending on the stored
		// mode.
		if (gameData.isHex) {
			Instantiate (GameControllerHex.sharedGameController.canvasMagicHatTutorialPrefab);    
		} else {
			Instantiate (GameController.sharedGameController.canvasMagicHatTutorialPrefab);
		}
	}
}
