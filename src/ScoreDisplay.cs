/*
 * Writes a given integer score as text into this object's Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreDisplay : MonoBehaviour
{
    public void ChangeScore(int score)
    {
        GetComponent<Text>().text = score.ToString();
    }
}
