/*
 * Moves a reusable projectile each frame in Basic's y-down frame. Speed changes by acceleration
 * within [minSpeed, maxSpeed] and angle changes by angularVelocity, and the stage's Cos and Sin
 * turn the two into a step. Restart clears acceleration, turning, speed limits, counters and
 * flags, so those setters must come after it; PlayerController.Shot calls Restart and then sets
 * position, speed and angle. Leaving the field calls DeleteBullet, which deactivates the object
 * and raises settingFlag. Update skips movement while AllManager reports a pause.
 */
using UnityEngine;

public class Bullet : Basic
{
    public AllManager allManager;
    public PlayerController player;
    public StageBasic stage;
    public int bulletId;
    public bool settingFlag;
    public bool deletedFlag;
    public bool angleFixed;
    public int blender;
    protected float speed;
    protected float angle;
    private float acceleration;
    private float angularVelocity;
    private float maxSpeed = float.PositiveInfinity;
    private float minSpeed = float.NegativeInfinity;
    private Sprite[] sprites = new Sprite[0];
    private int animationCount;
    private int animationFrame;
    private int frame;
    private float spinSpeed;
    private float spin;
    private SpriteRenderer look;
    /// <summary>
    /// The SpriteRenderer is fetched on first use and cached for every later access.
    /// </summary>
    protected SpriteRenderer Look
    {
        get
        {
            if (look == null)
            {
                look = GetComponent<SpriteRenderer>();
            }
            return look;
        }
    }
    public void SetSpeed(float speed)
    {
        this.speed = speed;
    }
    public float GetSpeed()
    {
        return speed;
    }
    public void SetAngle(float angle)
    {
        this.angle = angle;
    }
    public float GetAngle()
    {
        return angle;
    }
    public void SetAcceleration(float acceleration)
    {
        this.acceleration = acceleration;
    }
    public void SetMaxSpeed(float maxSpeed)
    {
        this.maxSpeed = maxSpeed;
    }
    public void SetMinSpeed(float minSpeed)
    {
        this.minSpeed = minSpeed;
    }
    public void SetAngularVelocity(float angularVelocity)
    {
        this.angularVelocity = angularVelocity;
    }
    public void SetBlender(int blender)
    {
        this.blender = blender;
    }
    public void SetAlpha(float alpha)
    {
        Color color = Look.color;
        color.a = alpha;
        Look.color = color;
    }
    public void SetSprites(Sprite[] sprites, int order)
    {
        this.sprites = sprites;
        if (sprites.Length > 0)
        {
            Look.sprite = sprites[0];
        }
        SetLayer(order);
    }
    public void SetAnimation(int count, int frames)
    {
        // The count is capped at the number of sprites so the index frame / animationFrame %
        // animationCount in Move stays valid; call SetSprites before this.
        animationCount = Mathf.Min(count, sprites.Length);
        animationFrame = frames;
    }
    public void SetSpinSpeed(float spinSpeed)
    {
        this.spinSpeed = spinSpeed;
    }
    public void SetLayer(int order)
    {
        Look.sortingOrder = order;
    }
    public virtual void Restart()
    {
        // Speed, angle, sprites and blender are left as they were; only the motion modifiers,
        // counters and flags go back to their starting values.
        acceleration = 0;
        angularVelocity = 0;
        maxSpeed = float.PositiveInfinity;
        minSpeed = float.NegativeInfinity;
        frame = 0;
        spin = 0;
        settingFlag = false;
        deletedFlag = false;
        // Applying the current angle here keeps a reused bullet from showing its old rotation
        // until its first Move.
        Turn();
    }
    public virtual void DeleteBullet()
    {
        deletedFlag = true;
        // settingFlag doubles as the free mark: PlayerController.Shot reuses bullets that have it
        // set, and the subclasses skip hit checks while it is set.
        settingFlag = true;
        gameObject.SetActive(false);
    }
    protected bool Paused()
    {
        return allManager != null && allManager.pauseFlag;
    }
    protected virtual void Update()
    {
        if (!Paused())
        {
            Move();
        }
    }
    protected void Move()
    {
        // Clamping applies even when acceleration is negative; with the default infinite limits
        // speed is unbounded.
        speed = Mathf.Clamp(speed + acceleration, minSpeed, maxSpeed);
        angle += angularVelocity;
        SetPosition(GetPositionX() + speed * stage.Cos(angle), GetPositionY() + speed * stage.Sin(angle));
        frame++;
        spin += spinSpeed;
        if (animationCount > 1 && animationFrame > 0)
        {
            // Example: with animationFrame 4 and animationCount 3, frames 1-3 show sprite 0,
            // frames 4-7 sprite 1, frames 8-11 sprite 2, and frame 12 wraps back to sprite 0.
            Look.sprite = sprites[frame / animationFrame % animationCount];
        }
        Turn();
        float x = GetPositionX();
        float y = GetPositionY();
        // The field 32-415 by 32-463 is widened by size plus 32 on every side; with size 8 a
        // bullet is removed once x < -8 or x > 455.
        float margin = size + 32;
        if (x < 32 - margin || x > 415 + margin || y < 32 - margin || y > 463 + margin)
        {
            DeleteBullet();
        }
    }
    private void Turn()
    {
        // With angleFixed the sprite ignores its heading and only spins; otherwise it is rotated
        // by -angle - 90 degrees plus the accumulated spin.
        transform.rotation = Quaternion.Euler(0, 0, (angleFixed ? 0 : -angle - 90) + spin);
    }
}
