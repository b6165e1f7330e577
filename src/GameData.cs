/*
 * Keeps the player's settings, best score for each mode and magic hat count, and moves them
 * between a binary layout (ToBytes/FromBytes), PlayerPrefs keys (Save/Load) and one shared
 * instance that other code reads through GetSharedGamedata. The shared instance is created on the
 * first request, from SaveLoad.LoadGame or from defaults. UpdateGameData copies another instance
 * into it field by field. PostAllScoresToLeaderboard reads it and reports each mode's best score.
 */
using UnityEngine;
using System;
using System.IO;

[Serializable()]
public class GameData {
	/// <summary>
	/// ToBytes writes this first and FromBytes checks it first; bytes that start with any other int
	/// change no field.
	/// </summary>
	private const int Header = 0x92A61;
	
	/// <summary>
	/// Null until the first GetSharedGamedata call; CreateNewGameData replaces it with a default
	/// instance.
	/// </summary>
	static GameData sharedGameData;
	//---------saved variable=============
	public bool isHex = false;
	public bool isRated = false;
	public bool isAdmobEnable = true;
	public int bestScored=0;
	public int bestScoredBomb=0;
	public int bestScoredHard=0;
	public int bestScoredRotate=0;
	public int bestScoredDoubleCross=0;
	public int bestScoredHex=0;
	public int bestScoredBombHex=0;
	public int bestScoredRotateHex=0;	
	public int numMagicHat;
	public bool isDayMode;
	public int currentSkinIndex;
	public bool isSoundOff =false;
	public bool isMusicOff =false;
	private static Action<bool> ei;

	/// <summary>
	/// Key names shared by Save and Load; renaming one makes Load read 0 for that value from data
	/// that is already stored.
	/// </summary>
	private static string KEY_BEST_SCORE 				= "bestScored";
	private static string KEY_BEST_SCORE_BOMB 			= "bestScoredBomb";
	private static string KEY_BEST_SCORE_HARD 			= "bestScoredHard";
	private static string KEY_BEST_SCORE_ROTATE 		= "bestScoredRotate";
	private static string KEY_BEST_SCORE_DOUBLE_CROSS 	= "bestScoredDoubleCross";
	private static string KEY_BEST_SCORE_HEX 			= "bestScoredHex";
	private static string KEY_BEST_SCORE_HEX_BOMB 		= "bestScoredBombHex";
	private static string KEY_BEST_SCORE_HEX_ROTATE 	= "bestScoredRotateHex";
	private static string KEY_NUM_MAGIC_HATS = "numMagicHat";
	private static string KEY_IS_ADMOB_ENABLE = "isAdmobEnable";
	private static string KEY_IS_SOUND_OFF = "isSoundOff";
	private static string KEY_IS_MUSIC_OFF = "isMusicOff";	

	//=============
	public GameData(byte[] b) : this() {
		// The chained parameterless constructor sets the defaults first, so a null array gives a
		// default instance and FromBytes overwrites only the fields it manages to read.
		if (b != null) {
			this.FromBytes(b);
		}
	}
	/// <summary>
	/// Defaults: three magic hats, ads on, sound on; the other best scores stay 0 from their
	/// initialisers.
	/// </summary>
	public GameData()
	{
		this.isHex = false;
		this.isRated = false;
		this.isAdmobEnable = true;
		this.bestScored = 0;
		this.numMagicHat = 3;
		this.isSoundOff = false;
	}
	public class UnsupportedMatchFormatException : Exception {
		public UnsupportedMatchFormatException(string message) : base(message) {
		}
	}
	/// <summary>
	/// When SaveLoad.LoadGame returns null, a default instance is used and
	/// GlobalServices.needLoadFromCloud is set to true.
	/// </summary>
	public static GameData GetSharedGamedata()
	{
		if(sharedGameData ==null){
			CanvasDebug.LogMessage("GetSharedGamedata");		
			sharedGameData = SaveLoad.LoadGame();
			
			if(sharedGameData==null){
				sharedGameData = new GameData();
				CanvasDebug.LogMessage("needLoadFromCloud true");
				GlobalServices.needLoadFromCloud = true;				
			}
		}

		return sharedGameData;
	}
	
