/*
 * A ScriptableObject asset, created from the Create menu, that holds a serialized list of
 * BulletNatureData entries and returns that live list itself.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "BulletDataBase", menuName = "CreateBulletDataBase")]
public class BulletDataBase : ScriptableObject
{
    [SerializeField]
    private List<BulletNatureData> bulletDataLists = new List<BulletNatureData>();
    public List<BulletNatureData> GetBulletDataLists()
    {
        return bulletDataLists;
    }
}
