/*
 * Public references to the ranking panel, its ten row texts and three count texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingSet : MonoBehaviour
{
    public GameObject rankingParent;
    public bool rankingFlag;
    public Text[] rows = new Text[10];
    public Text playCount;
    public Text clearCount;
    public Text playTime;
}
