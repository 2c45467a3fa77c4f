/*
 * Colours the difficulty menu through MenuColor.Set for a chosen index and writes a count into the
 * number text.
 */
using UnityEngine;
using UnityEngine.UI;

public class Select_Dif : MonoBehaviour
{
    public GameObject[] difficulties = new GameObject[4];
    public GameObject spellCard;
    public Text number;

    // 0..3: a difficulty chosen; 4..7: the spell-card row chosen, showing difficulty index % 4
    public void SetColor(int index)
    {
        for (int i = 0; i < difficulties.Length; i++)
        {
            // Index 6 passes true, false for difficulty 2 and false, false for the others, then
            // true, true for the spell card.
            MenuColor.Set(difficulties[i], i == index % 4, i == index);
        }
        MenuColor.Set(spellCard, index >= 4, index >= 4);
    }

    public void SetNumber(int count)
    {
        number.text = count.ToString();
    }
}
