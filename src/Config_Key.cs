/*
 * Uses the same pattern as Config for the key binding submenu: SetColor makes the menu visible and
 * highlights one of its items, and the Change methods show each bound key's text.
 */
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

    public void SetColor(int index)
    {
        menu.SetActive(true);
        MenuColor.Set(items, index);
    }

    public void ChangeShot(string text) { shot.text = text; }
    public void ChangeBomb(string text) { bomb.text = text; }
    public void ChangeSlow(string text) { slow.text = text; }
    public void ChangePause(string text) { pause.text = text; }
}
