using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DailyModeTests
{
    static GameSession Unlocked(DateTime? nextTime = null)
    {
        var game = new GameSession();
        DailyModeButton.UnlockDailyMode();
        if (nextTime != null) PlayerPrefs.SetString(DailyModeButton.keyTime, nextTime.Value.ToBinary().ToString());
        SceneManager.LoadScene("MainMenuScene");
        game.Do("wait 0.1");
        return game;
    }

    static GameSession DailyGame()
    {
        var game = Unlocked();
        game.Do("click ButtonDailyMode", "wait 0.6", "click ButtonOK", "wait 4.1");
        return game;
    }

    static Board Board => GameSession.Find<Board>("Board");
    static GameObject FirstBlock => GameSession.Find<BlockList>("BlockList").listBlocks.Cast<GameObject>().First(b => b);
    static int Ice => GameObject.FindGameObjectsWithTag("TileIce").Length;
    static int Played(string clip) => AudioManager.AudioSource().played.Count(c => c.name == clip);

    static void Put(GameObject prefab, int column, int row) => Board.SetTileSelected(UnityEngine.Object.Instantiate(prefab), column, row);

    /// <summary>An empty board but for row 0, filled so that the first block dropped at (0, 0) completes it, ice at its end.</summary>
    static GameObject LastIceInRowZero()
    {
        Board.Reset();
        GameObject block = FirstBlock;
        GameObject[,] m = block.GetComponent<Block>().matrix;
        for (int i = 0; i < 9; i++)
            if (i >= m.GetLength(0) || !m[i, 0]) Put(Board.tilePrefab, i, 0);
        Put(Board.tileIcePrefab, 9, 0);
        return block;
    }

    [Fact]
    public void LockedButtonShowsItsMessageForThreeSeconds()
    {
        using var game = new GameSession();
        Assert.Equal("daily_locked", GameSession.Find<Image>("ButtonDailyMode").sprite.name);
        Assert.Equal("", game.Do("show Halo"));
        game.Do("click ButtonDailyMode", "wait 0.6");
        Assert.Contains("MessageDailyModeLocked(Clone) [Untagged] (360.00, 1280.00", game.Do("show MessageDailyModeLocked"));
        game.Do("wait 2.2");
        Assert.Contains("(360.00, 1280.00", game.Do("show MessageDailyModeLocked"));
        game.Do("wait 0.8");
        Assert.Equal("", game.Do("show MessageDailyModeLocked"));
    }

    [Fact]
    public void ReachingElevenHundredPointsUnlocksForGood()
    {
        string folder;
        using (var game = new GameSession())
        {
            folder = game.DataFolder;
            game.Do("click ButtonPlay10", "wait 0.6", "click ButtonClassic", "wait 1");
            GameController.sharedGameController.pointsScored = 1099;
            game.Do(GameSession.DragToCell(FirstBlock, 0, 0), "wait 0.5", "quit");
        }
        using (var game = new GameSession(folder))
        {
            Assert.Contains("ButtonDailyMode/Halo", game.Do("wait 0.1", "show Halo"));
            Assert.Equal("daily", GameSession.Find<Image>("ButtonDailyMode").sprite.name);
        }
    }

    [Fact]
    public void UnlockedButtonOpensTheIntroAndOkStartsTodaysGame()
    {
        using var game = Unlocked();
        Assert.Contains("ButtonDailyMode/Halo", game.Do("show Halo"));
        game.Do("click ButtonDailyMode", "wait 0.6");
        Assert.NotNull(GameSession.Find("CanvasGameOverDailyModeIntro(Clone)"));
        game.Do("click ButtonOK", "wait 0.1");
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal(GameController.GameMode.DailyMode, GameController.gameMode);
        Assert.Equal(10, Board.matrixWidth);
        Assert.Equal(DateTime.Today.AddDays(1), DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(DailyModeButton.keyTime))));

        game.Do("wait 4", "click ButtonPause", "wait 0.6", "click ButtonHome", "wait 0.1");
        Assert.Equal("", game.Do("show Halo"));
        Assert.Contains("not interactable", game.Do("click ButtonDailyMode"));
        TimeSpan left = DateTime.Today.AddDays(1) - DateTime.Now;
        Assert.InRange((left - TimeSpan.Parse(GameSession.TextOf("TextDailyCountDown"))).TotalSeconds, 0, 2);
    }

    [Fact]
    public void TheCountdownTicksUntilTheStoredTimeThenThePlayIsOpen()
    {
        using var game = Unlocked(DateTime.Now.AddSeconds(1.9));
        Assert.Equal("00:00:01", GameSession.TextOf("TextDailyCountDown"));
        Assert.False(GameSession.Find<Button>("ButtonDailyMode").interactable);
        Thread.Sleep(1000);
        game.Do("wait 1");
        Assert.Equal("00:00:00", GameSession.TextOf("TextDailyCountDown"));
        Thread.Sleep(1000);
        game.Do("wait 1");
        Assert.True(GameSession.Find<Button>("ButtonDailyMode").interactable);
        Assert.Equal("", game.Do("show TextDailyCountDown"));
        Assert.Contains("ButtonDailyMode/Halo", game.Do("show Halo"));
    }

    [Fact]
    public void TheDailyGameShowsItsRulesIceAndClockButNoScore()
    {
        using var game = Unlocked();
        game.Do("click ButtonDailyMode", "wait 0.6", "click ButtonOK", "wait 1");
        Assert.Contains("MessageDailyModeRule(Clone) [Untagged] (0.00, 0.00", game.Do("show MessageDailyModeRule"));
        game.Do("wait 2");
        Assert.Contains("MessageDailyModeBegin(Clone) [Untagged] (0.00, 0.00", game.Do("show MessageDailyModeBegin"));
        Assert.Equal(GameController.GameState.Pause, GameController.gameState);
        game.Do("wait 1.1");
        Assert.Equal(GameController.GameState.Playing, GameController.gameState);
        Assert.Equal("", game.Do("show Message", "show Scoreboard"));
        Assert.Equal(17, Ice);

        game.Do("wait 2");
        Assert.Equal("01:28", GameSession.TextOf("TextTime"));
        GameObject block = FirstBlock;
        var cell = Enumerable.Range(0, 100).First(n => Board.CheckBlockCanFillInBoardWithIndex(block, new Vector2(n % 10, n / 10)));
        game.Do(GameSession.DragToCell(block, cell % 10, cell / 10), "wait 0.5");
        Assert.DoesNotContain(block, GameSession.Find<BlockList>("BlockList").listBlocks.Cast<GameObject>());
        Assert.Null(ProgressData.GetSharedProgressData().progressClassic);

        game.Do("wait 76");
        Assert.Equal(0, Played("clockCountDown"));
        game.Do("wait 5");
        Assert.Equal("00:06", GameSession.TextOf("TextTime"));
        Assert.Equal(5, Played("clockCountDown"));
    }

    [Fact]
    public void ClearingTheLastIceWinsOneToThreeHats()
    {
        using var game = DailyGame();
        game.Do(GameSession.DragToCell(LastIceInRowZero(), 0, 0));
        Assert.Equal(0, Ice);
        Assert.Contains("Particle System Ice Explosion(Clone)", game.Do("show Particle"));
        game.Do("wait 1.6");
        Assert.Contains("MessageDailyModeAllCleared(Clone) [Untagged] (0.00, 0.00", game.Do("show MessageDailyModeAllCleared"));
        game.Do("wait 1.6");
        Assert.Equal(" x 3", GameSession.TextOf("TextNumHatCurrent"));
        Assert.Equal("", game.Do("show ButtonOK"));
        game.Do("click ButtonGift1", "wait 0.6");
        int hats = GameData.GetSharedGamedata().numMagicHat - 3;
        Assert.InRange(hats, 1, 3);
        Assert.Equal(" x " + hats, GameSession.TextOf("TextNumHat"));
        Assert.Contains("ButtonGift1 is not interactable", game.Do("click ButtonGift1", "click ButtonGift2", "wait 2"));
        Assert.Equal(3 + hats, GameData.GetSharedGamedata().numMagicHat);
        Assert.Equal(" x " + (3 + hats), GameSession.TextOf("TextNumHatCurrent"));
        game.Do("click ButtonOK", "wait 0.1");
        Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void BreakingIceWhileSomeIsLeftPlaysOn()
    {
        using var game = DailyGame();
        GameObject block = LastIceInRowZero();
        Put(Board.tileIcePrefab, 9, 9);
        game.Do(GameSession.DragToCell(block, 0, 0), "wait 3");
        Assert.Equal(1, Ice);
        Assert.Equal(GameController.GameState.Playing, GameController.gameState);
        Assert.Equal("", game.Do("show MessageDailyModeAllCleared"));
    }

    [Fact]
    public void TimeUpEndsTheGameSayingSo()
    {
        using var game = DailyGame();
        game.Do("wait 90");
        Assert.Equal("00:00", GameSession.TextOf("TextTime"));
        Assert.Contains("MessageDailyModeTimeUp(Clone)", game.Do("show MessageDailyModeTimeUp"));
        game.Do("wait 2");
        Assert.Equal("TIME UP!", GameSession.Find<CanvasGameOverDailyMode>("CanvasGameOverDailyMode(Clone)").textMessage.text);
        game.Do("click ButtonOK", "wait 0.1");
        Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void NoMovesEndsTheGameWithoutTimeUp()
    {
        using var game = DailyGame();
        for (int n = 0; n < 100; n++)
            if (Board.CheckTileIsEmpty(n % 10, n / 10)) Put(Board.tilePrefab, n % 10, n / 10);
        game.Do(GameSession.DragToCell(FirstBlock, 0, 0), "wait 0.6", "click ButtonNo", "wait 0.6");
        Assert.Contains("MessageDailyModeNoMoves(Clone) [Untagged] (0.00, 0.00", game.Do("show MessageDailyModeNoMoves"));
        game.Do("wait 1.6");
        Assert.Equal("NO MORE MOVES!", GameSession.Find<CanvasGameOverDailyMode>("CanvasGameOverDailyMode(Clone)").textMessage.text);
        game.Do("click ButtonOK", "wait 0.1");
        Assert.Equal("MainMenuScene", SceneManager.GetActiveScene().name);
    }
}
