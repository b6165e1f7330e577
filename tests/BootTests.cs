/*
 * Two start-up checks. The first boots the game in-process through GameSession and checks the main
 * menu scene and its persistent managers. It then changes saved counters, quits, and boots again
 * on the same data folder to read them back. The second runs the host program as a child process,
 * feeds it commands on standard input, and checks its printout and the save file it leaves behind.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootsToTheMainMenuAndReadsBackWhatQuitSaved()
    {
        string folder;
        using (var game = new GameSession())
        {
            folder = game.DataFolder;
            Assert.Equal("MainMenuScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.NotNull(GameSession.Find("AudioManager"));
            Assert.NotNull(GameSession.Find("GlobalServices"));
            Assert.NotNull(GameSession.Find("ThemeModeController"));
            Assert.Contains("CanvasMainMenu/ButtonPlay10", game.Do("show ButtonPlay"));
            GameData.GetSharedGamedata().numMagicHat = 7;
            GameData.GetSharedGamedata().bestScoredBomb = 420;
            // Quit must write the shared game data out before the session ends. The file check
            // below and the second session on the same folder both rely on it.
            game.Do("quit");
        }
        Assert.Contains("\"numMagicHat\":7", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));
        using (new GameSession(folder))
        {
            Assert.Equal(7, GameData.GetSharedGamedata().numMagicHat);
            Assert.Equal(420, GameData.GetSharedGamedata().bestScoredBomb);
        }
    }

    [Fact]
    public void TheHostProgramListsTheMenuAndSavesAtQuit()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-host-" + System.Guid.NewGuid().ToString("N"));
        var start = new ProcessStartInfo("dotnet", "example.dll")
        {
            WorkingDirectory = System.AppContext.BaseDirectory,
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
        };
        // A fresh temp folder is passed through this variable, so each run saves into its own
        // place. The file check at the end looks for the save there.
        start.Environment["PERSISTENT_DATA_PATH"] = folder;
        using var host = Process.Start(start);
        // Closing input after "show" and "quit" lets the host reach end of input and exit by
        // itself, so WaitForExit returns.
        host.StandardInput.Write("show\nquit\n");
        host.StandardInput.Close();
        // Standard error is drained in the background so that a full error pipe cannot stall the
        // child while standard output is read to its end.
        host.StandardError.ReadToEndAsync();
        string shown = host.StandardOutput.ReadToEnd();
        host.WaitForExit();
        Assert.Equal(0, host.ExitCode);
        Assert.Contains("CanvasMainMenu/ButtonDailyMode", shown);
        Assert.True(File.Exists(Path.Combine(folder, "PlayerPrefs.json")));
    }
}
