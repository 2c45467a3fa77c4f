/*
 * Keeps the high score tables, play counters and spell card records in memory. It reads and writes
 * them, together with AllManager's config and key bindings, as a tab-separated text file in the
 * persistent data path. GetSaveData must run first: it sizes the tables from
 * AllManager.spellCardTable, fills defaults and then applies any saved lines. SetRanking finds a
 * new score's place, shifts the lower rows down and starts a name entry coroutine that saves once
 * the name is confirmed. DisplayRanking formats one table into a RankingSet.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;

public class RankingManager : MonoBehaviour
{
    public AllManager allManager;
    /// <summary>
    /// ranking and rankingName hold the copy of one table that GetRanking makes; each row holds a
    /// date, a score and three shot ids.
    /// </summary>
    public int[,] ranking = new int[10, 5];
    public string[] rankingName = new string[10];
    /// <summary>
    /// table is indexed by first index 0-3, s, row 0-9 and column 0-4; names and counts share the
    /// first two indices, and counts holds plays, clears and a time in hundredths.
    /// </summary>
    private int[,,,] table;
    private string[,,] names;
    private int[,,] counts;
    /// <summary>
    /// spellCards is indexed by mode 0-1, id 0-80 and then challenges or gets, and is fixed at 81
    /// ids whatever the table size.
    /// </summary>
    private int[,,] spellCards = new int[2, 81, 2];
    private const string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789!?.- ";

    private string SavePath()
    {
        return Path.Combine(Application.persistentDataPath, "savedata.txt");
    }

    public void GetSaveData()
    {
        int n = allManager.spellCardTable.Length;
        table = new int[4, n, 10, 5];
        names = new string[4, n, 10];
        counts = new int[4, n, 3];
        for (int d = 0; d < 4; d++)
            for (int s = 0; s < n; s++)
                for (int i = 0; i < 10; i++)
                {
                    names[d, s, i] = "--------";
                    // Default rows have date 0, scores from 100000 down to 10000, the current shot
                    // ids and a dashed name, so an empty table still shows ten rows.
                    table[d, s, i, 1] = (10 - i) * 10000;
                    for (int k = 0; k < 3; k++) table[d, s, i, 2 + k] = allManager.shotId[k];
                }
        // Without a save file the defaults stand and the counters stay zero.
        if (!File.Exists(SavePath())) return;
        foreach (string line in File.ReadAllLines(SavePath()))
        {
            string[] f = line.Split('\t');
            // Every field is parsed as an int, with non-numbers becoming 0, so v lines up with f;
            // a rank line's name is taken from f[9] as text.
            int[] v = Array.ConvertAll(f, x => int.TryParse(x, out int y) ? y : 0);
            try
            {
                switch (f[0])
                {
                    case "config":
                        allManager.config_size = v[1];
                        allManager.bgm_sound = v[2];
                        allManager.se_sound = v[3];
                        // The ten key codes fill keyConfig row by row, with i 0-4 in row 0 and i
                        // 5-9 in row 1, matching the row-major order in which SetSaveData writes
                        // them.
                        for (int i = 0; i < 10; i++) allManager.keyConfig[i / 5, i % 5] = (KeyCode)v[4 + i];
                        break;
                    case "count":
                        for (int k = 0; k < 3; k++) counts[v[1], v[2], k] = v[3 + k];
                        break;
                    case "rank":
                        for (int k = 0; k < 5; k++) table[v[1], v[2], v[3], k] = v[4 + k];
                        names[v[1], v[2], v[3]] = f[9];
                        break;
                    case "spell":
                        spellCards[v[1], v[2], 0] = v[3];
                        spellCards[v[1], v[2], 1] = v[4];
                        break;
                }
            }
            catch (IndexOutOfRangeException) { }
        }
    }

    public void SetSaveData()
    {
        AllManager m = allManager;
        // Writes one config line, then for each first index and s a count line followed by ten
        // rank lines, then spell lines; GetSaveData reads this same layout back.
        StringBuilder b = new StringBuilder("config\t" + m.config_size + "\t" + m.bgm_sound + "\t" + m.se_sound);
        foreach (KeyCode k in m.keyConfig) b.Append("\t" + (int)k);
        b.AppendLine();
        for (int d = 0; d < 4; d++)
            for (int s = 0; s < counts.GetLength(1); s++)
            {
                b.AppendLine(string.Join("\t", "count", d, s, counts[d, s, 0], counts[d, s, 1], counts[d, s, 2]));
                for (int i = 0; i < 10; i++)
                    b.AppendLine(string.Join("\t", "rank", d, s, i, table[d, s, i, 0], table[d, s, i, 1],
                        table[d, s, i, 2], table[d, s, i, 3], table[d, s, i, 4], names[d, s, i]));
            }
        for (int mode = 0; mode < 2; mode++)
            for (int id = 0; id < 81; id++)
                if (spellCards[mode, id, 0] + spellCards[mode, id, 1] > 0)
                    b.AppendLine(string.Join("\t", "spell", mode, id, spellCards[mode, id, 0], spellCards[mode, id, 1]));
        File.WriteAllText(SavePath(), b.ToString());
    }

    public void GetRanking(int d, int s)
    {
        for (int i = 0; i < 10; i++)
        {
            rankingName[i] = names[d, s, i];
            for (int k = 0; k < 5; k++) ranking[i, k] = table[d, s, i, k];
        }
    }

    public void AddPlayCount(int d, int s) { counts[d, s, 0]++; }
    public void AddClearCount(int d, int s) { counts[d, s, 1]++; }
    public void AddTime(int d, int s, int time) { counts[d, s, 2] += time; }

    public int GetSpellCardChallenge(int mode, int id) { return spellCards[mode, id, 0]; }
    public int GetSpellCardGet(int mode, int id) { return spellCards[mode, id, 1]; }
    public void AddSpellCardChallenge(int mode, int id) { spellCards[mode, id, 0]++; }
    public void AddSpellCardGet(int mode, int id) { spellCards[mode, id, 1]++; }

    public int GetSpellCardClear()
    {
        int count = 0;
        // Counts the ids that were got at least once in either mode.
        for (int id = 0; id < 81; id++)
            if (spellCards[0, id, 1] + spellCards[1, id, 1] > 0) count++;
        return count;
    }

    public void DisplayRanking(int d, int s, RankingSet set)
    {
        GetRanking(d, s);
        set.rankingParent.SetActive(true);
        for (int i = 0; i < 10; i++)
        {
            // A date of 0 shows dashes; otherwise year, month and day are split back out of
            // year*10000 + month*100 + day.
            int date = ranking[i, 0];
            set.rows[i].text = string.Format("{0,2}. {1,-10} {2,9} {3}-{4}-{5} {6}", i + 1, rankingName[i], ranking[i, 1],
                ranking[i, 2], ranking[i, 3], ranking[i, 4],
                date == 0 ? "----/--/--" : string.Format("{0}/{1:00}/{2:00}", date / 10000, date / 100 % 100, date % 100));
        }
        int t = counts[d, s, 2];
        set.playCount.text = "Play " + counts[d, s, 0];
        set.clearCount.text = "Clear " + counts[d, s, 1];
        // t counts hundredths; for example, 367512 shows as Time 1:01:15.12.
        set.playTime.text = string.Format("Time {0}:{1:00}:{2:00}.{3:00}", t / 360000, t / 6000 % 60, t / 100 % 60, t % 100);
    }

    public void SetRanking(int d, int s, int score, RankingSet set, int[] shotId)
    {
        // rankingFlag stays false until the table is final.
        set.rankingFlag = false;
        int p = 10;
        while (p > 0 && score > table[d, s, p - 1, 1]) p--;
        // A p of 10 means the score misses the table: the table is shown unchanged and rankingFlag
        // is set at once.
        if (p == 10)
        {
            DisplayRanking(d, s, set);
            set.rankingFlag = true;
            return;
        }
        // Rows from p downward move down one, and the old last row drops out.
        for (int i = 9; i > p; i--)
        {
            names[d, s, i] = names[d, s, i - 1];
            for (int k = 0; k < 5; k++) table[d, s, i, k] = table[d, s, i - 1, k];
        }
        DateTime now = DateTime.Now;
        table[d, s, p, 0] = now.Year * 10000 + now.Month * 100 + now.Day;
        table[d, s, p, 1] = score;
        for (int k = 0; k < 3; k++) table[d, s, p, 2 + k] = shotId[k];
        // The row's name and the file save are left to EnterName.
        StartCoroutine(EnterName(d, s, p, set));
    }

    private bool Down(int key)
    {
        // Either binding of the key slot counts.
        return Input.GetKeyDown(allManager.keyConfig[0, key]) || Input.GetKeyDown(allManager.keyConfig[1, key]);
    }

    private IEnumerator EnterName(int d, int s, int p, RankingSet set)
    {
        string name = "";
        int c = 0;
        while (true)
        {
            // The name so far is shown with the cursor letter in brackets; Return ends entry, and
            // the arrows move the cursor cyclically through letters.
            names[d, s, p] = name + "[" + letters[c] + "]";
            DisplayRanking(d, s, set);
            yield return null;
            if (Input.GetKeyDown(KeyCode.Return)) break;
            if (Input.GetKeyDown(KeyCode.RightArrow)) c = (c + 1) % letters.Length;
            if (Input.GetKeyDown(KeyCode.LeftArrow)) c = (c + letters.Length - 1) % letters.Length;
            // Key slot 0 appends the cursor letter, up to 8 characters, and slot 1 deletes the
            // last one.
            if (Down(0) && name.Length < 8) name += letters[c];
            if (Down(1) && name.Length > 0) name = name.Substring(0, name.Length - 1);
        }
        // The stored name drops the bracketed cursor, and the file is written with the finished
        // row.
        names[d, s, p] = name;
        SetSaveData();
        DisplayRanking(d, s, set);
        allManager.soundController.PlaySoundEffect(25);
        set.rankingFlag = true;
    }
}
