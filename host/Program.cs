// The start: does the engine's part of starting the game (Unity loads a scene and runs its scripts).
// Usage: dotnet run --project host [-- [--lang English|Korean|Japanese|...] [--data DIR]]
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        // Reads flag and value pairs. A flag in last place without a value is ignored, and an
        // unknown language name becomes SystemLanguage.Unknown.
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--lang")
                Application.systemLanguage = Enum.TryParse(args[i + 1], true, out SystemLanguage lang) ? lang : SystemLanguage.Unknown;
            else if (args[i] == "--data")
                Application.persistentDataPath = args[i + 1];
        }

        LoadManager boot = BootScene.Build();
        // Runs the boot scene in 1/30 s frames for at most 10 s; the result is null if no level
        // was asked for by then.
        string level = BootScene.RunUntilLevelRequested(Frame, 10f);
        Console.WriteLine(boot.texStory1.text);
        Console.WriteLine(boot.texStory2.text);
        Console.WriteLine("Level asked for: " + level);

        // Checked before the main scene is built, so the output can tell a save that existed
        // beforehand from one made during this run.
        bool hadSave = System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "DogFData.dat"));
        EngineLoop.UnloadScene();
        MainScene.Build();
        MainScene.RunToMainMenu();

        DataInfo.GameData data = DataManager.Instance.gameData;
        DataInfo.CharacterData ch = data.chars[data.selChar];
        Console.WriteLine("Room: " + GameManager.Instance.roomState);
        Console.WriteLine("Coins: " + ch.getCoins + "  Gems: " + ch.getGems);
        Console.WriteLine("Selected plane: " + data.selPlaneId + " (" + GameManager.Instance.pc.name + ")");
        Console.WriteLine("Save file: " + DataManager.Instance.dataPath + (hadSave ? " (loaded)" : " (new)"));
        return 0;
    }

    const float Frame = 1f / 30f;
}
