using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Starts the game and prints the screen; each line of standard input is one user action:
/// "tap NAME", "drag NAME DX DY", "key KEYCODE" or "wait SECONDS", and the screen follows it.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host host = Host.Start();
        host.Run(1);
        Console.Write(host.Print());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            Console.WriteLine("> " + line.Trim());
            try
            {
                float moment = 1;
                if (words[0] == "tap" && words.Length > 1)
                    host.Tap(string.Join(" ", words, 1, words.Length - 1));
                else if (words[0] == "drag" && words.Length > 3)
                    host.Drag(string.Join(" ", words, 1, words.Length - 3), Number(words[words.Length - 2]), Number(words[words.Length - 1]));
                else if (words[0] == "key" && words.Length == 2)
                    host.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                else if (words[0] == "wait" && words.Length == 2)
                    moment = Number(words[1]);
                else
                    throw new ArgumentException("commands: tap NAME, drag NAME DX DY, key KEYCODE, wait SECONDS");
                host.Run(moment);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            Console.Write(host.Print());
        }
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }
}
