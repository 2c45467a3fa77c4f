using UnityEngine;
using Xunit;

public class BulletTests
{
    // title, difficulty and the three shot choices: Z each
    static StageBasic StartGame()
    {
        Game.Start();
        foreach (int wait in new[] { 10, 10, 2, 2, 30 })
        {
            Game.Press(KeyCode.Z);
            Game.Wait(wait);
        }
        return GameObject.FindGameObjectWithTag("StartStage").GetComponent<StageBasic>();
    }

    static Bullet_Enemy Flying(StageBasic stage)
    {
        for (int i = 0; i < 600; i++)
        {
            foreach (Bullet_Enemy bullet in stage.bullets)
            {
                if (bullet != null && !bullet.settingFlag && bullet.wait == 0 && bullet.GetSpeed() > 0.5f)
                {
                    return bullet;
                }
            }
            Game.Wait(1);
        }
        return null;
    }

    [Fact]
    public void BulletsFlyStopWhilePausedThenTurnToItemsThePlayerCollects()
    {
        StageBasic stage = StartGame();
        Bullet_Enemy bullet = Flying(stage);
        float x = bullet.GetPositionX(), y = bullet.GetPositionY();
        Game.Wait(1);
        float step = Mathf.Sqrt(Mathf.Pow(bullet.GetPositionX() - x, 2) + Mathf.Pow(bullet.GetPositionY() - y, 2));
        Assert.Equal(bullet.GetSpeed(), step, 2);
        Assert.Contains("Bullet(Clone)", Game.Screen());

        Game.Press(KeyCode.Escape);
        Assert.True(Game.Manager.pauseFlag);
        x = bullet.GetPositionX();
        Game.Wait(30);
        Assert.Equal(x, bullet.GetPositionX());
        Game.Press(KeyCode.Z);
        Game.Wait(2);
        Assert.False(Game.Manager.pauseFlag);

        stage.enemies[0].nowPoint = 0;
        Game.Wait(130);
        foreach (Bullet_Enemy each in stage.bullets)
        {
            Assert.True(each == null || each.deletedFlag && each.settingFlag && !each.gameObject.activeSelf);
        }
        Assert.Contains("Item(Clone)", Game.Screen());

        int score = Game.Manager.score;
        int bombs = stage.player.GetBombs();
        Bullet item = stage.CreateItem(stage.player.GetPositionX() - 10, 200, 57, 1);
        Game.Wait(10);
        Assert.True(item.GetPositionY() < 200);
        for (int i = 0; i < 300 && !item.settingFlag; i++)
        {
            Game.Wait(1);
        }
        Assert.True(item.deletedFlag && stage.player.GetPositionY() - item.GetPositionY() < 40);
        Assert.True(Game.Manager.score >= score + 1000);
        Assert.Equal(bombs + 1, stage.player.GetBombs());
    }

    [Fact]
    public void EnemyBulletsHitAndGrazeThePlayerOnce()
    {
        StageBasic stage = StartGame();
        PlayerController player = stage.player;
        int graze = Game.Manager.graze;
        stage.CreateBullet(player.GetPositionX() - 14, player.GetPositionY() - 100, 4, 90, 1, 0);
        Game.Wait(50);
        Assert.Equal(graze + 1, Game.Manager.graze);
        Assert.Contains("Text Canvas/TotalGraze: " + (graze + 1), Game.Screen());
        int lives = player.GetPlayers();
        stage.CreateBullet(player.GetPositionX(), player.GetPositionY() - 20, 4, 90, 1, 0);
        Game.Wait(8);
        Assert.Equal(lives - 1, player.GetPlayers());
    }

    [Fact]
    public void ALaserWarnsThenHitsThenFadesAndGoesOnLaserDelete()
    {
        StageBasic stage = StartGame();
        PlayerController player = stage.player;
        int lives = player.GetPlayers();
        Bullet laser = stage.CreateLaser(player.GetPositionX() + 3, 100, 0, 90, 1, 0, 400, 10, 0, 30, 20, 10);
        Game.Wait(15);
        Assert.Equal(lives, player.GetPlayers());
        Assert.Contains("Laser(Clone) x1", Game.Screen());
        Game.Wait(10);
        Assert.Equal(lives - 1, player.GetPlayers());
        Game.Wait(30);
        Assert.True(laser != null && laser.GetComponent<SpriteRenderer>().color.a < 1);
        Game.Wait(10);
        Assert.True(laser == null);
        laser = stage.CreateLaser(100, 100, 0, 90, 1, 0, 400, 10, 0, 30, 20, 10);
        stage.laserDeleteFlag = true;
        Game.Wait(1);
        Assert.True(laser == null);
    }

    [Fact]
    public void SpeedStaysWithinItsLimitsAndRestartClearsThem()
    {
        StageBasic stage = StartGame();
        Bullet bullet = stage.CreateBullet(100, 100, 1, 0, 1, 0);
        bullet.SetAcceleration(0.5f);
        bullet.SetMaxSpeed(2);
        Game.Wait(5);
        Assert.Equal(2, bullet.GetSpeed());
        bullet.SetAcceleration(-1);
        bullet.SetMinSpeed(0.5f);
        bullet.SetAngularVelocity(10);
        Game.Wait(3);
        Assert.Equal(0.5f, bullet.GetSpeed());
        Assert.Equal(30, bullet.GetAngle(), 3);
        bullet.Restart();
        Game.Wait(3);
        Assert.Equal(0.5f, bullet.GetSpeed());
        Assert.Equal(30, bullet.GetAngle(), 3);
    }

    [Fact]
    public void AWaitingBulletShowsItsEffectAndNeitherMovesNorHits()
    {
        StageBasic stage = StartGame();
        PlayerController player = stage.player;
        int lives = player.GetPlayers();
        Bullet_Enemy bullet = (Bullet_Enemy)stage.CreateBullet(player.GetPositionX(), player.GetPositionY() - 40, 2, 90, 1, 0, 10, 2);
        Game.Wait(5);
        Assert.Equal(5, bullet.wait);
        Assert.Equal(player.GetPositionY() - 40, bullet.GetPositionY(), 2);
        Assert.Contains("WaitEffect(Clone)", Game.Screen());
        SpriteRenderer effect = bullet.transform.GetChild(0).GetComponent<SpriteRenderer>();
        Assert.Equal(Color.yellow, effect.color);
        Assert.Equal(lives, player.GetPlayers());
        Game.Wait(10);
        Assert.True(bullet.GetPositionY() > player.GetPositionY() - 40);
        Assert.False(effect.gameObject.activeSelf);
    }

    [Fact]
    public void LeavingTheFieldFreesABulletThatCreateBulletReuses()
    {
        StageBasic stage = StartGame();
        Bullet bullet = stage.CreateBullet(400, 100, 10, 0, 1, 0);
        Game.Wait(10);
        Assert.True(bullet.settingFlag && bullet.deletedFlag && !bullet.gameObject.activeSelf);
        int children = stage.transform.childCount;
        Bullet again = stage.CreateBullet(200, 200, 1, 90, 1, 0);
        Assert.Equal(children, stage.transform.childCount);
        Assert.False(again.settingFlag || again.deletedFlag);
        Assert.True(again.gameObject.activeSelf);
        Assert.Equal(200, again.GetPositionX(), 2);
    }
}
