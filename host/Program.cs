// The start program: reads keys from standard input, plays them and prints the screen after each line.
using System;
using System.Collections.Generic;

public static class Program
{
    public static int Main(string[] args)
    {
        var host = new GameHost();
        host.Start(Array.IndexOf(args, "--debug") >= 0);
        Print(host.Screen());

        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            int count = 1;
            if (words.Length > 1 && !int.TryParse(words[1], out count))
            {
                Console.Error.WriteLine("not a number: " + words[1]);
                continue;
            }
            if (words[0] == "wait")
            {
                host.Wait(count);
            }
            // The buff info shows only while its key is held: its screen is printed then too.
            else if (!host.Press(words[0], count, words[0] == "buffinfo" ? () => Print(host.Screen()) : null))
            {
                Console.Error.WriteLine("unknown key: " + words[0]);
                continue;
            }
            Print(host.Screen());
        }
        return 0;
    }

    static int heard;

    static void Print(List<string> screen)
    {
        Console.WriteLine();
        // What the audio stand-in played since the last screen.
        for (; heard < UnityEngine.AudioSource.Log.Count; heard++)
        {
            Console.WriteLine("\u266a " + UnityEngine.AudioSource.Log[heard]);
        }
        foreach (string text in screen)
        {
            Console.WriteLine(text);
        }
        PrintMap();
    }

    // The map screen draws only tiles: name the explored cells it shows ("T" where a teleporter is).
    static void PrintMap()
    {
        MapMenu map = UIController.Instance != null ? UIController.Instance.IngameMenu.Map : null;
        if (map == null || !map.gameObject.activeInHierarchy || map.transform.localScale.x < 0.01f)
        {
            return;
        }
        var cells = new List<string>();
        foreach (MinimapEntry entry in PlayerController.Instance.Minimap.Entries)
        {
            for (int i = 0; i < entry.Explored.Length; i++)
            {
                int x = i % (int)entry.MapData.Size.x, y = i / (int)entry.MapData.Size.x;
                bool teleporter = entry.MapData.HasTeleporter && entry.MapData.TeleporterPos == new UnityEngine.Vector2(x, y);
                if (entry.Explored[i])
                {
                    cells.Add(entry.MapData.SceneName + " " + x + "," + y + (teleporter ? " T" : ""));
                }
            }
        }
        Console.WriteLine("\u25a6 map: " + string.Join(" | ", cells));
    }
}
