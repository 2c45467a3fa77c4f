/*
 * Per-enemy data: CreateEnemy uses the sprite, and maxPoint for both point fields.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "StageNatureData", menuName = "CreateStageNatureData")]
public class StageNatureData : ScriptableObject
{
    public Sprite enemySprite;
    public int maxPoint;
    public int Score;
}
