/*
 * Fills the result screen's text fields, with one setter per field; times are shown as
 * minutes:seconds.hundredths.
 */
using UnityEngine;
using UnityEngine.UI;

public class Clear : MonoBehaviour
{
    public GameObject parent;
    public Text difficulty;
    public Text spellCard;
    public Text shot;
    public Text time;
    public Text realTime;
    public Text shotCount;
    public Text bombCount;
    public Text graze;
    public Text score;
    public Text bonusScore;
    public Text finalScore;
    private string[] difficultyNames = { "Easy", "Normal", "Hard", "Lunatic" };

    /// <summary>
    /// value indexes the four names, so it must be 0 to 3.
    /// </summary>
    public void SetDifficulty(int value) { difficulty.text = difficultyNames[value]; }
    public void SetSpellCard(int value) { spellCard.text = value.ToString(); }
    public void SetShot(int a, int b, int c) { shot.text = a + "-" + b + "-" + c; }
    public void SetTime(float seconds) { time.text = TimeString(seconds); }
    public void SetRealTime(float seconds) { realTime.text = TimeString(seconds); }
    public void SetShotCount(int value) { shotCount.text = value.ToString(); }
    public void SetBombCount(int value) { bombCount.text = value.ToString(); }
    public void SetGraze(int value) { graze.text = value.ToString(); }
    public void SetScore(int value) { score.text = value.ToString(); }
    public void SetBonusScore(int value) { bonusScore.text = value.ToString(); }
    public void SetFinalScore(int value) { finalScore.text = value.ToString(); }

    private string TimeString(float seconds)
    {
        // Working in whole hundredths keeps the three parts consistent. For example, 125.456 s
        // rounds to 12546 and shows as 2:05.46. Minutes are not wrapped at 60, so 3700 s shows as
        // 61:40.00.
        int hundredths = Mathf.RoundToInt(seconds * 100);
        return (hundredths / 6000) + ":" + (hundredths / 100 % 60).ToString("00") + "." + (hundredths % 100).ToString("00");
    }
}
