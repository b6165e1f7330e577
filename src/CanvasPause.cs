/*
 * Pause popup. Showing it pauses the game through the base class, and hiding it sets the selected
 * controller back to Playing. Restart is disabled in daily mode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CanvasPause : CanvasGame
{
    public override void Start()
    {
        base.Start();

        // Requires a child of panelMain named ButtonRestart that has a Button component.
        GameObject restartButton = panelMain.gameObject.transform.Find("ButtonRestart").gameObject;
        Button btn = restartButton.GetComponent<Button>();

        // Only the square controller is checked; daily mode is started on the square board in
        // CanvasGameOverDailyModeIntro.
        if((GameController.sharedGameController != null) && (GameController.gameMode == GameController.GameMode.DailyMode))
        {
            btn.interactable = false;
        }
    }

    void Update()
    {

    }

    public void RestartGame()
    {
        HidePanelMain();
        if (GameData.GetSharedGamedata().isHex)
        {
            GameControllerHex.sharedGameController.RestartGame();
        }
        else
        {
            GameController.sharedGameController.RestartGame();
        }
    }

	public void BackToHome()
	{
		// Loads the menu directly, without the hide animation.
		SceneManager.LoadScene(VersionConfig.SCENE_MAIN_MENU_NAME);
	}

	public override void DidHidePanelMain()
	{
		// Picks the controller by GameData's isHex flag, whereas the base ResumeGame picks by
		// scene name. Both set the state to Playing.
		if (GameData.GetSharedGamedata().isHex)
		{
			GameControllerHex.gameState = GameController.GameState.Playing;
		}
		else
		{
			GameController.gameState = GameController.GameState.Playing;
		}
		base.DidHidePanelMain();
	}

}
