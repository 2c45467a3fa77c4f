using UnityEngine;
using UnityEngine.UI;

public class Config_Key : MonoBehaviour
{
    public GameObject menu;
    public GameObject[] items = new GameObject[5];
    public Text shot;
    public Text bomb;
    public Text slow;
    public Text pause;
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

    public void ChangeShot(string text) { shot.text = text; }
    public void ChangeBomb(string text) { bomb.text = text; }
    public void ChangeSlow(string text) { slow.text = text; }
    public void ChangePause(string text) { pause.text = text; }
}
