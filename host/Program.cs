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
            else if (!host.Press(words[0], count))
            {
                Console.Error.WriteLine("unknown key: " + words[0]);
                continue;
            }
            Print(host.Screen());
        }
        return 0;
    }

    static void Print(List<string> screen)
    {
        Console.WriteLine();
        foreach (string text in screen)
        {
            Console.WriteLine(text);
        }
    }
}
