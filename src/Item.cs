/*
 * A pickup whose Restart starts it at speed -2 along angle 90 and adds 0.05 per frame up to 2.5,
 * so it reverses after 40 frames. Once it is within the summed sizes plus 24 of the player, it
 * adds its score and any bomb or life, then removes itself.
 */
using UnityEngine;

public class Item : Bullet
{
    public int score;
    public bool bombItem;
    public bool playerItem;
    public bool pieceFlag;
    public override void Restart()
    {
        base.Restart();
        angleFixed = true;
        SetAngle(90);
        SetSpeed(-2);
        SetAcceleration(0.05f);
        SetMaxSpeed(2.5f);
    }
    protected override void Update()
    {
        if (Paused())
        {
            return;
        }
        Move();
        if (settingFlag || player == null)
        {
            return;
        }
        if (stage.GetDistance(this, player) < size + player.size + 24)
        {
            allManager.ScoreAdd(score);
            if (bombItem)
            {
                player.AddBomb(pieceFlag);
            }
            if (playerItem)
            {
                player.AddPlayer(pieceFlag);
            }
            DeleteBullet();
        }
    }
}
