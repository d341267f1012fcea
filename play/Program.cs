using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// Plays the game in the console, one command a line: "table" (the default) plays the table, "ioc" the
// table paid with I/O Coin, "example" the wallet's Example scene
public static class Program
{
    public static void Main(string[] args)
    {
        var mode = args.Length > 0 ? args[0] : "table";
        var quit = false;
        Application.quitting += () => quit = true;
        Host.realTime = true;
        Host.Start(mode == "example" ? "Example" : "Splash", mode == "ioc");
        Host.Run(Host.settleTime);
        Console.Write(Host.Screen());
        // The splash opens the table by itself
        if (SceneManager.activeSceneName == "Splash")
        {
            while (SceneManager.activeSceneName == "Splash")
                Host.Run(Host.frameTime);
            Host.Run(Host.settleTime);
            Console.Write(Host.Screen());
        }
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.Write(Host.Do(line));
            Console.Write(Host.Screen());
        }
    }
}
