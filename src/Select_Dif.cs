using UnityEngine;
using UnityEngine.UI;

public class Select_Dif : MonoBehaviour
{
    public GameObject[] difficulties = new GameObject[4];
    public GameObject spellCard;
    public Text number;
    private Color lightColor = new Color(1f, 1f, 1f);
    private Color darkColor = new Color(0.5f, 0.5f, 0.5f);
    private Vector2 littleSize = new Vector2(1f, 1f);
    private Vector2 bigSize = new Vector2(1.1f, 1.1f);

    // 0..3: a difficulty chosen; 4..7: the spell-card row chosen, showing difficulty index % 4
    public void SetColor(int index)
    {
        for (int i = 0; i < difficulties.Length; i++)
        {
            difficulties[i].GetComponent<Image>().color = i == index % 4 ? lightColor : darkColor;
            difficulties[i].transform.localScale = i == index ? bigSize : littleSize;
        }
        spellCard.GetComponent<Image>().color = index >= 4 ? lightColor : darkColor;
        spellCard.transform.localScale = index >= 4 ? bigSize : littleSize;
    }

    public void SetNumber(int count)
    {
        number.text = count.ToString();
    }
}
