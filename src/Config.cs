/*
 * Drives the config menu's look: SetColor shows the menu and highlights one entry of items through
 * MenuColor, and the Change methods write each setting's current text next to its entry.
 */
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

    public void SetColor(int index)
    {
        menu.SetActive(true);
        MenuColor.Set(items, index);
    }

    public void ChangeSize(string text) { size.text = text; }
    public void ChangeSpellCard(string text) { spellCard.text = text; }
    public void ChangeBgm(string text) { bgm.text = text; }
    public void ChangeSe(string text) { se.text = text; }
}
