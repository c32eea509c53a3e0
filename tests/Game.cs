using System.IO;
using System.Linq;
using Host;
using UnityEngine;

// Starts the game as the start command does (host/'s own levels and commands) on a data folder of
// the test's own, and reads what it shows.
static class Game
{
    public static string NewFolder()
    {
        return Path.Combine(Path.GetTempPath(), "aq-test-" + Path.GetRandomFileName());
    }

    // A saved game given as key/value pairs is written before the launch, as an earlier run would.
    public static Commands Launch(string data, params (string key, int value)[] save)
    {
        Engine.Reset();
        UnityEngine.Random.seed = 7;
        Engine.DataPath = data;
        foreach (var (key, value) in save)
        {
            PlayerPrefs.SetInt(key, value);
        }
        Levels.Launch(data);
        return new Commands();
    }

    public static Commands Play(this Commands commands, params string[] lines)
    {
        foreach (string line in lines)
        {
            commands.Run(line);
        }
        return commands;
    }

    public static MenuState Page
    {
        get { return GameMenu.instance.menu_state; }
    }

    // The lines printed since the mark.
    public static string[] PrintedSince(int mark)
    {
        return Engine.Printed.Skip(mark).ToArray();
    }
}
