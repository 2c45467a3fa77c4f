/*
 * A ScriptableObject asset holding the settings for one kind of bullet, which line up with
 * Bullet's setters, plus a serialized sprite list that is returned as the live list rather than a
 * copy.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "BulletNatureData", menuName = "CreateBulletNatureData")]
public class BulletNatureData : ScriptableObject
{
    public float size;
    public int blender;
    public float alpha;
    public bool angleFixed;
    public int animation;
    public int animationFrame;
    public int orderInLayer;
    public float spinSpeed;
    [SerializeField]
    private List<Sprite> spriteLists = new List<Sprite>();
    public List<Sprite> GetSpriteLists()
    {
        return spriteLists;
    }
}
