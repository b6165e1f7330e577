/*
 * Holds one saved progress record per game mode in a single static instance that is loaded from
 * disk on first use. GetGameProgress1010 and SaveGameProgress1010 pick the square-board slot
 * matching GameController.gameMode, and any mode not listed falls to the classic slot. Daily mode
 * has no slot: reads return null and saves are skipped. Each save writes the whole instance back
 * to the progress file.
 */
using UnityEngine;

[System.Serializable]
public class ProgressData {
	/// <summary>
	/// Cached after the first load and kept for the rest of the process, so later reads never touch
	/// the file again.
	/// </summary>
	private static ProgressData	sharedProgressData;

	public GameProgress1010	progressClassic;
	public GameProgress1010	progressBomb;
	public GameProgress1010	progressHard;
	public GameProgress1010	progressRotate;
	public GameProgress1010	progressDoubleCross;

	public GameProgressHex      progressClassicHex;
	public GameProgressHex      progressBombHex;
	public GameProgressHex      progressHardHex;
	public GameProgressHex      progressRotateHex;

	public static ProgressData GetSharedProgressData () {
		if (sharedProgressData == null) {
			// A missing or unreadable progress file gives a fresh ProgressData whose slots are all
			// null.
			sharedProgressData	=	SaveLoadProgress.LoadGame2 ();
		}
		return	sharedProgressData;
	}

	public static GameProgress1010 GetGameProgress1010 () {
		// Callers get null here in daily mode, and also for any mode whose slot was never saved.
		if (GameController.gameMode == GameController.GameMode.DailyMode) {
			return null;
		}

		ProgressData p = GetSharedProgressData ();
		if (GameController.gameMode == GameController.GameMode.Bomb) {
			return p.progressBomb;
		} else if (GameController.gameMode == GameController.GameMode.Hard) {
			return p.progressHard;
		} else if (GameController.gameMode == GameController.GameMode.CanRotate) {
			return p.progressRotate;
		} else if (GameController.gameMode == GameController.GameMode.DoubleCross) {
			return p.progressDoubleCross;
		} else {
			return p.progressClassic;
		}
	}
	public static void SaveGameProgress1010 (GameProgress1010 savedProgress) {

		// Daily mode progress is dropped without writing the file.
		if (GameController.gameMode == GameController.GameMode.DailyMode) {
			return;
		}

		ProgressData p = GetSharedProgressData ();
		if (GameController.gameMode == GameController.GameMode.Bomb) {
			p.progressBomb = savedProgress;
		} else if (GameController.gameMode == GameController.GameMode.Hard) {
			p.progressHard = savedProgress;
		} else if (GameController.gameMode == GameController.GameMode.CanRotate) {
			p.progressRotate = savedProgress;
		} else if (GameController.gameMode == GameController.GameMode.DoubleCross) {
			p.progressDoubleCross = savedProgress;
		} else {
			p.progressClassic = savedProgress;
		}
		// Serializes every slot, not only the one just set, into progress.gd.
		SaveLoadProgress.SaveGame ();
	}
}
