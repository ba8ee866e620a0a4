// Starts the game through the start program's host, as a player would, with saves in a fresh temporary home.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    protected readonly GameHost Game = new GameHost();
    protected readonly string Home = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    readonly string oldHome = Environment.GetEnvironmentVariable("HOME");

    protected Play()
    {
        Directory.CreateDirectory(Home);
        Environment.SetEnvironmentVariable("HOME", Home);
        UnityEngine.Random.InitState(1);
    }

    protected string Screen => string.Join("\n", Game.Screen());

    // Presses each key in turn ("wait N" lets N frames pass).
    protected void Keys(params string[] keys)
    {
        foreach (string key in keys)
        {
            string[] words = key.Split(' ');
            if (words[0] == "wait")
            {
                Game.Wait(int.Parse(words[1]));
            }
            else
            {
                Assert.True(Game.Press(words[0], words.Length > 1 ? int.Parse(words[1]) : 1), key);
            }
        }
    }

    public void Dispose()
    {
        Assert.Empty(EngineLoop.Errors);
        Environment.SetEnvironmentVariable("HOME", oldHome);
        Directory.Delete(Home, true);
    }
}
