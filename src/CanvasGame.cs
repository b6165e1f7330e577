/*
 * Base popup canvas. Showing it pauses the current game and slides the main panel from just above
 * the screen to the centre over half a second. Hiding it slides the panel back up, fades the
 * background, resumes the game and destroys the canvas. Subclasses override Start,
 * DidShowPanelMain and DidHidePanelMain to hook into this sequence, and iTween calls the Did
 * methods by name on this object when the tweens finish. Pause and resume only change state when
 * the active scene is one of the two game scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CanvasGame : MonoBehaviour {

	public GameObject panelBgr;
	public GameObject panelMain;

	// Use this for initialization
	public virtual void Start()
	{
		ShowPanelMain();
	}

	protected void PauseGame()
	{
		// The scene name decides which controller's static state is set. In any other scene, such
		// as the main menu, nothing changes.
		if (SceneManager.GetActiveScene().name.Equals(VersionConfig.SCENE_GAME_1010_NAME))
		{
			GameController.gameState = GameController.GameState.Pause;
		}
		else if(SceneManager.GetActiveScene().name.Equals(VersionConfig.SCENE_GAME_HEX_NAME))
		{
			GameControllerHex.gameState = GameController.GameState.Pause;
		}
	}

	protected void ResumeGame()
	{
		if (SceneManager.GetActiveScene().name.Equals(VersionConfig.SCENE_GAME_1010_NAME))
		{
			GameController.gameState = GameController.GameState.Playing;
		}
		else if(SceneManager.GetActiveScene().name.Equals(VersionConfig.SCENE_GAME_HEX_NAME))
		{
			GameControllerHex.gameState = GameController.GameState.Playing;
		}
	}

	public virtual void ShowPanelMain()
	{
		PauseGame();
		Vector3 startPos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f);
		Vector3 destPos = startPos;
		// Half the screen height plus half the panel height lifts a centre-pivoted panel until its
		// lower edge meets the top edge. For example, a 1920 high screen and an 800 high panel
		// give 960 + 400 = 1360, so the panel starts at y = 2320.
		float distance = Screen.height / 2f + panelMain.GetComponent<RectTransform>().rect.height / 2;
		startPos += new Vector3(0, distance, 0);
		panelMain.transform.position = startPos;

		// The completion callback is looked up by method name on this gameObject.
		iTween.MoveTo(this.panelMain, iTween.Hash("position", destPos, "time", 0.5f, "onComplete", "DidShowPanelMain", "onCompleteTarget", this.gameObject));
	}

	public virtual void DidShowPanelMain()
	{
	}

	public virtual void HidePanelMain()
	{
		Vector3 destPos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f);
		float distance = Screen.height / 2f + panelMain.GetComponent<RectTransform>().rect.height / 2;
		destPos += new Vector3(0, distance, 0);
		iTween.MoveTo(this.panelMain, iTween.Hash("position", destPos, "time", 0.5f));

		// Only the background fade carries the completion callback. It lasts 0.2 s against the 0.5
		// s move, so DidHidePanelMain runs before the panel finishes moving up.
		iTween.FadeTo(panelBgr,
			iTween.Hash("alpha", 0,
				"time", 0.2f,
				"onComplete", "DidHidePanelMain",
				"onCompleteTarget", this.gameObject));
	}

	public virtual void DidHidePanelMain()
	{
		// The game is resumed before the canvas is destroyed, so the pause is cleared even though
		// this object is going away.
		ResumeGame();
		GameObject.Destroy(this.gameObject);
	}
}
