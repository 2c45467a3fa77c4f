/*
 * Shows the pause menu and highlights one item. On game over the first item reads Continue with
 * the continues left; for example, a continueCounter of 1 gives Continue (2), and the count never
 * drops below 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pause : MonoBehaviour
{
    public GameObject menu;
    public GameObject[] items = new GameObject[3];
    public Text first;

    public void SetColor(int index, bool gameover, bool practice, int continueCounter)
    {
        menu.SetActive(true);
        first.text = gameover ? "Continue (" + Mathf.Max(3 - continueCounter, 0) + ")" : "Resume";
        MenuColor.Set(items, index);
    }
}
