// Stand-in for the Unity player: the host program. Scenes are not part of the stand-in, so it starts
// the game as its boot scene does, with one GameObject holding Elvezo.BootManager, and runs the
// engine stand-in's frame loop until Application.Quit ends it or the given number of frames has run.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
        new GameObject("BootManager").AddComponent<Elvezo.BootManager>();
        for (int i = 0; i < frames && EngineLoop.Step(); i++)
        {
        }
        Console.WriteLine("scene: " + Application.loadedLevelName);
        return 0;
    }
}
