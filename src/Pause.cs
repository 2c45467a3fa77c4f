using UnityEngine;
using UnityEngine.UI;

public class Pause : MonoBehaviour
{
    public GameObject menu;
    public GameObject[] items = new GameObject[3];
    public Text first;
    private Color lightColor = new Color(1f, 1f, 1f);
    private Color darkColor = new Color(0.5f, 0.5f, 0.5f);
    private Vector2 littleSize = new Vector2(1f, 1f);
    private Vector2 bigSize = new Vector2(1.1f, 1.1f);

    public void SetColor(int index, bool gameover, bool practice, int continueCounter)
    {
        menu.SetActive(true);
        first.text = gameover ? "Continue (" + Mathf.Max(3 - continueCounter, 0) + ")" : "Resume";
        for (int i = 0; i < items.Length; i++)
        {
            items[i].GetComponent<Image>().color = i == index ? lightColor : darkColor;
            items[i].transform.localScale = i == index ? bigSize : littleSize;
        }
    }
}
