/*
 * Runs the first stage as one coroutine in which a single boss meets six attack patterns in turn,
 * each a Danmaku component added to this object and given the stage, boss, player, manager and
 * difficulty. A pattern ends when the boss's points reach zero or spellFrame runs out, the latter
 * counting as a timeout. Then the component is removed and bullets are cleared, and after a pause
 * the next pattern begins. StageChange follows the last pattern.
 */
using System.Collections;
using UnityEngine;

public class Stage1 : StageBasic
{
    private readonly System.Type[] patterns =
    {
        typeof(Danmaku01), typeof(Danmaku04), typeof(Danmaku13), typeof(Danmaku16), typeof(Danmaku23), typeof(Danmaku31)
    };

    protected override void Start()
    {
        base.Start();
        if (allManager != null)
        {
            StartCoroutine(StageMain());
        }
    }

    private IEnumerator StageMain()
    {
        difficulty[allManager.difficulty].SetActive(true);
        allManager.soundController.PlayBgm(1);
        lastEnemy = CreateEnemy(223f, 32f, 0, true);
        lastEnemy.SetInvincible(true);
        foreach (System.Type pattern in patterns)
        {
            lastEnemy.BombBarrier = false;
            Danmaku danmaku = (Danmaku)gameObject.AddComponent(pattern);
            danmaku.stage = this;
            danmaku.enemy = lastEnemy;
            danmaku.player = player;
            danmaku.allManager = allManager;
            danmaku.rank = allManager.difficulty;
            // Waits for spellFrame to turn positive; while it is still zero the loop below would
            // end at once.
            while (spellFrame <= 0)
            {
                yield return null;
            }
            while (lastEnemy.nowPoint > 0 && spellFrame > 0)
            {
                yield return null;
            }
            timeoutFlag = lastEnemy.nowPoint > 0;
            Destroy(danmaku);
            if (spellCardGetFlag && !timeoutFlag)
            {
                AddSpellCard();
                allManager.rankingManager.AddSpellCardGet(0, spellCardNumber);
            }
            spellCardGetFlag = false;
            cardBack.SetActive(false);
            foreach (Enemy enemy in enemies)
            {
                if (enemy != null && enemy != lastEnemy)
                {
                    enemy.BossShot();
                }
            }
            float x = lastEnemy.GetPositionX();
            float y = lastEnemy.GetPositionY();
            AllBulletClear(x, y);
            if (!timeoutFlag)
            {
                for (int i = 0; i < 3; i++)
                {
                    // Three items 24 units from the boss at angles 0, 120 and 240 as passed to Cos
                    // and Sin, with last argument 0, 2 and 4.
                    CreateItem(x + Cos(i * 120) * 24, y + Sin(i * 120) * 24, 58, i * 2);
                }
            }
            SetTime(-1f);
            lastEnemy.SetInvincible(true);
            // Sixty frames, counted only while the game is not paused.
            for (int i = 0; i < 60; i++)
            {
                yield return null;
                while (allManager.pauseFlag)
                {
                    yield return null;
                }
            }
        }
        StageChange();
    }
}
