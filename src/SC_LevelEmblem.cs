/*
 * Editor-made asset holding eighteen sprite arrays, one field per level number.
 */
using UnityEngine;
/// <summary>
/// Adds a Custom/Icons entry to the editor's asset create menu.
/// </summary>
[CreateAssetMenu(menuName = "Custom/Icons")]
public class SC_LevelEmblem : ScriptableObject
{
    public Sprite[] img_Lv1;
    public Sprite[] img_Lv2;
    public Sprite[] img_Lv3;
    public Sprite[] img_Lv4;
    public Sprite[] img_Lv5;
    public Sprite[] img_Lv6;
    public Sprite[] img_Lv7;
    public Sprite[] img_Lv8;
    public Sprite[] img_Lv9;
    public Sprite[] img_Lv10;
    public Sprite[] img_Lv11;
    public Sprite[] img_Lv12;
    public Sprite[] img_Lv13;
    public Sprite[] img_Lv14;
    public Sprite[] img_Lv15;
    public Sprite[] img_Lv16;
    public Sprite[] img_Lv17;
    public Sprite[] img_Lv18;
}
