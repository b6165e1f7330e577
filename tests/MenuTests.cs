using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : IDisposable
{
    /// <summary>A store that answers as told (unpaid until paid is set) and remembers what it was asked for.</summary>
    sealed class TestStore : IBillingStore
    {
        /// <summary>
        /// Read on every Purchase call, so setting it partway through a test only changes the
        /// purchases that come after.
        /// </summary>
        public bool paid;
        /// <summary>
        /// Records every product asked for, paid or not, so tests can check which IDs were
        /// requested and how many store calls a sequence of clicks made.
        /// </summary>
        public readonly List<string> asked = new List<string>();

        public void Purchase(string productId, Action<string, bool> onResult)
        {
            asked.Add(productId);
            // The result is delivered before Purchase returns, so the game's purchase handling has
            // finished by the end of the click command that started it.
            onResult(productId, paid);
        }
    }

    /// <summary>
    /// Field initializers run before the constructor body, so this captures the store in place
    /// before the constructor replaces it.
    /// </summary>
    readonly IBillingStore standIn = Billing.Store;
    readonly TestStore store = new TestStore();

    public MenuTests() => Billing.Store = store;
    /// <summary>
    /// Runs after each test, even one with a failed assertion, so later tests find the earlier
    /// store again.
    /// </summary>
    public void Dispose() => Billing.Store = standIn;

    /// <summary>
    /// Pauses the running game and goes home; tests concatenate it with the clicks that start the
    /// next game.
    /// </summary>
    static readonly string[] BackToMenu = { "click ButtonPause", "wait 0.6", "click ButtonHome", "wait 1" };
    /// <summary>
    /// The camera background expected once the day/night switch has been pressed the second time in
    /// the settings test.
    /// </summary>
    static readonly Color Dark = Utilities.getColorFromRGB(35, 35, 35);

    [Fact]
    public void SettingsSwitchSoundMusicAndThemeAndKeepThemAfterARestart()
    {
        // Declared outside the first using block so the second session can reopen the same saved
        // data.
        string folder;
        using (var game = new GameSession())
        {
            folder = game.DataFolder;
            game.Do("click ButtonSettings", "wait 0.5");
            // The settings panel must be at full scale by the end of the half-second wait.
            Assert.Equal(Vector3.one, GameSession.Find("PanelButtons").transform.localScale);
            game.Do("click ButtonSound", "click ButtonMusic", "click ButtonDayNight");
            Assert.False(AudioManager.AudioSource().enabled);
            Assert.False(AudioManager.AudioSourceBackground().isPlaying);
            // The stored flag reads 1 after the first ButtonDayNight press, ButtonToogleDayNight
            // turns it to 0, and the next ButtonDayNight press brings it back to 1 with the Dark
            // background; the restarted session must read that final 1.
            Assert.Equal(1, PlayerPrefs.GetInt("key_is_day_mode"));
            game.Do("click ButtonToogleDayNight");
            Assert.Equal(0, PlayerPrefs.GetInt("key_is_day_mode"));
            game.Do("click ButtonDayNight");
            Assert.Equal(Dark, Camera.main.backgroundColor);
            game.Do("click ButtonClose", "wait 0.5");
            Assert.Null(GameSession.Find("CanvasMoreSettingsPopup(Clone)"));
            // The session is quit before it is disposed; the second session then checks that sound
            // off, music off and the day-mode flag were kept.
            game.Do("quit");
        }
        using (new GameSession(folder))
        {
            Assert.False(AudioManager.AudioSource().enabled);
            Assert.False(AudioManager.AudioSourceBackground().isPlaying);
            Assert.Equal(1, PlayerPrefs.GetInt("key_is_day_mode"));
        }
    }

    [Fact]
    public void RemoveAdsBuysTheRemovalAndOnceAdsAreOffOnlySaysSo()
    {
        using var game = new GameSession();
        game.Do("click ButtonSettings", "wait 0.5", "click ButtonRemoveAds", "wait 0.6");
        // The first click, made while paid is false, asks the store once for the remove-ads
        // product and leaves ads on with no confirmation canvas.
        Assert.Equal(new[] { VersionConfig.KEY_IP_REMOVE_ADS }, store.asked);
        Assert.True(GameData.GetSharedGamedata().isAdmobEnable);
        Assert.Null(GameSession.Find("CanvasDidRemoveAds(Clone)"));
        store.paid = true;
        game.Do("click ButtonRemoveAds", "wait 0.6");
        Assert.False(GameData.GetSharedGamedata().isAdmobEnable);
        // Once a purchase succeeds, ads are off and the message canvas confirms it.
        Assert.Equal("Ads removed", GameSession.TextOf("TextMessage"));
        game.Do("click ButtonOk", "wait 0.5");
        Assert.Null(GameSession.Find("CanvasDidRemoveAds(Clone)"));
        game.Do("click ButtonRemoveAds", "wait 0.6");
        // Three clicks but only two store calls: with ads already off, the button opens
        // CanvasDidRemoveAds without asking the store again.
        Assert.Equal(2, store.asked.Count);
        Assert.NotNull(GameSession.Find("CanvasDidRemoveAds(Clone)"));
    }

    [Fact]
    public void HatShopOfAGameBuysThreeHatsOnlyWhenPaid()
    {
        using var game = new GameSession();
        GameData data = GameData.GetSharedGamedata();
        // Starting from zero hats means a paid purchase must show exactly 3.
        data.numMagicHat = 0;
        // The drag carries a block up to (2.6, 4.2); with no hats this is expected to bring up the
        // hat shop whose buy button is clicked next.
        game.Do("click ButtonPlay10", "wait 0.6", "click ButtonClassic", "wait 1", "drag 0 -5 2.6 4.2", "wait 0.6", "click ButtonBuyMagicHat");
        Assert.Equal(new[] { VersionConfig.KEY_IP_3_MAGIC_HATS }, store.asked);
        // An unpaid purchase still reaches the store but leaves the hat count at 0.
        Assert.Equal(0, data.numMagicHat);
        store.paid = true;
        game.Do("click ButtonBuyMagicHat");
        Assert.Equal("3", GameSession.TextOf("TextNumMagicHat"));
        // Ads are turned off directly so the shop's no-ads button shows CanvasDidRemoveAds;
        // ButtonQuestion then opens the hat tutorial on top of it.
        data.isAdmobEnable = false;
        game.Do("click ButtonNoAds", "click ButtonQuestion", "wait 0.6");
        Assert.NotNull(GameSession.Find("CanvasDidRemoveAds(Clone)"));
        Assert.NotNull(GameSession.Find("CanvasMagicHatTutorial(Clone)"));
        game.Do("click ButtonBack", "wait 0.6");
        // ButtonBack closes the shop canvas itself.
        Assert.Null(GameSession.Find("CanvasBuyMagicHat(Clone)"));
    }

    [Fact]
    public void PaidHatsGoToTheHexGameWhenThatIsTheOneRunning()
    {
        using var game = new GameSession();
        GameData.GetSharedGamedata().numMagicHat = 0;
        store.paid = true;
        // paid is already true, so the first buy click succeeds; the count of 3 must show in the
        // hex game that is running.
        game.Do("click ButtonPlayHex", "wait 0.6", "click ButtonClassic", "wait 1", "drag -2.4 -4.9 2.6 4.2", "wait 0.6", "click ButtonBuyMagicHat");
        Assert.Equal("3", GameSession.TextOf("TextNumMagicHat"));
    }

    [Fact]
    public void RateAndMoreOpenTheStorePage()
    {
        using var game = new GameSession();
        // Both buttons must log the same open-URL line, made of GameConfig.pathRate followed by
        // the package name; Assert.Contains searches the text that Do returns.
        string page = "open URL " + GameConfig.pathRate + "com.example.puzzle";
        Assert.Contains(page, game.Do("click ButtonRate"));
        Assert.Contains(page, game.Do("click ButtonMore"));
    }

    [Fact]
    public void WatchAdHidesItsButtonAndReceivedHatsShowTheirCanvas()
    {
        using var game = new GameSession();
        game.Do("click ButtonWatchAd");
        // Checked with no wait, so the button must be gone as soon as the click is handled.
        Assert.Null(GameSession.Find("ButtonWatchAd"));
        // Called directly instead of through a click; the canvas needs the following wait before
        // its text can be read.
        CanvasMainMenu.instance.ShowCanvasReceivedMagicHats();
        game.Do("wait 0.6");
        Assert.Equal("You received magic hats", GameSession.TextOf("TextMessage"));
        game.Do("click ButtonOk", "wait 0.5");
        Assert.Null(GameSession.Find("CanvasAddMagicHat(Clone)"));
    }

    [Fact]
    public void TutorialEndsInAClassicGameAndFlagsEachModesHelpForItsNextGame()
    {
        using var game = new GameSession();
        // Dragging the first block to y 0.852 completes the first step.
        game.Do("click ButtonShowTutorial", "wait 0.5", "drag 0 -3 0 0.852");
        Assert.Equal("Good job!", GameSession.TextOf("Message1"));
        // The second step needs two drops before its message shows.
        game.Do("wait 2", "drag -1.5 -3 0 0.204", "drag 1.5 -3 0 -0.768");
        Assert.Equal("Good job!", GameSession.TextOf("Message2"));
        game.Do("wait 2");
        Assert.Equal("GameScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // Comparing tuples checks the mode and the 10-wide board in one assertion.
        Assert.Equal((GameController.GameMode.Classic, 10), (GameController.gameMode, Board.matrixWidth));
        Assert.Null(GameSession.Find("CanvasTutorial(Clone)"));

        // Run twice: the first bomb game shows its help, and the second must not, so each mode's
        // help is flagged as seen after it is shown once.
        string[] bombGame = BackToMenu.Concat(new[] { "click ButtonPlay10", "wait 0.6", "click ButtonBomb", "wait 1" }).ToArray();
        game.Do(bombGame);
        Assert.Equal("tutorial_bomb", GameSession.Find<Image>("ImageTutorial").sprite.name);
        Assert.StartsWith("Clear a bomb's row", GameSession.TextOf("TextMessage"));
        game.Do("click ButtonOk", "wait 1");
        game.Do(bombGame);
        Assert.Null(GameSession.Find("CanvasTutorial(Clone)"));
        // The hex bomb mode has its own flag and its own sprite, so it still shows help after the
        // square bomb help was seen.
        game.Do(BackToMenu.Concat(new[] { "click ButtonPlayHex", "wait 0.6", "click ButtonBomb", "wait 1" }).ToArray());
        Assert.Equal("tutorial_bomb_hex", GameSession.Find<Image>("ImageTutorial").sprite.name);
        game.Do("click ButtonOk", "wait 1");
        // The double-cross mode opens its own tutorial canvas on its first game.
        game.Do(BackToMenu.Append("click ButtonPlayDoubleCross").Append("wait 1").ToArray());
        Assert.NotNull(GameSession.Find("CanvasTutorialDoubleCross(Clone)"));
    }

    [Fact]
    public void EscapeAsksBeforeQuittingAndYesSavesFirst()
    {
        using var game = new GameSession();
        // A distinctive hat count makes the saved value easy to find in the file.
        GameData.GetSharedGamedata().numMagicHat = 9;
        game.Do("key Escape");
        Assert.Equal("Quit the game?", GameSession.TextOf("TextMessage"));
        game.Do("click ButtonNo");
        Assert.Null(GameSession.Find("CanvasExitGame(Clone)"));
        game.Do("key Escape", "click ButtonYes", "wait 0.1");
        Assert.True(Engine.HasQuit);
        // The saved PlayerPrefs.json in the data folder must already hold the count when the quit
        // has happened.
        Assert.Contains("\"numMagicHat\":9", File.ReadAllText(Path.Combine(game.DataFolder, "PlayerPrefs.json")));
    }

    [Fact]
    public void SkinChoiceTintsItsButtonsDarkensTheChosenOneAndStoresIt()
    {
        using var game = new GameSession();
        game.Do("click ButtonMoreSettings", "wait 0.5", "click ButtonSelectSkin", "wait 0.1");
        // Each skin's shape image is tinted with the matching entry of tileColors.
        Assert.Equal(ThemeModeController.tileColors[1], GameSession.Find<Image>("Shape1").color);
        game.Do("click ButtonSkin2");
        // The chosen skin's button becomes 100 grey while the others are 160 grey.
        Assert.Equal(Utilities.getColorFromRGB(100, 100, 100), GameSession.Find<Image>("ButtonSkin2").color);
        Assert.Equal(Utilities.getColorFromRGB(160, 160, 160), GameSession.Find<Image>("ButtonSkin0").color);
        Assert.Equal(2, PlayerPrefs.GetInt("key_skin_index"));
        game.Do("click ButtonBack");
        Assert.Null(GameSession.Find("CanvasSelectSkin(Clone)"));
        Assert.NotNull(GameSession.Find("PanelButtons"));
        // After going back, the skin canvas must open again from the same settings panel.
        game.Do("click ButtonSelectSkin", "wait 0.1");
        Assert.NotNull(GameSession.Find("CanvasSelectSkin(Clone)"));
    }

    [Fact]
    public void SoundSwitchSilencesEffectsAndClicksAndMusicSwitchStopsTheMusicUntilTurnedBack()
    {
        using var game = new GameSession();
        AudioSource effects = AudioManager.AudioSource(), music = AudioManager.AudioSourceBackground();
        // The main menu canvas's own AudioSource plays button clicks; its played list counts them.
        AudioSource clicks = GameSession.Find<AudioSource>("CanvasMainMenu");
        AudioClip drop = AudioManager.Instance().drop;
        game.Do("click ButtonSettings", "wait 0.5", "click ButtonSound", "click ButtonMusic");
        // Counted after the switches are pressed, so only the later Rate click is measured.
        int clicked = clicks.played.Count;
        AudioManager.PlaySound(drop);
        game.Do("click ButtonRate");
        // With sound off, neither a direct PlaySound call nor a button click reaches its source.
        Assert.DoesNotContain(drop, effects.played);
        Assert.Equal(clicked, clicks.played.Count);
        Assert.False(music.isPlaying);

        game.Do("click ButtonSound", "click ButtonMusic");
        AudioManager.PlaySound(drop);
        game.Do("click ButtonRate");
        Assert.Contains(drop, effects.played);
        // With sound back on, exactly one more click sound is recorded, and the music is playing
        // again.
        Assert.Equal(clicked + 1, clicks.played.Count);
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void EscapeNeverOpensASecondExitDialogAndWorksInEveryScene()
    {
        using var game = new GameSession();
        game.Do("key Escape", "key Escape", "wait 0.1", "key Escape");
        // Three Escape presses must still leave exactly one exit canvas among the active objects.
        Assert.Single(Engine.ActiveObjects(), o => o.name == "CanvasExitGame(Clone)");
        // Escape must also open the dialog from the tutorial scene.
        game.Do("click ButtonNo", "click ButtonShowTutorial", "wait 0.5", "key Escape");
        Assert.NotNull(GameSession.Find("CanvasExitGame(Clone)"));
    }

    [Fact]
    public void TutorialTakesADropOnlyOnFreeCellsOfItsMarkedLine()
    {
        using var game = new GameSession();
        // Dropping at y -0.5, off the marked line, sends Block1 back to (0, -3, 0) and leaves the
        // step unfinished.
        game.Do("click ButtonShowTutorial", "wait 0.5", "drag 0 -3 0 -0.5");
        Assert.Equal(new Vector3(0, -3, 0), GameSession.Find("Block1").transform.position);
        Assert.NotEqual("Good job!", GameSession.TextOf("Message1"));

        game.Do("drag 0 -3 0 0.852", "wait 2", "drag -1.5 -3 0 0.204");
        // An accepted drop snaps the tile onto cell (0, 2) of the second tutorial board.
        Assert.Equal(GameSession.Find<TutorialBoard>("Board2").GetPosition(0, 2), GameSession.Find("Tile2a").transform.position);
        Assert.Equal("Fill the middle column", GameSession.TextOf("Message2"));
        // Neither of these drops of the third block is taken, so it ends back at (1.5, -3).
        game.Do("drag 1.5 -3 0 0.528", "drag 1.5 -3 -0.648 -0.768");
        Assert.Equal(new Vector3(1.5f, -3, 0), GameSession.Find("Block3").transform.position);
    }
}
