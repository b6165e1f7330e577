/*
 * Continue offer shown before a final game over, with three choices: decline, spend a magic hat,
 * or watch a rewarded video. Each choice starts the inherited hide. The isGameOver flag then
 * decides whether DidHidePanelMain only destroys the canvas or also resumes play.
 */
using UnityEngine;

public class CanvasGameOverContinue : CanvasGameOver
{
	private bool isGameOver;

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
		// Set before hiding so that DidHidePanelMain skips ResumeGame and the game stays paused
		// while the controller ends it.
		isGameOver = true;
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

	public override void DidHidePanelMain()
	{
		if (isGameOver)
			GameObject.Destroy(this.gameObject);
		else
			base.DidHidePanelMain();
	}

	public void ButtonUseMagicHat()
	{
		HidePanelMain();
		if (GameData.GetSharedGamedata().isHex)
		{
			// The method is invoked by name after 0.5 s, which matches the slide duration of the
			// hide.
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
		if (GameData.GetSharedGamedata().isHex)
		{
			// The controller's CallbackVideo receives the result of the rewarded video.
			Advertisements.Instance.ShowRewardedVideo(GameControllerHex.sharedGameController.CallbackVideo);
		}
		else
		{
			Advertisements.Instance.ShowRewardedVideo(GameController.sharedGameController.CallbackVideo);
		}
    }
}
