using System;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, against the server stand-in on a free loopback port, with a
/// fresh save folder, and drives it with the host's own commands.
/// </summary>
public sealed class GameFixture : IDisposable
{
    public readonly Server Server;
    public readonly Host Host;
    public readonly StringWriter Output = new StringWriter();

    public GameFixture(bool buildScene = true, int udpPort = 0)
    {
        Player.Reset();
        // A fresh process: no message handlers left by the game objects of earlier tests.
        ((System.Collections.IDictionary)typeof(CMsgDispatcher).GetField("_handlers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
        // Nor static references to them (the controllers' periodic saves go through these).
        foreach (var field in typeof(GameController).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)))
        {
            if (typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) && !field.IsInitOnly) field.SetValue(null, null);
        }
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
        Server = Server.Start(0, udpPort, log: TextWriter.Null);
        Environment.SetEnvironmentVariable("UNITY_URL_MAP", "https://api.fruitgame.example=http://127.0.0.1:" + Server.Port);
        Host = new Host(Output) { RealTime = false };
        if (buildScene) Scene.Build();
    }

    /// <summary>Steps frames until the condition holds (answers from the server take real time).</summary>
    public void Until(Func<bool> condition, float seconds = 20)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (!condition())
        {
            Assert.True(DateTime.UtcNow < end, "timed out; screen:\n" + Host.Screen());
            Host.Step();
            System.Threading.Thread.Sleep(1);
        }
    }

    public void Do(params string[] lines)
    {
        foreach (var line in lines) Host.Run(line);
    }

    public static T Find<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault();

    public static bool Shown(string name) => GameObject.Find(name) != null;

    /// <summary>New player: privacy consent, agreement ticked, login, until the Zuma home screen.</summary>
    public GameFixture ToHome()
    {
        Until(() => Shown("UIYsxyView(Clone)"));
        Do("click okBtn");
        Until(() => Shown("UILoadingView(Clone)"));
        var toggle = Find<Toggle>();
        toggle.isOn = true;
        Do("click wxLoginBtn");
        Until(() => Find<Zuma.UIZumaMainView>() != null && !Shown("UILoadingView(Clone)"));
        return this;
    }

    public void Dispose()
    {
        Player.Reset();
        Server.Dispose();
    }
}
