/*
 * Asset holding the per-enemy data list that CreateEnemy indexes by id; the getter returns the
 * list itself.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "StageDataBase", menuName = "CreateStageDataBase")]
public class StageDataBase : ScriptableObject
{
    [SerializeField]
    private List<StageNatureData> stageDataLists = new List<StageNatureData>();
    public List<StageNatureData> GetStageDataLists()
    {
        return stageDataLists;
    }
}
