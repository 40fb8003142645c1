using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty engine, with a save folder of its own.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "dogf-test-" + Guid.NewGuid().ToString("N"));

    protected EngineTest() { Launch(); }

    /// <summary>A fresh start of the app for a new player: an empty engine, this test's save folder, none of
    /// the statics an earlier start left (the store IAPManager set up), nothing reported to Play Games.</summary>
    protected void Launch()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = dataDir;
        Application.systemLanguage = SystemLanguage.English;
        UnityEngine.Random.InitState(7);
        typeof(IAPManager).GetField("storeController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        GooglePlayGames.PlayGamesPlatform.Instance.Forget();
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
    }

    protected static DataInfo.GameData Data { get { return DataManager.Instance.gameData; } }
    protected static DataInfo.CharacterData Char { get { return Data.chars[Data.selChar]; } }

    /// <summary>What the save file holds.</summary>
    protected static DataInfo.GameData Saved()
    {
#pragma warning disable SYSLIB0011
        using (FileStream f = File.OpenRead(DataManager.Instance.dataPath))
            return (DataInfo.GameData)new BinaryFormatter().Deserialize(f);
#pragma warning restore SYSLIB0011
    }
}

/// <summary>Each test starts on the host's main scene, run from the title to the main menu.</summary>
public abstract class SceneTest : EngineTest
{
    protected SceneTest() { StartGame(); }

    protected static void StartGame()
    {
        MainScene.Build();
        MainScene.RunToMainMenu();
    }
}
