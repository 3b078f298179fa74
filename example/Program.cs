using System;
using UnityEngine;

/// <summary>
/// Starts the game at a build index (default 0) and runs it on typed commands, one a line.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        Host.Start(args.Length > 0 ? int.Parse(args[0]) : 0, Console.WriteLine);
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            quit = !Host.Command(line) || quit;
        }
        return 0;
    }
}
