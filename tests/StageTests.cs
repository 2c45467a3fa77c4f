/*
 * Starts a Normal game by pressing Z through the menus, then checks the main stage: the pattern
 * order up to the clear scene, spell card capture rules, player movement and bounds, shots, bombs,
 * and lives with continue. WaitPattern polls until a Danmaku component is attached and its spell
 * time has started. EndPattern then sets the first enemy's points to zero, which lets the stage
 * move on as if the player had shot it down. The tests read the stage and Game.Manager directly
 * and compare them with the text from Game.Screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StageTests
{
    static StageBasic Stage
    {
        // The stage is looked up again on every access, so each call returns the object tagged
        // StartStage at that moment.
        get { return GameObject.FindGameObjectWithTag("StartStage").GetComponent<StageBasic>(); }
    }

    // title, difficulty (Normal) and the three shot choices: Z each
    public static StageBasic StartGame()
    {
        Game.Start();
        // Five presses: the title, the difficulty and the three shot choices, with a longer wait
        // after the last one so the stage can load.
        foreach (int wait in new[] { 10, 10, 2, 2, 30 })
        {
            Game.Press(KeyCode.Z);
            Game.Wait(wait);
        }
        return Stage;
    }

    // waits for the next pattern to set its time
    static string WaitPattern(StageBasic stage)
    {
        // Waits until a Danmaku component is present and getSpellFrame is positive. The cap of 200
        // waits stops the loop from running forever.
        for (int i = 0; i < 200 && (stage.GetComponent<Danmaku>() == null || stage.getSpellFrame() <= 0); i++)
        {
            Game.Wait(1);
        }
        // The pattern's class name, such as Danmaku16, is what the tests compare.
        return stage.GetComponent<Danmaku>().GetType().Name;
    }

    // shoots the boss down at once, as the player's shots would
    public static string EndPattern(StageBasic stage)
    {
        string name = WaitPattern(stage);
        stage.enemies[0].nowPoint = 0;
        // A short wait lets the stage react to the zero points before the caller looks at it.
        Game.Wait(2);
        return name;
    }

    static int Bullets(StageBasic stage)
    {
        int count = 0;
        foreach (Bullet_Enemy bullet in stage.bullets)
        {
            // Skips null slots and bullets with settingFlag set, so only active bullets are
            // counted.
            count += bullet != null && !bullet.settingFlag ? 1 : 0;
        }
        return count;
    }

    static float[] Position(PlayerController player)
    {
        return new[] { player.GetPositionX(), player.GetPositionY() };
    }

    [Fact]
    public void MainStageStartsWithDifficultyBgmScoresSpellCardsAndBoss()
    {
        StartGame();
        Game.Wait(60);
        string screen = Game.Screen();
        Assert.Contains("== MainStage", screen);
        Assert.Contains("Text Canvas/Difficulty: Normal", screen);
        Assert.DoesNotContain("Difficulty: Easy", screen);
        Assert.Contains("BGM: playing stage", screen);
        Assert.Contains("Text Canvas/Score: 0", screen);
        Assert.Contains("Text Canvas/HighScore: " + Game.Manager.highScore, screen);
        Assert.Contains("SpellCard: 00 / <color=#FF0>03</color>", screen);
        Assert.Contains("Boss(Clone) x1", screen);
        Assert.Contains("Text Canvas/SpellTime: ", screen);
    }

    [Fact]
    public void SixPatternsRunInOrderThenTheGameIsCleared()
    {
        StageBasic stage = StartGame();
        string order = "";
        for (int i = 0; i < 6; i++)
        {
            order += EndPattern(stage) + " ";
            // Between patterns the spell frame is negative and the SpellTime text is hidden.
            Assert.True(stage.getSpellFrame() < 0);
            Assert.DoesNotContain("SpellTime", Game.Screen());
        }
        // The trailing space comes from adding a space after every name.
        Assert.Equal("Danmaku01 Danmaku04 Danmaku13 Danmaku16 Danmaku23 Danmaku31 ", order);
        Game.Wait(80);
        Assert.Equal("ClearScene", SceneManager.GetActiveScene().name);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void SpellCardShowsItsNameAndCountsACaptureWhenShotDown()
    {
        StageBasic stage = StartGame();
        EndPattern(stage);
        // The second pattern is the spell card whose name is entry 5 of spellCardList. Starting it
        // counts one challenge and arms the capture flag.
        WaitPattern(stage);
        AllManager manager = Game.Manager;
        Assert.Contains("Text Canvas/CardBack: " + manager.spellCardList.list[5], Game.Screen());
        Assert.Equal(1, manager.rankingManager.GetSpellCardChallenge(0, 5));
        Assert.True(stage.spellCardGetFlag);
        EndPattern(stage);
        // Shooting it down with the flag still set moves the counter from 00 to 01 and records one
        // capture.
        Assert.Contains("SpellCard: 01 / <color=#FF0>03</color>", Game.Screen());
        Assert.DoesNotContain("CardBack", Game.Screen());
        Assert.Equal(1, manager.rankingManager.GetSpellCardGet(0, 5));
    }

    [Fact]
    public void SpellCardIsNotCapturedAfterAHitOrOnTimeout()
    {
        StageBasic stage = StartGame();
        EndPattern(stage);
        WaitPattern(stage);
        // A hit during the spell card clears the capture, so the counter remains at 00.
        stage.player.Hit();
        EndPattern(stage);
        EndPattern(stage);
        Assert.Equal("Danmaku16", WaitPattern(stage));
        // A very short time makes Danmaku16 time out, which sets timeoutFlag and moves on to
        // Danmaku23 without a capture.
        stage.SetTime(0.05f);
        Game.Wait(10);
        Assert.True(stage.timeoutFlag);
        Assert.Equal("Danmaku23", WaitPattern(stage));
        Assert.Contains("SpellCard: 00 /", Game.Screen());
        Assert.Equal(0, Game.Manager.rankingManager.GetSpellCardGet(0, 33));
    }

    [Fact]
    public void PlayerMovesSlowsAndStaysInTheField()
    {
        PlayerController player = StartGame().player;
        float[] start = Position(player);
        Game.Press(KeyCode.LeftArrow, 10);
        // Distance covered in ten presses at full speed, used below as the limit for slow
        // movement.
        float fast = start[0] - Position(player)[0];
        Game.Press(KeyCode.UpArrow, 10);
        Assert.True(fast > 30 && Position(player)[1] < start[1] - 30);
        start = Position(player);
        // Holding LeftShift together with LeftArrow must move between 5 and half of the fast
        // distance.
        Host.Run(10, KeyCode.LeftArrow, KeyCode.LeftShift);
        Assert.InRange(start[0] - Position(player)[0], 5, fast / 2);
        Game.Press(KeyCode.RightArrow, 80);
        Game.Press(KeyCode.DownArrow, 80);
        // Eighty presses right and down push the player against the field edge. Precision 1
        // compares the positions to one decimal place.
        Assert.Equal(415, Position(player)[0], 1);
        Assert.Equal(463, Position(player)[1], 1);
    }

    [Fact]
    public void PlayerShotsDamageTheBossAndScore()
    {
        StageBasic stage = StartGame();
        Game.Wait(70);
        Enemy boss = stage.enemies[0];
        int point = boss.nowPoint;
        // Z is held after a wait of 70 so the boss is in place. The shots lower nowPoint and raise
        // the score.
        Game.Press(KeyCode.Z, 60);
        Assert.True(boss.nowPoint < point);
        Assert.True(Game.Manager.score > 0);
        Assert.Contains("PlayerShot(Clone)", Game.Screen());
    }

    [Fact]
    public void BombClearsBulletsHarmsTheBossAndEndsCapture()
    {
        StageBasic stage = StartGame();
        // The long wait lets more than 20 bullets build up, so the halving after the bomb can be
        // measured.
        Game.Wait(300);
        Enemy boss = stage.enemies[0];
        int point = boss.nowPoint;
        int bullets = Bullets(stage);
        // Setting the flag by hand checks that the bomb clears it.
        stage.spellCardGetFlag = true;
        Game.Press(KeyCode.X);
        Game.Wait(45);
        Assert.True(bullets > 20 && Bullets(stage) < bullets / 2);
        Assert.True(boss.nowPoint < point);
        Assert.False(stage.spellCardGetFlag);
        Assert.Equal(1, Game.Manager.bombCount);
        Assert.Contains("Text Canvas/Bombs: 2", Game.Screen());
        Game.Press(KeyCode.X);
        Game.Press(KeyCode.X);
        Game.Press(KeyCode.X);
        Assert.Equal(0, stage.player.GetBombs());
        // Three more presses use up all bombs, yet bombCount reaches only 3, so not every press
        // spends a bomb.
        Assert.Equal(3, Game.Manager.bombCount);
    }

    [Fact]
    public void HitsCostLivesThenGameOverAndContinueGivesThemBack()
    {
        StageBasic stage = StartGame();
        AllManager manager = Game.Manager;
        stage.player.Hit();
        stage.player.Hit();
        // Two hits back to back cost a single life, as players 2 and shotCount 1 show.
        Assert.Equal(2, stage.player.GetPlayers());
        Assert.Equal(1, manager.shotCount);
        for (int i = 0; i < 5 && !manager.gameoverFlag; i++)
        {
            // Waiting 125 between hits lets each one count, up to five tries or until the game is
            // over.
            Game.Wait(125);
            stage.player.Hit();
        }
        Assert.True(manager.gameoverFlag);
        Game.Wait(40);
        Game.Press(KeyCode.Z);
        Game.Wait(5);
        // Two Z presses choose to continue, which resets the flag, adds one to continueCounter and
        // restores three lives and three bombs.
        Game.Press(KeyCode.Z);
        Game.Wait(5);
        Assert.False(manager.gameoverFlag);
        Assert.Equal(1, manager.continueCounter);
        Assert.Equal(3, stage.player.GetPlayers());
        Assert.Equal(3, stage.player.GetBombs());
        Assert.Contains("Text Canvas/Players: 3", Game.Screen());
        Assert.Empty(Host.errors);
    }
}
