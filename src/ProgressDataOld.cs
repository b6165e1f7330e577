/*
 * Has the same serializable field layout as ProgressData but no loading logic;
 * SaveLoadProgress.LoadGame deserializes progress.gd into this type.
 */
using UnityEngine;

[System.Serializable]
public class ProgressDataOld {
	private static ProgressDataOld	sharedProgressData;

	public GameProgress1010	progressClassic;
	public GameProgress1010	progressBomb;
	public GameProgress1010	progressHard;
	public GameProgress1010	progressRotate;
	public GameProgress1010	progressDoubleCross;

	public GameProgressHex      progressClassicHex;
	public GameProgressHex      progressBombHex;
	public GameProgressHex      progressHardHex;
	public GameProgressHex      progressRotateHex;
}
