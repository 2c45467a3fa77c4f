/*
 * Fills a 21-row spell card ranking table and marks one row as selected. Start caches five Text
 * children per row into spellObject, so SetRank, SetColor and GetSpellName must only run after
 * Start. SetRank picks one of four interleaved id sequences from the rank, then writes each row's
 * number, name and two get/challenge counters. SetColor dims every row and enlarges one.
 */
using UnityEngine.UI;
using UnityEngine;

public class Select_Spe : MonoBehaviour
{
    public GameObject[] spellParent = new GameObject[21];
    /// <summary>
    /// Filled in Start in the order no, name, score, gamemode, gamemodeScore; the other methods
    /// reach each child through these column numbers.
    /// </summary>
    private GameObject[,] spellObject = new GameObject[21, 5];

    public AllManager allManager;
    private Color lightColor = new Color(1f, 1f, 1f);
    private Color darkColor = new Color(0.25f, 0.25f, 0.25f);
    private Vector2 littleSize = new Vector2(1f, 1f);
    private Vector2 bigSize = new Vector2(1f, 1.1f);

    private void Start()
    {
        for (int i = 0; i < 21; i++)
        {
            spellObject[i, 0] = spellParent[i].transform.Find("no").gameObject;
            spellObject[i, 1] = spellParent[i].transform.Find("name").gameObject;
            spellObject[i, 2] = spellParent[i].transform.Find("score").gameObject;
            spellObject[i, 3] = spellParent[i].transform.Find("gamemode").gameObject;
            spellObject[i, 4] = spellParent[i].transform.Find("gamemodeScore").gameObject;
        }
    }

    public void SetRank(int rank)
    {
        for (int i = 0; i < 21; i++)
        {
            {
                // Rows step through ids by four, offset by rank: rank 2 on row 3 gives id 14,
                // shown as No.015. For rank 1 to 3, row 20 would pass 80 and is clamped to it;
                // rank 0 lands on 80 exactly.
                int id = i * 4 + rank;
                if (id > 80)
                {
                    id = 80;
                }
                int spellGet = allManager.rankingManager.GetSpellCardGet(1, id);
                int spellChallenge = allManager.rankingManager.GetSpellCardChallenge(1, id);
                int spellGetSp = allManager.rankingManager.GetSpellCardGet(0, id);
                int spellChallengeSp = allManager.rankingManager.GetSpellCardChallenge(0, id);
                spellObject[i, 0].GetComponent<Text>().text = "No." + (id + 1).ToString("000");

                // Only the last row has a second fallback when it has no challenges, chosen by
                // whether at least 80 cards are cleared.
                if (i == 20)
                {
                    if (spellChallenge + spellChallengeSp > 0)
                    {
                        spellObject[i, 1].GetComponent<Text>().text = allManager.spellCardList.list[id];
                    }
                    else
                    {
                        if (allManager.rankingManager.GetSpellCardClear() >= 80)
                        {
                            spellObject[i, 1].GetComponent<Text>().text = "挑戦者歓迎！";
                        }
                        else
                        {
                            spellObject[i, 1].GetComponent<Text>().text = "？？？？？？？？";
                        }
                    }
                }
                else
                {
                    // A name is revealed once either set of counters records a challenge;
                    // otherwise the masking text stands in for it.
                    if (spellChallenge + spellChallengeSp > 0)
                    {
                        spellObject[i, 1].GetComponent<Text>().text = allManager.spellCardList.list[id];
                    }
                    else
                    {
                        spellObject[i, 1].GetComponent<Text>().text = "？？？？？？？？";
                    }
                }
                // Counters are zero-padded to three digits, so 7 gets from 12 tries shows 007/012.
                // Column 2 shows the data read with first argument 1, and column 4 the data read
                // with first argument 0.
                spellObject[i, 2].GetComponent<Text>().text = spellGet.ToString("000") + "/" + spellChallenge.ToString("000");
                spellObject[i, 4].GetComponent<Text>().text = spellGetSp.ToString("000") + "/" + spellChallengeSp.ToString("000");
            }
        }
    }

    public void SetColor(int index)
    {
        for (int i = 0; i < 21; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                spellObject[i, j].GetComponent<Text>().color = darkColor;
                spellObject[i, j].transform.localScale = littleSize;
            }
        }
        // An index of 21 or more leaves every row dimmed, with none selected.
        if (index >= 21)
        {
            return;
        }
        for (int j = 0; j < 5; j++)
        {
            spellObject[index, j].GetComponent<Text>().color = lightColor;
            // bigSize stretches only vertically, by 10 percent.
            spellObject[index, j].transform.localScale = bigSize;
        }
    }

    public string GetSpellName(int index)
    {
        // Returns whatever SetRank last wrote, so an unchallenged row yields its placeholder text
        // rather than a card name.
        return spellObject[index, 1].GetComponent<Text>().text;
    }
}
