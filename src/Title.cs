/*
 * Highlights one of five title menu entries. SetColor dims all five images and resets their scale,
 * then brightens and enlarges the chosen one.
 */
using UnityEngine;
using UnityEngine.UI;

public class Title : MonoBehaviour
{
    public GameObject gameStart;
    public GameObject practice;
    public GameObject playerData;
    public GameObject config;
    public GameObject quit;
    private Color lightColor = new Color(1f, 1f, 1f);
    private Color darkColor = new Color(0.5f, 0.5f, 0.5f);
    private Vector2 littleSize = new Vector2(1f, 1f);
    /// <summary>
    /// The selected entry grows by 10 percent on both axes, while unselected ones are tinted half
    /// grey.
    /// </summary>
    private Vector2 bigSize = new Vector2(1.1f, 1.1f);

    public void SetColor(int index)
    {
        gameStart.GetComponent<Image>().color = darkColor;
        practice.GetComponent<Image>().color = darkColor;
        playerData.GetComponent<Image>().color = darkColor;
        config.GetComponent<Image>().color = darkColor;
        quit.GetComponent<Image>().color = darkColor;

        gameStart.transform.localScale = littleSize;
        practice.transform.localScale = littleSize;
        playerData.transform.localScale = littleSize;
        config.transform.localScale = littleSize;
        quit.transform.localScale = littleSize;

        // Values 1 to 4 pick practice, playerData, config and quit; 0 and any other value fall to
        // the default and highlight gameStart.
        switch (index)
        {
            case 1: practice.GetComponent<Image>().color = lightColor; practice.transform.localScale = bigSize; break;
            case 2: playerData.GetComponent<Image>().color = lightColor; playerData.transform.localScale = bigSize; break;
            case 3: config.GetComponent<Image>().color = lightColor; config.transform.localScale = bigSize; break;
            case 4: quit.GetComponent<Image>().color = lightColor; quit.transform.localScale = bigSize; break;
            default: gameStart.GetComponent<Image>().color = lightColor; gameStart.transform.localScale = bigSize; break;
        }
    }
}
