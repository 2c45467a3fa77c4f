/*
 * RankingScene puts a ranking table and the difficulty selector on one canvas. AddRankingSet
 * builds the table: ten rows, Rank1 to Rank10, and the play, clear and time texts under one
 * parent. That parent starts hidden until RankingManager.DisplayRanking activates it.
 */
using UnityEngine;

// The ranking screen's layout and the ranking table that other scenes show.
public static class RankingLayouts
{
    public static void RankingScene()
    {
        GameObject canvas = Layouts.Canvas();
        AddRankingSet(canvas);
        MenuLayouts.AddSelectDif(canvas);
    }

    public static RankingSet AddRankingSet(GameObject canvas)
    {
        RankingSet set = canvas.AddComponent<RankingSet>();
        set.rankingParent = Layouts.Child(canvas.transform, "rankingParent");
        Transform parent = set.rankingParent.transform;
        for (int i = 0; i < 10; i++)
        {
            set.rows[i] = Layouts.Text(parent, "Rank" + (i + 1));
        }
        set.playCount = Layouts.Text(parent, "PlayCount");
        set.clearCount = Layouts.Text(parent, "ClearCount");
        set.playTime = Layouts.Text(parent, "PlayTime");
        set.rankingParent.SetActive(false);
        return set;
    }
}
