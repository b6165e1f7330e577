/*
 * Mode-selection popup. Each mode button stores a GameMode and starts the inherited hide. When the
 * hide completes, DidHidePanelMain resumes, destroys the canvas and loads the square or hex game
 * scene for the chosen mode. The creator sets isHex before Start, and for hex the Hard button is
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// i contain all buttons for starting a new game
public class CanvasNewGame : CanvasGame {
	public Button buttonHard;
	public bool isHex;
	/// <summary>
	/// None means no mode has been picked, in which case LoadGameScene does nothing.
	/// </summary>
	private GameController.GameMode gameMode = GameController.GameMode.None;

	/// <summary>
	/// This method is not marked override, so it hides CanvasGame.Start. Unity still calls it, and
	/// base.Start runs the slide-in.
	/// </summary>
	void Start(){

		base.Start();

		if (isHex)
		{
			buttonHard.gameObject.SetActive(false);
		}
	}

    void Update()
    {

    }

    string GetGameName() {
		if (isHex) {
			return "hex";
		}
		return "square";
	}

    public void ButtonClassic()
    {
        gameMode = GameController.GameMode.Classic;
        HidePanelMain();
    }

    public void ButtonBombMode()
    {
        gameMode = GameController.GameMode.Bomb;
        HidePanelMain();
    }

    public void ButtonHardMode()
    {
        gameMode = GameController.GameMode.Hard;
        HidePanelMain();
    }

    public void ButtonRotateMode()
    {
        gameMode = GameController.GameMode.CanRotate;
        HidePanelMain();
    }

	public override void DidHidePanelMain () {
		// The base method destroys the gameObject, but Unity defers Destroy to the end of the
		// frame, so the scene load below still runs.
		base.DidHidePanelMain ();
		LoadGameScene (isHex, gameMode);
	}

	/// <summary>
	/// Static, so a game can be started with a given hex flag and mode without this popup.
	/// </summary>
	public static void LoadGameScene(bool isHexVal, GameController.GameMode gameModeVal) {
		if (gameModeVal != GameController.GameMode.None) {
			GameData.GetSharedGamedata().isHex = isHexVal;
			if (GameData.GetSharedGamedata ().isHex) {
				GameControllerHex.gameMode = gameModeVal;
				ThemeModeController.InitCurrentSkin ();
				SceneManager.LoadScene (VersionConfig.SCENE_GAME_HEX_NAME);
			} else {
				GameController.gameMode = gameModeVal;
				ThemeModeController.InitCurrentSkin ();
				SceneManager.LoadScene(VersionConfig.SCENE_GAME_1010_NAME);
			}
		}
	}

}
