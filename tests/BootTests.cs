/*
 * Checks the boot scene. For each system language it must show the two story lines from that
 * language's local XML file, with Vietnamese falling back to the English file, and it must ask for
 * the main scene only once about three seconds have passed.
 */
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;

public class BootTests : EngineTest
{
    static string Story(string file, string attr)
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(Path.Combine(System.AppContext.BaseDirectory, "Resources", "Local", file + ".xml"));
        return doc.SelectSingleNode("Root/story").Attributes[attr].InnerText;
    }

    [Theory]
    [InlineData(SystemLanguage.Korean, "Lang_Kor")]
    [InlineData(SystemLanguage.Japanese, "Lang_Jap")]
    [InlineData(SystemLanguage.Vietnamese, "Lang_Eng")]
    public void StoryInSystemLanguageThenMainSceneAfterThreeSeconds(SystemLanguage lang, string file)
    {
        Application.systemLanguage = lang;
        LoadManager boot = BootScene.Build();

        // At 2.9 s in 0.1 s steps the switch has not happened yet; the next 0.3 s crosses three
        // seconds.
        EngineLoop.Run(2.9f, 0.1f);
        Assert.Equal(Story(file, "coment1"), boot.texStory1.text);
        Assert.Equal(Story(file, "coment2"), boot.texStory2.text);
        Assert.Null(Application.RequestedLevel);

        EngineLoop.Run(0.3f, 0.1f);
        Assert.Equal(MainScene.Name, Application.RequestedLevel);
    }
}