	public static void CreateNewGameData()
	{
		sharedGameData = new GameData();
	}
	/// <summary>
	/// Copies sound, music, hat count and all eight best scores into the shared instance, creating
	/// a default one first if none exists. isHex, isRated, isDayMode and currentSkinIndex keep
	/// their current values. newGameData must be non-null because its fields are read straight
	/// away.
	/// </summary>
	public static void UpdateGameData(GameData newGameData) {
		if (sharedGameData == null)
		{
			CanvasDebug.LogMessage("UpdateGameData null");
			sharedGameData = new GameData();
		}
		CanvasDebug.LogMessage (newGameData.numMagicHat + " - " + newGameData.bestScoredHex + " - " + newGameData.isSoundOff + " - " + newGameData.isMusicOff);
		sharedGameData.isSoundOff = newGameData.isSoundOff;
		sharedGameData.isMusicOff = newGameData.isMusicOff;
		sharedGameData.numMagicHat = newGameData.numMagicHat;
		// While Purchaser.didRestore is true, the shared isAdmobEnable keeps its current value.
		if (!Purchaser.didRestore) {
			sharedGameData.isAdmobEnable = newGameData.isAdmobEnable;
		}		
		sharedGameData.bestScored = newGameData.bestScored;
		sharedGameData.bestScoredBomb = newGameData.bestScoredBomb;
		sharedGameData.bestScoredRotate = newGameData.bestScoredRotate;
		sharedGameData.bestScoredHard= newGameData.bestScoredHard;
		sharedGameData.bestScoredHex= newGameData.bestScoredHex;
		sharedGameData.bestScoredBombHex= newGameData.bestScoredBombHex;
		sharedGameData.bestScoredRotateHex= newGameData.bestScoredRotateHex;
		sharedGameData.bestScoredDoubleCross= newGameData.bestScoredDoubleCross;
	}
	
	/// <summary>
	/// Order: header, isAdmobEnable, eight best scores, numMagicHat, isSoundOff, isMusicOff.
	/// FromBytes reads the same sequence, so any field added, dropped or reordered here must change
	/// there in the same way.
	/// </summary>
	public byte[] ToBytes() {
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(memoryStream);
		writer.Write(Header);
		writer.Write(this.isAdmobEnable);
		writer.Write(this.bestScored);
		writer.Write(this.bestScoredBomb);
		writer.Write(this.bestScoredHard);
		writer.Write(this.bestScoredRotate);
		writer.Write(this.bestScoredDoubleCross);
		writer.Write(this.bestScoredHex);
		writer.Write(this.bestScoredBombHex);
		writer.Write(this.bestScoredRotateHex);
		writer.Write(this.numMagicHat);
		writer.Write(this.isSoundOff);
		writer.Write(this.isMusicOff);
		writer.Close();

		byte[] bytes = memoryStream.GetBuffer();
		memoryStream.Close();
		return bytes;
	}
	/// <summary>
	/// A wrong header or a short array is caught and logged, not thrown. Fields read before the
	/// failure keep their new values and the rest keep what they held.
	/// </summary>
	public void FromBytes(byte[] b) {
		try {
			BinaryReader reader = new BinaryReader(new MemoryStream(b));
			int header = reader.ReadInt32();
			if (header != Header) {
				throw new UnsupportedMatchFormatException("Board data header " + header + " not recognized.");
			}

			this.isAdmobEnable = reader.ReadBoolean();
			this.bestScored = reader.ReadInt32();
			this.bestScoredBomb = reader.ReadInt32();
			this.bestScoredHard = reader.ReadInt32();
			this.bestScoredRotate = reader.ReadInt32();
			this.bestScoredDoubleCross = reader.ReadInt32();
			this.bestScoredHex = reader.ReadInt32();
			this.bestScoredBombHex = reader.ReadInt32();
			this.bestScoredRotateHex = reader.ReadInt32();
			this.numMagicHat = reader.ReadInt32();
			this.isSoundOff = reader.ReadBoolean();
			this.isMusicOff = reader.ReadBoolean();
			reader.Close();
		} catch (Exception ex) {
			CanvasDebug.LogMessage(ex.Message);
		}
	}
	//============
	//use playerPrefs
	public void Save(){
			// Booleans are stored as 1 or 0. isHex, isRated, isDayMode and currentSkinIndex are
			// not stored.
			PlayerPrefs.SetInt(KEY_BEST_SCORE, this.bestScored);
			PlayerPrefs.SetInt(KEY_BEST_SCORE_BOMB, this.bestScoredBomb);
			PlayerPrefs.SetInt(KEY_BEST_SCORE_HARD, this.bestScoredHard);
			PlayerPrefs.SetInt(KEY_BEST_SCORE_ROTATE, this.bestScoredRotate);
			PlayerPrefs.SetInt(KEY_BEST_SCORE_DOUBLE_CROSS, this.bestScoredDoubleCross);
			PlayerPrefs.SetInt(KEY_BEST_SCORE_HEX, this.bestScoredHex);
			PlayerPrefs.SetInt(KEY_BEST_SCORE_HEX_BOMB, this.bestScoredBombHex);
			PlayerPrefs.SetInt(KEY_BEST_SCORE_HEX_ROTATE, this.bestScoredRotateHex);
			PlayerPrefs.SetInt(KEY_NUM_MAGIC_HATS, this.numMagicHat);
			PlayerPrefs.SetInt(KEY_IS_ADMOB_ENABLE, this.isAdmobEnable?1:0);
			PlayerPrefs.SetInt(KEY_IS_MUSIC_OFF, this.isMusicOff?1:0);
			PlayerPrefs.SetInt(KEY_IS_SOUND_OFF, this.isSoundOff?1:0);
	}

