/*
 * Main menu controller. It registers itself in a static instance, which DailyModeButton uses to
 * show the locked message, and optionally switches to a colour background theme. The button
 * handlers open prefab popups from Resources, set the static Board size and GameController mode
 * before loading a game scene, open the rate URL, and reset tutorial flags. Start overrides
 * CanvasGame's version without calling base, so the main-panel slide-in and pause do not run here.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CanvasMainMenu : CanvasGame
{
	public Button buttonDailyMode;
	public Button buttonWatchAd;

	public bool didViewRewardAd;
	public static CanvasMainMenu instance;
	GameObject messageDailyModeLocked;

	// Use this for initialization
	public override void Start () {
		// Cleared again in OnDestroy, so callers see null once the menu is gone rather than a
		// destroyed object.
		instance = this;

        if (VersionConfig.USING_COLOR_BACKGROUND) {
            // When colour backgrounds are enabled, the scene needs an active object named
            // "background", which is hidden here.
            GameObject systemBg = GameObject.Find("background");
            systemBg.SetActive(false);

            ThemeModeController.UpdateThemMode();
        }
	}

	void OnDestroy() {
		instance = null;
	}

	public void ShowCanvasReceivedMagicHats() {
		GameObject prefabObj = Resources.Load("Prefab/" + "CanvasAddMagicHat") as GameObject;
		Instantiate(prefabObj);

		didViewRewardAd = false;
	}

	public void ShowMessageDailyModeLocked()
    {
		// Unity's object bool test is false both for null and for a destroyed object, so only one
		// locked message exists at a time.
		if (!messageDailyModeLocked)
        {
			GameObject prefabObj = Resources.Load("Prefab/" + "MessageDailyModeLocked") as GameObject;
			messageDailyModeLocked = Instantiate(prefabObj);
			// Parented to the menu canvas, with the local scale reset after parenting.
			messageDailyModeLocked.transform.SetParent(gameObject.transform);
			messageDailyModeLocked.transform.localScale = Vector3.one;

			RectTransform rectTransform = messageDailyModeLocked.GetComponent<RectTransform>();


			Vector3 startPos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f);
			// The start position is the screen centre plus half the screen height plus one full
			// message height. For example, a 1920 high screen and a 200 high message give a start
			// of y = 2120 and a destination of y = 1920.
			float distance = Screen.height / 2f + rectTransform.rect.height;
			startPos += new Vector3(0, distance, 0);
			messageDailyModeLocked.transform.position = startPos;

			Vector3 destPos = startPos;
			destPos.y -= rectTransform.rect.height;

			iTween.MoveTo(messageDailyModeLocked, iTween.Hash("position", destPos, "time", 0.5f));
			// The 3 s delay counts from this call and the drop-in takes 0.5 s, so the message
			// holds for about 2.5 s before sliding back up and being destroyed.
			iTween.MoveTo(messageDailyModeLocked, iTween.Hash("position", startPos,
															"delay", 3.0f,
			                                                "time", 0.5f,
			                                                "onComplete", "DestroyMessageDailyModeLocked",
			                                                "onCompleteTarget", gameObject));
		}
	}

	void DestroyMessageDailyModeLocked()
    {
		Destroy(messageDailyModeLocked);
		// Nulled so that the next ShowMessageDailyModeLocked call can create a new message.
		messageDailyModeLocked = null;
	}

	public void ButtonPlayHex()
	{
		ButtonPlay(true);
	}
	public void ButtonPlayDoubleCross()
	{
		GameData.GetSharedGamedata().isHex = false;
		// DoubleCross uses a fixed 7 by 7 board and skips the mode-selection popup.
		Board.matrixWidth = Board.matrixHeight = 7;
		GameController.gameMode = GameController.GameMode.DoubleCross;
		ThemeModeController.InitCurrentSkin ();
		SceneManager.LoadScene(VersionConfig.SCENE_GAME_1010_NAME);
	}

	/// <summary>
	/// Only opens the CanvasNewGame selection popup. The scene load happens there after a mode is
	/// picked.
	/// </summary>
	public void ButtonPlay(bool isHex){
		GameObject prefabObj = Resources.Load("Prefab/" + "CanvasNewGame") as GameObject;
		GameObject canvasDoYouWantToContinue = Instantiate(prefabObj);
		// isHex is set right after Instantiate. CanvasNewGame's Start runs later, before its first
		// Update, so it sees this value.
		canvasDoYouWantToContinue.GetComponent<CanvasNewGame>().isHex = isHex;
	}

	public void ButtonMore()
	{
		Application.OpenURL(AudioManager.Instance().config.UrlRate);
	}

	public void ButtonSettings()
	{
		GameObject prefabObj = Resources.Load("Prefab/" + "CanvasMoreSettingsPopup") as GameObject;
		Instantiate(prefabObj);
	}

	public void ButtonMoreSettings()
	{
		GameObject prefabObj = Resources.Load("Prefab/" + "CanvasMoreSettingsPopup") as GameObject;
		Instantiate(prefabObj);
	}

	public void ButtonRate()
	{
		Application.OpenURL(AudioManager.Instance().config.UrlRate);
	}

	public void ButtonPlay1010WithSize(int size) {
		// The board size is set before the popup opens, and CanvasNewGame keeps it when loading
		// the scene.
		Board.matrixWidth = Board.matrixHeight = size;
		ButtonPlay(false);
	}

	/// <summary>
	/// Toggles the day night.
	/// </summary>

	public void ButtonToogleDayNight()
    {
        ThemeModeController.ToogleThemeMode();
        // app skin already changed in Toogle fuction, 
        // don't change here.
	}

	public void ButtonShowTutorial()
	{
		SceneManager.LoadScene("TutorialScene");
		// Each key appends a bool, which C# renders as "False" or "True", so this key is
		// "ShowTutorial0False". The False set gets five keys (0 to 4) and the True set gets four
		// (0 to 3).
		PlayerPrefs.SetInt("ShowTutorial0" + false, 1);
		PlayerPrefs.SetInt("ShowTutorial1" + false, 1);
		PlayerPrefs.SetInt("ShowTutorial2" + false, 1);
		PlayerPrefs.SetInt("ShowTutorial3" + false, 1);
		PlayerPrefs.SetInt("ShowTutorial4" + false, 1);

		PlayerPrefs.SetInt("ShowTutorial0" + true, 1);
		PlayerPrefs.SetInt("ShowTutorial1" + true, 1);
		PlayerPrefs.SetInt("ShowTutorial2" + true, 1);
		PlayerPrefs.SetInt("ShowTutorial3" + true, 1);
	}

	public void ButtonWatchAds()
	{
		buttonWatchAd.gameObject.SetActive(false);
	}
}
