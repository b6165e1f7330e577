// Plays the host's part for the engine stand-in: loads the first scene, runs frames of 1/60 s and
// turns typed commands into input. Commands: wait S, click NAME, drag X1 Y1 X2 Y2 (world units),
// key Escape, pause, resume, show [PREFIX], quit.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CommandRunner
{
    public const string FirstScene = "LoadingScene";
    readonly TextWriter output;

    public CommandRunner(TextWriter output)
    {
        this.output = output;
    }

    public bool HasQuit => Engine.HasQuit;

    /// <summary>Starts the game with its saved data in dataFolder (null: Application.persistentDataPath's default) and runs until the main menu is up.</summary>
    public void Boot(string dataFolder)
    {
        Engine.Output = output;
        Engine.Reset(dataFolder);
        Engine.LoadScene(FirstScene);
        for (int i = 0; i < 3; i++) Engine.Step();
    }

    public void Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        string rest = line.Trim().Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "wait":
                Frames((int)Math.Round(Number(words[1]) * 60));
                break;
            case "click":
                Click(rest);
                break;
            case "drag":
                Drag(new Vector3(Number(words[1]), Number(words[2])), new Vector3(Number(words[3]), Number(words[4])));
                break;
            case "key":
                Input.ReleaseKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
                Frames(1);
                break;
            case "pause":
            case "resume":
                Engine.SendToAll("OnApplicationPause", words[0] == "pause", true);
                Frames(1);
                break;
            case "show":
                Show(rest);
                break;
            case "quit":
                Engine.Quit();
                break;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    void Frames(int count)
    {
        for (int i = 0; i < count && !HasQuit; i++) Engine.Step();
    }

    void Click(string name)
    {
        Button button = Engine.ActiveObjects().Where(go => go.name == name).Select(go => go.GetComponent<Button>()).FirstOrDefault(b => b != null);
        if (button == null)
            output.WriteLine("no active button " + name);
        else if (!button.interactable || !button.enabled)
            output.WriteLine(name + " is not interactable");
        else
        {
            button.onClick.Invoke();
            Frames(1);
        }
    }

    /// <summary>Presses at from, moves over ten frames, releases at to: the mouse and one touch.</summary>
    void Drag(Vector3 from, Vector3 to)
    {
        Camera camera = Camera.main;
        const int steps = 10;
        for (int i = 0; i <= steps + 1; i++)
        {
            Vector3 world = Vector3.Lerp(from, to, (float)i / steps);
            Input.SetPointer(camera.WorldToScreenPoint(world), i <= steps);
            Frames(1);
        }
        Frames(1);
    }

    void Show(string prefix)
    {
        foreach (GameObject go in Engine.ActiveObjects().Where(o => o.name.StartsWith(prefix)))
        {
            Vector3 p = go.transform.position;
            string text = go.GetComponent<Text>()?.text;
            output.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} [{1}] ({2:F2}, {3:F2}, {4:F2}){5}",
                Engine.PathOf(go), go.tag, p.x, p.y, p.z, text == null ? "" : " \"" + text + "\""));
        }
    }
}
