/*
 * Daily-mode intro popup. Its OK button starts a square daily-mode game and records the next local
 * midnight as the time daily mode opens again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class CanvasGameOverDailyModeIntro : CanvasGame
{
    // Use this for initialization
    public override void Start() {
        base.Start();
    }
    
    private void Update() {

    }

    public void ButtonOK() {
        // Board size and game mode are static, so setting them before LoadScene carries them into
        // the new scene.
        Board.matrixWidth = Board.matrixHeight = VersionConfig.DELTA_SIZE;
        GameData.GetSharedGamedata().isHex = false;
        GameController.gameMode = GameController.GameMode.DailyMode;
        SceneManager.LoadScene(VersionConfig.SCENE_GAME_1010_NAME);

        // update next daily mode time
        DateTime timeNextFromNow = DateTime.Now.AddDays(1);
        // Drops the time of day, so the stored moment is the start of tomorrow. For example,
        // pressing OK at 15:40 on the 3rd stores 00:00 on the 4th.
        DateTime nextTime = new DateTime(timeNextFromNow.Year, timeNextFromNow.Month, timeNextFromNow.Day);
        // Stored as ToBinary text under DailyModeButton.keyTime, where DailyModeButton reads it
        // back with FromBinary.
        PlayerPrefs.SetString(DailyModeButton.keyTime, nextTime.ToBinary().ToString());
    }
}
