// The host's part of Unity for the boot scene: there is no scene file, so the scene is built from blanks.
using UnityEngine;
using UnityEngine.UI;

public static class BootScene
{
    /// <summary>A GameObject with LoadManager, its Texts, Animator and fonts as blanks.</summary>
    public static LoadManager Build()
    {
        EngineLoop.Loading = true;
        GameObject go = new GameObject("LoadManager");
        LoadManager lm = go.AddComponent<LoadManager>();
        lm.anim = go.AddComponent<Animator>();
        lm.nextLoadLevel = MainScene.Name;
        lm.engFont = new Font();
        lm.korFont = new Font();
        lm.japFont = new Font();
        lm.texStory1 = new GameObject("Text_Story1").AddComponent<Text>();
        lm.texStory2 = new GameObject("Text_Story2").AddComponent<Text>();
        lm.texStory1.transform.SetParent(go.transform);
        lm.texStory2.transform.SetParent(go.transform);
        Application.loadedLevel = 0;
        Application.loadedLevelName = "Boot";
        EngineLoop.Loading = false;
        return lm;
    }

    /// <summary>Runs frames until a level is asked for; returns its name.</summary>
    public static string RunUntilLevelRequested(float frame, float limit)
    {
        for (float t = 0f; t < limit && Application.RequestedLevel == null; t += frame) EngineLoop.RunFrame(frame);
        return Application.RequestedLevel;
    }
}
