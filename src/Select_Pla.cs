using UnityEngine;
using UnityEngine.UI;

public class Select_Pla : MonoBehaviour
{
    // each set holds its four choices as children
    public GameObject[] sets = new GameObject[3];
    private int set;
    private Color lightColor = new Color(1f, 1f, 1f);
    private Color darkColor = new Color(0.5f, 0.5f, 0.5f);
    private Vector2 littleSize = new Vector2(1f, 1f);
    private Vector2 bigSize = new Vector2(1.1f, 1.1f);

    public void SetSet(int index)
    {
        set = index;
        for (int i = 0; i < sets.Length; i++)
        {
            sets[i].SetActive(i == index);
        }
    }

    public void SetColor(int index)
    {
        Transform choices = sets[set].transform;
        for (int i = 0; i < choices.childCount; i++)
        {
            choices.GetChild(i).GetComponent<Image>().color = i == index ? lightColor : darkColor;
            choices.GetChild(i).localScale = i == index ? bigSize : littleSize;
        }
    }
}
