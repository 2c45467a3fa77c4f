/*
 * An enemy bullet that first waits for wait frames without moving while it shows a tinted spawn
 * effect. After that it moves like Bullet and checks the player each frame. Inside the two summed
 * sizes it calls player.Hit. Within 16 more it counts one graze, and only once per Restart.
 */
using UnityEngine;

public class Bullet_Enemy : Bullet
{
    public int bulletIndex;
    public int bulletTag;
    public int wait;
    public int waitColor;
    private bool grazed;
    private GameObject effect;
    public override void Restart()
    {
        base.Restart();
        wait = 0;
        grazed = false;
        ShowEffect(false);
    }
    protected override void Update()
    {
        if (Paused())
        {
            return;
        }
        if (wait > 0)
        {
            ShowEffect(true);
            wait--;
            return;
        }
        ShowEffect(false);
        Move();
        if (settingFlag || player == null)
        {
            return;
        }
        float distance = stage.GetDistance(this, player);
        // A hit is checked first, so a frame that hits never also counts a graze.
        if (distance < size + player.size)
        {
            player.Hit();
        }
        else if (!grazed && distance < size + player.size + 16)
        {
            grazed = true;
            stage.AddGraze();
        }
    }
    private void ShowEffect(bool show)
    {
        // The effect is instantiated as a child the first time it is shown and then reused.
        // waitColor picks a colour cyclically; for example, 5 with three colours gives index 2.
        if (show && effect == null && stage != null && stage.waitEffect != null)
        {
            effect = Instantiate(stage.waitEffect, transform.position, Quaternion.identity, transform);
        }
        if (effect == null)
        {
            return;
        }
        effect.SetActive(show);
        SpriteRenderer effectLook = effect.GetComponent<SpriteRenderer>();
        if (show && effectLook != null)
        {
            effectLook.color = stage.waitEffectColor[waitColor % stage.waitEffectColor.Length];
        }
    }
}
