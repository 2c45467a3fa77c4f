/*
 * Shows one choice set at a time and colours one child of it through MenuColor.Set; SetColor uses
 * the set last given to SetSet, or set 0 before any call.
 */
using UnityEngine;

public class Select_Pla : MonoBehaviour
{
    // each set holds its four choices as children
    public GameObject[] sets = new GameObject[3];
    private int set;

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
            MenuColor.Set(choices.GetChild(i).gameObject, i == index, i == index);
        }
    }
}
