using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PauseTests
{
    static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    static void Choose(KeyCode arrow, int times)
    {
        for (int i = 0; i < times; i++)
        {
            Game.Press(arrow);
        }
        Game.Press(KeyCode.Z);
        Game.Wait(5);
    }

    static void GameOver(StageBasic stage)
    {
        // After each Hit, 125 frames pass before the next. The loop stops as soon as gameoverFlag
        // is set, and the cap of 10 keeps it finite.
        for (int i = 0; i < 10 && !Game.Manager.gameoverFlag; i++)
        {
            stage.player.Hit();
            Game.Wait(125);
        }
        // Z chooses the entry lit first on the game over menu.
        Game.Press(KeyCode.Z);
        Game.Wait(5);
    }

    [Fact]
    public void PauseStopsTheGameThenResumesRestartsAndQuits()
    {
        StageBasic stage = StageTests.StartGame();
        AllManager manager = Game.Manager;
        Game.Press(KeyCode.Escape);
        Gauss blur = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Gauss>();
        // Read after pausing. The spell timer must not advance during the 30 paused frames.
        int spellFrame = stage.getSpellFrame();
        Game.Wait(30);
        Assert.True(manager.pauseFlag);
        // While paused the camera blur resolution is 15, and it drops back to 0 on resume.
        Assert.Equal(15, blur.Resolution);
        Assert.Equal(spellFrame, stage.getSpellFrame());
        Assert.Contains("Text Canvas/Pause/Resume/Label: Resume", Game.Screen());
        Game.Press(KeyCode.Escape);
        Assert.False(manager.pauseFlag);
        Assert.Equal(0, blur.Resolution);
        Assert.DoesNotContain("Pause/Resume", Game.Screen());

        Game.Press(KeyCode.Escape);
        // One Down then Z chooses Restart, which replaces the stage object.
        Choose(KeyCode.DownArrow, 1);
        Game.Wait(30);
        StageBasic restarted = GameObject.FindGameObjectWithTag("StartStage").GetComponent<StageBasic>();
        // Unity's overloaded == reports the old, destroyed stage as null.
        Assert.True(stage == null);
        Assert.Equal(restarted.gameObject, manager.stage);
        Game.Press(KeyCode.Escape);
        Assert.True(manager.pauseFlag);
        // Up from the first entry reaches the last one, the same entry Down twice reaches in
        // RankingTests.
        Choose(KeyCode.UpArrow, 1);
        Assert.Equal("TitleScene", Scene());
        Assert.False(manager.pauseFlag);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void GameOverOffersThreeContinuesThenTheTitle()
    {
        StageBasic stage = StageTests.StartGame();
        AllManager manager = Game.Manager;
        for (int continues = 1; continues <= 3; continues++)
        {
            GameOver(stage);
            // The continues left are shown as 3, 2, then 1.
            Assert.Contains("Resume/Label: Continue (" + (4 - continues) + ")", Game.Screen());
            Choose(KeyCode.DownArrow, 0);
            Assert.False(manager.gameoverFlag);
            Assert.Equal(continues, manager.score);
            Assert.Equal(3, stage.player.GetPlayers());
        }
        GameOver(stage);
        // A fourth game over has no continues left, so Z no longer clears gameoverFlag.
        Choose(KeyCode.DownArrow, 0);
        Assert.True(manager.gameoverFlag);
        Assert.Equal(3, manager.continueCounter);
        Choose(KeyCode.DownArrow, 2);
        Assert.Equal("TitleScene", Scene());
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void ClearScreenShowsTheResultsThenTheRankingEntry()
    {
        StageBasic stage = StageTests.StartGame();
        AllManager manager = Game.Manager;
        // One hit and one bomb give the ShotCount 1 and BombCount 1 checked below.
        stage.player.Hit();
        Game.Wait(125);
        Game.Press(KeyCode.X);
        for (int i = 0; i < 6; i++)
        {
            StageTests.EndPattern(stage);
        }
        int players = 0;
        int bombs = 0;
        // Lives and bombs are sampled every frame until MainStage is left, so the last values feed
        // the bonus. The cap of 100 keeps the loop finite.
        for (int i = 0; i < 100 && Scene() == "MainStage"; i++)
        {
            players = stage.player.GetPlayers();
            bombs = stage.player.GetBombs();
            Game.Wait(1);
        }
        Game.Wait(5);
        int score = manager.score;
        string screen = Game.Screen();
        Assert.Contains("Text Canvas/Result/Difficulty: Normal", screen);
        Assert.Contains("Text Canvas/Result/SpellCard: 3", screen);
        Assert.Contains("Text Canvas/Result/Shot: 3-3-7", screen);
        Assert.Contains("Text Canvas/Result/ShotCount: 1", screen);
        Assert.Contains("Text Canvas/Result/BombCount: 1", screen);
        Assert.Contains("Text Canvas/Result/Score: " + score, screen);
        // For example, 2 lives and 2 bombs give 2*40000 + 2*6000 = 92000.
        int bonus = players * 20000 * 2 + bombs * 3000 * 2;
        Assert.Contains("Text Canvas/Result/BonusScore: " + bonus, screen);
        Assert.Contains("Text Canvas/Result/FinalScore: " + (score + bonus), screen);
        Game.Press(KeyCode.Z);
        Game.Wait(5);
        Assert.DoesNotContain("Canvas/Result/", Game.Screen());
        // Return confirms the ranking entry without typing a name.
        Game.Press(KeyCode.Return);
        Game.Wait(5);
        Assert.Equal("TitleScene", Scene());
        // The first argument 1 matches the Normal run. ranking[0, 1] is the top score.
        manager.rankingManager.GetRanking(1, 0);
        Assert.Equal(score + bonus, manager.rankingManager.ranking[0, 1]);
        Assert.Empty(Host.errors);
    }
}
