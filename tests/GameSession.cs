// Test helper: starts the game the way the example host does, in a fresh saved-data folder, and
// plays typed host commands through the host's CommandRunner.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameSession : IDisposable
{
    public readonly string DataFolder;
    readonly StringWriter output = new StringWriter();
    readonly CommandRunner runner;

    /// <summary>A new start of the program: the game's cached saved data is forgotten, as in a new process.</summary>
    public GameSession(string dataFolder = null, int seed = 1)
    {
        DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        typeof(GameData).GetField("sharedGameData", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        typeof(ProgressData).GetField("sharedProgressData", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        Purchaser.didRestore = false;
        UnityEngine.Random.InitState(seed);
        Engine.LogToConsole = false;
        runner = new CommandRunner(output);
        runner.Boot(DataFolder);
    }

    /// <summary>Runs host commands and returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string command in commands) runner.Run(command);
        return output.ToString();
    }

    public static GameObject Find(string name) => Engine.ActiveObjects().FirstOrDefault(go => go.name == name);
    public static T Find<T>(string name) where T : Component => Find(name)?.GetComponent<T>();
    public static string TextOf(string name) => Find<Text>(name)?.text;

    /// <summary>The host command that drops a square block with its top-left cell on the board's (column, row).</summary>
    public static string DragToCell(GameObject block, int column, int row)
    {
        Block b = block.GetComponent<Block>();
        Vector3 cell = Find<Board>("Board").matrix[column, row].transform.position;
        float lift = Mathf.Max(b.blockHeight * 0.75f, 1);
        Vector3 from = block.transform.position;
        Vector3 to = cell + new Vector3(b.blockWidth / 2 - Board.tileWidth / 2, Board.tileHeight / 2 - b.blockHeight / 2 - lift);
        return FormattableString.Invariant($"drag {from.x} {from.y} {to.x} {to.y}");
    }

    public void Dispose()
    {
        Assert.Empty(Engine.Errors);
    }
}
