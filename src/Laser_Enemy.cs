/*
 * A laser that passes through phases frame by frame. While wait counts down, it is drawn 2 wide at
 * 30% alpha. For the next duration frames it is full width and hits a player whose centre lies
 * within half its width of its segment. It then fades over feedoutTime frames and destroys itself.
 */
using UnityEngine;

public class Laser_Enemy : Bullet
{
    public int wait;
    public int feedoutTime;
    private float width;
    private float length;
    private int duration;
    private float alpha;
    public void SetShape(float width, float length, int shape)
    {
        this.width = width;
        this.length = length;
    }
    public void SetTime(int duration)
    {
        this.duration = duration;
    }
    public override void Restart()
    {
        base.Restart();
        // The renderer's alpha at restart becomes the full brightness of the active phase.
        alpha = Look.color.a;
    }
    public override void DeleteBullet()
    {
        base.DeleteBullet();
        Destroy(gameObject);
    }
    protected override void Update()
    {
        if (Paused())
        {
            return;
        }
        if (stage != null && stage.laserDeleteFlag)
        {
            DeleteBullet();
            return;
        }
        Move();
        if (settingFlag)
        {
            return;
        }
        transform.localScale = new Vector3((wait > 0 ? 2 : width) / 32, length / 32, 1);
        if (wait > 0)
        {
            wait--;
            SetAlpha(alpha * 0.3f);
        }
        else if (duration > 0)
        {
            duration--;
            SetAlpha(alpha);
            if (player != null && Distance(player.GetPositionX(), player.GetPositionY()) < width / 2)
            {
                player.Hit();
            }
        }
        else if (feedoutTime > 0)
        {
            feedoutTime--;
            // Multiplying the current alpha by n/(n+1) each frame gives a straight fade: from
            // alpha a with feedoutTime 4 the laser shows 0.75a, 0.5a, 0.25a and then 0.
            SetAlpha(Look.color.a * feedoutTime / (feedoutTime + 1));
        }
        else
        {
            DeleteBullet();
        }
    }
    private float Distance(float x, float y)
    {
        float cos = stage.Cos(angle);
        float sin = stage.Sin(angle);
        float deltaX = x - GetPositionX();
        float deltaY = y - GetPositionY();
        // The point is projected onto the laser's direction and clamped to [0, length], so the
        // distance is measured to the nearest point of the segment; a point behind the start
        // measures to the start.
        float along = Mathf.Clamp(deltaX * cos + deltaY * sin, 0, length);
        deltaX -= along * cos;
        deltaY -= along * sin;
        return Mathf.Sqrt(deltaX * deltaX + deltaY * deltaY);
    }
}
