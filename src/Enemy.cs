/*
 * An enemy in Basic's frame with hit points, a linear move and, for bosses, a health bar.
 * MoveToPosition records a start and a target, and Update then covers an equal share of the way on
 * each unpaused frame. Damage lowers nowPoint but not below zero, and is ignored while the enemy
 * is invincible. UseSpell resets the stage's spell card state, shows the card's name and records a
 * challenge with the ranking manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class Enemy : Basic
{
    public AllManager allManager;
    public StageBasic stage;
    public PlayerController player;
    public int maxPoint;
    public int nowPoint;
    public bool BombBarrier;
    public bool isBoss;
    public bool invincible;
    private Image gauge;
    private float fromX, fromY, toX, toY;
    private int moveFrame, moveFrames;

    void Update()
    {
        if (allManager == null || allManager.pauseFlag)
        {
            return;
        }
        if (moveFrame < moveFrames)
        {
            moveFrame++;
            // t runs from 1/frames up to 1, so the enemy lands exactly on the target on the last
            // frame; for example, 60 frames from x 100 to x 160 moves 1 per frame. With 0 frames
            // the branch never runs and the enemy stays put.
            float t = (float)moveFrame / moveFrames;
            SetPosition(fromX + (toX - fromX) * t, fromY + (toY - fromY) * t);
        }
        if (isBoss)
        {
            if (gauge == null)
            {
                // The bar is fetched once, from the first child of the stage's gauge canvas.
                gauge = stage.gaugeCanvas.GetChild(0).GetComponent<Image>();
            }
            gauge.gameObject.SetActive(nowPoint > 0);
            // The bar's x scale is the remaining share; for example, 300 of 1200 gives 0.25. A max
            // of 0 gives 0 instead of dividing by zero.
            gauge.transform.localScale = new Vector3(maxPoint > 0 ? (float)nowPoint / maxPoint : 0, 1, 1);
        }
    }
    public void SetMaxPoint(int point)
    {
        maxPoint = point;
    }
    public void SetPoint(int point)
    {
        nowPoint = point;
    }
    public void Damage(int point)
    {
        if (!invincible)
        {
            nowPoint = Mathf.Max(0, nowPoint - point);
        }
    }
    public void MoveToPosition(float x, float y, int frames)
    {
        fromX = GetPositionX();
        fromY = GetPositionY();
        toX = x;
        toY = y;
        moveFrame = 0;
        moveFrames = frames;
    }
    public void SetInvincible(bool flag)
    {
        invincible = flag;
    }
    public void UseSpell(int id)
    {
        stage.spellCardNumber = id;
        stage.spellCardGetFlag = true;
        stage.timeoutFlag = false;
        stage.spellCardGraze = 0;
        stage.grazes.GetComponent<ScoreDisplay>().ChangeScore(0);
        stage.cardBack.SetActive(true);
        stage.cardBack.GetComponent<Text>().text = allManager.spellCardList.list[id];
        allManager.rankingManager.AddSpellCardChallenge(0, id);
    }
    public void BossShot()
    {
        Destroy(gameObject);
    }
}
