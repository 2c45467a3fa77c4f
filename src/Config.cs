using UnityEngine;
using UnityEngine.UI;

public class Config : MonoBehaviour
{
    public GameObject keyConfig;
    public GameObject menu;
    public GameObject[] items = new GameObject[6];
    public Text size;
    public Text spellCard;
    public Text bgm;
    public Text se;
    private Color lightColor = new Color(1f, 1f, 1f);
    private Color darkColor = new Color(0.5f, 0.5f, 0.5f);
    private Vector2 littleSize = new Vector2(1f, 1f);
    private Vector2 bigSize = new Vector2(1.1f, 1.1f);

    public void SetColor(int index)
    {
        menu.SetActive(true);
        for (int i = 0; i < items.Length; i++)
        {
            items[i].GetComponent<Image>().color = i == index ? lightColor : darkColor;
            items[i].transform.localScale = i == index ? bigSize : littleSize;
        }
    }

    public void ChangeSize(string text) { size.text = text; }
    public void ChangeSpellCard(string text) { spellCard.text = text; }
    public void ChangeBgm(string text) { bgm.text = text; }
    public void ChangeSe(string text) { se.text = text; }
}
