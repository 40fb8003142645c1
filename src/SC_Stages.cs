/*
 * Editor-made asset listing the normal stages and the challenge stages.
 */
using UnityEngine;
[CreateAssetMenu(menuName = "Custom/Stages")]
public class SC_Stages : ScriptableObject
{
    public StageCtrl[] stages;
    public StageCtrl[] challStages;
}
