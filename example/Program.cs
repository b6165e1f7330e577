// The host: starts the game from its first scene and reads commands, one a line, from the script
// file named on the command line or from standard input (see CommandRunner for the commands).
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        var runner = new CommandRunner(Console.Out);
        runner.Boot(null);
        TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        string line;
        while (!runner.HasQuit && (line = input.ReadLine()) != null)
            runner.Run(line);
        if (!runner.HasQuit)
            runner.Run("quit");
        return 0;
    }
}
