using UnityEngine;

public class CanvasGameOverContinue : CanvasGameOver
{
	public override void Start()
	{
		// force to diasble ads
		showAds = false;

		base.Start();
	}

	private void Update()
	{

	}

	public void ButtonNo()
	{
		HidePanelMain();
		if (GameData.GetSharedGamedata().isHex)
		{
			GameControllerHex.sharedGameController.GameOver(false);
		}
		else
		{
		print("Ahihi 3");
			GameController.sharedGameController.GameOver(false);
		}
	}

	public void ButtonUseMagicHat()
	{
		HidePanelMain();
		if (GameData.GetSharedGamedata().isHex)
		{
			GameControllerHex.sharedGameController.Invoke("AutoUseOneMagicHat", 0.5f);
		}
		else
		{
			GameController.sharedGameController.Invoke("AutoUseOneMagicHat", 0.5f);
		}
	}

	public void ButtonWatchVideo()
	{
		HidePanelMain();
        Advertisements.Instance.ShowRewardedVideo(GameControllerHex.sharedGameController.CallbackVideo);
    }
}
