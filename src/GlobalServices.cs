/*
 * A persistent scene object that publishes itself through shareInstance and applies the theme on
 * start. It opens the exit dialog on Escape and saves through SaveLoad when the app pauses or
 * quits. It also maps play modes to the score limits used by GetScoresLayer and counts play events
 * in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GlobalServices : MonoBehaviour {
	public static string UpdateNotificationID = "UpdateWithNewGameData";

	public GameObject canvasExitGamePrefab;
	public GameObject canvasTutorialPrefab;
	private static string KEY_DAILY_MODE_UNLOCKED = "dailyModeUnlocked";
	public static bool needLoadFromCloud = false;
	public Purchaser inAppPurchaser;
	public static GlobalServices shareInstance;
	public Sprite[] arrSpriteTile;
	//---------
	// Use this for initialization
	void Start () {
		shareInstance = this;
		Init();
	}
	/// <summary>
	/// Picks a random sprite and writes its index back through index, so the caller can store it
	/// and later get the same sprite from getSpriteBlock(int).
	/// </summary>
	public Sprite getSpriteBlock(ref int index)
	{
		index = Random.Range(0, arrSpriteTile.Length);
		return arrSpriteTile[index];
	}
	public Sprite getSpriteBlock(int value)
	{
		return arrSpriteTile[value];
	}
	public void Init()
	{
		ThemeModeController.UpdateThemMode();
	}
	
	void Awake()
	{
		DontDestroyOnLoad(this);
	}

	public void onSoomlaStoreInitialized(){
	}
	void Update () {
		if (Input.GetKeyUp(KeyCode.Escape)) {
			// Creates a new exit dialog only when none exists, so repeated Escape presses do not
			// stack dialogs.
			if(CanvasExitGame.shareInstance == null){
				Instantiate(canvasExitGamePrefab);
			}
		}
	}
	void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			SaveLoad.SaveGame();
		}
	}	
	void OnApplicationQuit(){
		SaveLoad.SaveGame();
	}
	//get score layer
	public int GetScoresLayer(bool isHex, GameController.GameMode gameMode, int scores){
		int maxScore = GetMaxScore(isHex, gameMode);
		int layerNum = (int)Mathf.Floor (scores*10/maxScore);
		if (layerNum > 10) {
			layerNum = 10;
		}
		return layerNum;
	}
	public int GetMaxScore(bool isHex , GameController.GameMode gameMode){
		if(!isHex){
			switch(gameMode){
				case GameController.GameMode.Bomb:
				return 12000;
				case GameController.GameMode.CanRotate:
				return 300000;
				case GameController.GameMode.Hard:
				return 5000;
				case GameController.GameMode.DoubleCross:
				return 300000;
				default:
				return 80000;
			}		
		}else{
			switch(gameMode){
				case GameController.GameMode.Bomb:
				return 6000;
				case GameController.GameMode.CanRotate:
				return 150000;
				default:
				return 20000;
			}				
		}
	}

	//dailymode unlock.
	public static bool DailyModeUnlocked(){
		return true;
	}
	public static void UnlockDailyMode(){
		PlayerPrefs.SetInt(KEY_DAILY_MODE_UNLOCKED, 1);
	}
	//<===
	public void DestroyGameObject(GameObject gameObject){
		Destroy(gameObject);
	}
	public void LogPlayOneGame(bool isHex, GameController.GameMode gameMode){
		LogGameEvent("play_game", isHex, gameMode);
	}
	public void LogFinishOneGame(bool isHex, GameController.GameMode gameMode){
		LogGameEvent("finished_game", isHex, gameMode);
	}
	private string GetGameModeName(GameController.GameMode gameMode){
		switch(gameMode){
			case GameController.GameMode.Hard:
			return "hard";
			case GameController.GameMode.CanRotate:
			return "rotate";
			case GameController.GameMode.Bomb:
			return "bomb";
			case GameController.GameMode.DoubleCross:
			return "double_cross";
			case GameController.GameMode.DailyMode:
			return "daily_mode";
			default: return "classic";		
		}
	}
	/// <summary>
	/// isHex and gameMode are ignored; only content reaches the counter.
	/// </summary>
	public void LogGameEvent(string content, bool isHex, GameController.GameMode gameMode){
		LogOnePlayEvent(content);
	}
	/// <summary>
	/// Keeps one counter per content under "key_" plus the content, for example "key_play_game".
	/// The counter starts from 0 when the key is absent.
	/// </summary>
	public void LogOnePlayEvent(string content){
		int oldCount = 0;
		string key = "key_" + content;
		if (PlayerPrefs.HasKey (key)) {
			oldCount = PlayerPrefs.GetInt (key);
		}
		oldCount++;
		PlayerPrefs.SetInt (key, oldCount);
		if (oldCount < 100) {
			if (oldCount % 10 == 0) {
			}
		} else 
			if (oldCount <= 500) {
				if (oldCount % 100 == 0) {
					}
		}
	}
}
