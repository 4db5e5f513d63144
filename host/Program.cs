// The start (host/), doing the engine's part: the program that builds the scene and feeds it standard input. Not the engine.
using System;
using System.Collections.Concurrent;
using System.Threading;

/// <summary>
/// The start: builds the scene, then steps the player loop and, between frames, carries out the
/// lines typed on standard input (screen, click NAME, tap X Y, drag X1 Y1 X2 Y2, key KEY, type TEXT, wait S,
/// away S, quit).
/// </summary>
public static class Program
{
    public static void Main()
    {
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        var host = new Host(Console.Out);
        Scene.Build();
        while (!UnityEngine.Player.QuitRequested)
        {
            host.Step();
            if (lines.IsCompleted) break;
            if (lines.TryTake(out var line) && !host.Run(line)) break;
        }
        // Leaving the game, as a phone does when the player switches away: focus lost, then paused.
        UnityEngine.Player.SendApplicationFocus(false);
        UnityEngine.Player.SendApplicationPause(true);
        host.Step();
    }
}
