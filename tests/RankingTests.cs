/*
 * Drives the game through key presses to check the ranking board and the saved player data. The
 * first test forces a game over with a set score, enters a name, and starts again from the same
 * save directory to read the settings and the entry back. The second test calls RankingManager
 * directly to check the tenth place as a boundary. The third test quits from pause and reads the
 * play time and play count from the player data screen.
 */
using System;
using UnityEngine;
using Xunit;

public class RankingTests
{
    /// <summary>
    /// Pauses briefly after every press before sending the next key.
    /// </summary>
    static void Keys(params KeyCode[] keys)
    {
        foreach (KeyCode key in keys)
        {
            Game.Press(key);
            Game.Wait(2);
        }
    }

    // title -> RankSelect (Normal) -> three shot choices -> MainStage
    static void StartGame()
    {
        Keys(KeyCode.Z);
        Game.Wait(10);
        Keys(KeyCode.Z);
        Game.Wait(10);
        Keys(KeyCode.Z, KeyCode.Z, KeyCode.Z);
        Game.Wait(30);
    }

    static void OpenPlayerData()
    {
        Keys(KeyCode.DownArrow, KeyCode.Z);
        Game.Wait(10);
    }

    [Fact]
    public void SettingsAndEntryAreReadBackByANewStart()
    {
        Game.Start();
        string dir = Game.SaveDir;
        Keys(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Z);
        Game.Wait(10);
        // The setting changed here is read back after the restart as bgm_sound 95.
        Keys(KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.X, KeyCode.Z);
        Game.Wait(10);
        StartGame();
        AllManager manager = Game.Manager;
        manager.score = 150000;
        // Forces a game over with a score of 150000 instead of playing one.
        manager.StartCoroutine(manager.GameOver());
        Game.Wait(40);
        // The board's rankingFlag stays false while a name is being typed and turns true once
        // Return confirms it.
        Assert.False(manager.canvas.GetComponent<RankingSet>().rankingFlag);
        // C, C, delete, B: "CB"
        Keys(KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.Z, KeyCode.Z, KeyCode.X, KeyCode.LeftArrow, KeyCode.Z);
        Assert.Contains(" 1. CB[B]", Game.Screen());
        Keys(KeyCode.Return);
        Assert.True(manager.canvas.GetComponent<RankingSet>().rankingFlag);
        Keys(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Z);
        Game.Wait(10);
        Assert.Equal("TitleScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        // Restarting with the same directory leaves only what was written to disk.
        Game.Start(dir);
        Assert.Equal(95, Game.Manager.bgm_sound);
        OpenPlayerData();
        string screen = Game.Screen();
        DateTime now = DateTime.Now;
        Assert.Contains(string.Format(" 1. CB            150000 3-3-7 {0}/{1:00}/{2:00}", now.Year, now.Month, now.Day), screen);
        // The entry that was previously first moves down to second place.
        Assert.Contains(" 2. --------      100000", screen);
        Assert.Contains("Play 1", screen);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void ScoreBelowTheTenthStaysOutAndAHigherOnePushesTheTenthOut()
    {
        Game.Start();
        RankingManager ranking = Game.Manager.rankingManager;
        RankingSet set = RankingLayouts.AddRankingSet(new GameObject("Board"));
        int[] shots = { 0, 1, 4 };
        // 9999 is below the tenth score of 10000, so the board stays as it was and the flag
        // remains true.
        ranking.SetRanking(0, 0, 9999, set, shots);
        Assert.True(set.rankingFlag);
        Assert.Contains("10. --------       10000", Game.Screen());
        // 10001 beats the tenth place, so name entry opens and the flag stays false until Return.
        ranking.SetRanking(0, 0, 10001, set, shots);
        Assert.False(set.rankingFlag);
        Keys(KeyCode.Return);
        Assert.True(set.rankingFlag);
        // Reloads the table for the same two indices before the array is read.
        ranking.GetRanking(0, 0);
        Assert.Equal(20000, ranking.ranking[8, 1]);
        Assert.Equal(10001, ranking.ranking[9, 1]);
        // Column 4 reads back 4, the last value in shots.
        Assert.Equal(4, ranking.ranking[9, 4]);
    }

    [Fact]
    public void QuittingFromPauseAddsThePlayTimeInHundredths()
    {
        Game.Start();
        StartGame();
        Game.Wait(300);
        Keys(KeyCode.Escape, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Z);
        Game.Wait(10);
        OpenPlayerData();
        // The trailing dot leaves the hundredths digits unchecked.
        Assert.Contains("Time 0:00:05.", Game.Screen());
        Assert.Contains("Play 1", Game.Screen());
    }
}
