// Starts the game: the cross-promotion stand-in server on 127.0.0.1, the scenes, and one line of the
// player's input at a time from standard input.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        var server = new CrossPromotionServer();
        server.Start();
        Scenes.CrossPromotionUrl = server.Url;
        var host = new Host { RealTime = true };
        host.Launch();
        Console.Write(host.Screen());
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            host.Do(line);
            Console.Write(host.Screen());
        }
        host.Quit();
        server.Stop();
        return 0;
    }
}