	/// <summary>
	/// Returns null only when KEY_BEST_SCORE was never written. Any other missing key reads as 0,
	/// so numMagicHat becomes 0 instead of 3 and isAdmobEnable becomes false.
	/// </summary>
	public static GameData Load(){
		if(!PlayerPrefs.HasKey(KEY_BEST_SCORE)){
			return null;
		}
		GameData newGameData = new GameData();
		newGameData.bestScored 	= PlayerPrefs.GetInt(KEY_BEST_SCORE);
		newGameData.bestScoredBomb = PlayerPrefs.GetInt(KEY_BEST_SCORE_BOMB);
		newGameData.bestScoredHard = PlayerPrefs.GetInt(KEY_BEST_SCORE_HARD);
		newGameData.bestScoredRotate = PlayerPrefs.GetInt(KEY_BEST_SCORE_ROTATE);
		newGameData.bestScoredDoubleCross = PlayerPrefs.GetInt(KEY_BEST_SCORE_DOUBLE_CROSS);
		newGameData.bestScoredHex = PlayerPrefs.GetInt(KEY_BEST_SCORE_HEX);	
		newGameData.bestScoredBombHex = PlayerPrefs.GetInt(KEY_BEST_SCORE_HEX_BOMB);	
		newGameData.bestScoredRotateHex = PlayerPrefs.GetInt(KEY_BEST_SCORE_HEX_ROTATE);	
		newGameData.numMagicHat = PlayerPrefs.GetInt(KEY_NUM_MAGIC_HATS);
		newGameData.isAdmobEnable = PlayerPrefs.GetInt(KEY_IS_ADMOB_ENABLE) == 1 ? true:false;		
		newGameData.isMusicOff = PlayerPrefs.GetInt(KEY_IS_MUSIC_OFF) == 1 ? true:false;		
		newGameData.isSoundOff = PlayerPrefs.GetInt(KEY_IS_SOUND_OFF) == 1 ? true:false;		
		return newGameData;
	}


	//scoreing leadboard
	public static void PostAllScoresToLeaderboard(){
		// posKey 0 picks the first entry of each key array; the double-cross and hex keys are
		// single strings.
		GameData gameData = GameData.GetSharedGamedata();
		int posKey = 0;
		PostScoreToLeaderboard(VersionConfig.KEYS_LEADERBOARD_1010_CLASSIC[posKey], gameData.bestScored);
		PostScoreToLeaderboard(VersionConfig.KEYS_LEADERBOARD_1010_BOMB[posKey], gameData.bestScoredBomb);
		PostScoreToLeaderboard(VersionConfig.KEYS_LEADERBOARD_1010_DOUBLE_CROSS, gameData.bestScoredDoubleCross);
		PostScoreToLeaderboard(VersionConfig.KEYS_LEADERBOARD_1010_HARD[posKey], gameData.bestScoredHard);
		PostScoreToLeaderboard(VersionConfig.KEYS_LEADERBOARD_1010_ROTATE[posKey], gameData.bestScoredRotate);
		PostScoreToLeaderboard(VersionConfig.KEYS_LEADERBOARD_HEX_CLASSIC, gameData.bestScoredHex);		
		PostScoreToLeaderboard(VersionConfig.KEYS_LEADERBOARD_HEX_BOMB, gameData.bestScoredBombHex);		
		PostScoreToLeaderboard(VersionConfig.KEYS_LEADERBOARD_HEX_ROTATE, gameData.bestScoredRotateHex);		
	}	
	/// <summary>
	/// Sends the score only when it is at least 1000 and the local user is authenticated, so 999 is
	/// dropped and 1000 is sent. A failed report is not retried.
	/// </summary>
	private static void PostScoreToLeaderboard(string leaderboard, int score){
		if(score >= 1000){
			if (Social.localUser.authenticated) {
				Social.ReportScore(score, leaderboard, success => {
					if (success) {
						Debug.Log("Success");
					}
				});
			}
		}
	}
	//===============
}
