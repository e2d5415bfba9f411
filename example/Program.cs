// The host: does the engine's part for the game's scripts. It builds the scenes (Scenes.cs), loads scene 0
// and plays the game from commands typed one a line (Host.Command).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Application.persistentDataPath = Path.GetFullPath("save");
        Directory.CreateDirectory(Application.persistentDataPath);
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            Host.Command(line.Trim());
        }
    }
}
