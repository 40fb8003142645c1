/*
 * Shows the loading screen's story text in the system language, then starts the next scene. Start
 * first parses the matching XML string table and sets the fonts and texts. It then plays the start
 * animation and, after three seconds, begins loading nextLoadLevel asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Xml;

public class LoadManager : MonoBehaviour
{
    public Animator anim;
    public string nextLoadLevel = string.Empty;

    [Header("Localize -----------")]
    public TextAsset langSource;
    public Font engFont;
    public Font korFont;
    public Font japFont;

    public Text texStory1;
    public Text texStory2;

    private XmlDocument xmlDoc;
    private Font setFont;

    private void Start()
    {
        LanguageSet();
        StartCoroutine(LoadScene());
    }


    IEnumerator LoadScene()
    {
        anim.SetTrigger("Tri_Start");

        yield return new WaitForSeconds(3);

        AsyncOperation async = Application.LoadLevelAsync(nextLoadLevel);
    }

    private void LanguageSet() //다국어 적용
    {
        // Korean and Japanese get their own table and font; every other system language falls back
        // to English.
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            langSource = Resources.Load("Local/Lang_Kor") as TextAsset;
            setFont = korFont;
        }
        else if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            langSource = Resources.Load("Local/Lang_Jap") as TextAsset;
            setFont = japFont;
        }
        else
        {
            langSource = Resources.Load("Local/Lang_Eng") as TextAsset;
            setFont = engFont;
        }

        xmlDoc = new XmlDocument();
        // With no resolver, external entities and DTDs referenced by the XML are not fetched.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(langSource.text);

        StorySet();
    }

    private void StorySet()  //스토리
    {
        // Only the first story node is read, and its coment1 and coment2 attributes fill the two
        // text fields.
        XmlNodeList nodes = xmlDoc.SelectNodes("Root/story");
        texStory1.font = texStory2.font = setFont;
        texStory1.text = nodes[0].Attributes["coment1"].InnerText;
        texStory2.text = nodes[0].Attributes["coment2"].InnerText;
    }
}
