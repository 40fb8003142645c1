/*
 * Editor-made asset grouping plane prefabs, plane definitions by category and attack-type sprites.
 */
using UnityEngine;
[CreateAssetMenu(menuName = "Custom/Planes")]
public class SC_Planes : ScriptableObject
{
    public GameObject[] pcPlanes;
    public PlaneBase[] goodsPlanes;
    public PlaneBase[] payPlanes;
    public PlaneBase[] challPlanes;
    public PlaneBase[] bossPlanes;
    public Sprite[] attTypeImgs;
}
