using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty engine, with a save folder of its own.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "dogf-test-" + Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = dataDir;
        Application.systemLanguage = SystemLanguage.English;
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
    }
}

/// <summary>Each test starts on the host's main scene, run from the title to the main menu.</summary>
public abstract class SceneTest : EngineTest
{
    protected SceneTest()
    {
        MainScene.Build();
        MainScene.RunToMainMenu();
    }

    protected static DataInfo.GameData Data { get { return DataManager.Instance.gameData; } }
    protected static DataInfo.CharacterData Char { get { return Data.chars[Data.selChar]; } }
}
