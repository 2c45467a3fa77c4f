/*
 * Steers the player in Basic's frame on each unpaused frame, fires reusable shots, resolves shot
 * hits on the stage's enemies, and handles bombs, misses and continues. Lives and bombs start at
 * 3, and pieces collect into whole ones three at a time. ShowCounts writes both counts to the
 * stage's texts after each change. When Hit runs the lives out it starts AllManager's GameOver.
 * The Continue coroutine then watches gameoverFlag and restores 3 lives and 3 bombs if the
 * continue counter rose in the meantime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : Basic
{
    public StageBasic stage;
    private int players = 3;
    private int bombs = 3;
    private int playerPieces;
    private int bombPieces;
    private int invincibleFrame;
    private int shotFrame;
    private readonly List<Bullet> shots = new List<Bullet>();

    void Start()
    {
        SetSize(3f);
        ShowCounts();
    }

    void Update()
    {
        AllManager allManager = stage.allManager;
        if (allManager == null || allManager.pauseFlag)
        {
            return;
        }
        if (invincibleFrame > 0)
        {
            invincibleFrame--;
        }
        // Holding key slot 3 on either binding gives speed 2 instead of 4.5.
        float speed = Key(allManager, 3, false) ? 2f : 4.5f;
        float moveX = Input.GetAxis("Horizontal");
        float moveY = -Input.GetAxis("Vertical");
        if (moveX != 0 && moveY != 0)
        {
            // Diagonal input is scaled by about 1/sqrt(2), so at full input 4.5 becomes about 3.18
            // per axis and the overall speed stays 4.5.
            speed *= 0.7071f;
        }
        // The player is clamped to 32-415 by 32-463, the same field that Bullet.Move widens for
        // its deletion bounds.
        SetPosition(Mathf.Clamp(GetPositionX() + moveX * speed, 32, 415), Mathf.Clamp(GetPositionY() + moveY * speed, 32, 463));
        // shotFrame counts every frame and resets only on firing, so a held key fires a pair every
        // fourth frame, and a fresh press after a pause of four or more frames fires at once.
        shotFrame++;
        if (Key(allManager, 0, false) && shotFrame >= 4)
        {
            shotFrame = 0;
            Shot(allManager, -8);
            Shot(allManager, 8);
        }
        // Each active shot damages at most one enemy per frame and is then freed for reuse.
        foreach (Bullet shot in shots)
        {
            if (shot.settingFlag)
            {
                continue;
            }
            foreach (Enemy enemy in stage.enemies)
            {
                if (enemy != null && !enemy.invincible && stage.GetDistance(shot, enemy) < shot.size + enemy.size)
                {
                    enemy.Damage(40);
                    allManager.ScoreAdd(10);
                    shot.DeleteBullet();
                    break;
                }
            }
        }
        // The bomb key counts only on the frame it goes down. A bomb costs one stock, clears
        // stage.spellCardGetFlag and gives at least 180 invincible frames without shortening a
        // longer spell. It also clears bullets around the player and deals 2000 through Damage,
        // which invincible enemies ignore, to each enemy without BombBarrier.
        if (Key(allManager, 1, true) && bombs > 0)
        {
            bombs--;
            allManager.bombCount++;
            stage.spellCardGetFlag = false;
            invincibleFrame = Mathf.Max(invincibleFrame, 180);
            stage.BulletClear(GetPositionX(), GetPositionY(), false, 15, 60);
            foreach (Enemy enemy in stage.enemies)
            {
                if (enemy != null && !enemy.BombBarrier)
                {
                    enemy.Damage(2000);
                }
            }
            ShowCounts();
        }
    }

    private bool Key(AllManager allManager, int key, bool down)
    {
        // Both binding rows of keyConfig are checked, so either key bound to a slot works; down
        // asks for a press on this frame rather than a held key.
        for (int c = 0; c < 2; c++)
        {
            if (down ? Input.GetKeyDown(allManager.keyConfig[c, key]) : Input.GetKey(allManager.keyConfig[c, key]))
            {
                return true;
            }
        }
        return false;
    }

    private void Shot(AllManager allManager, float offsetX)
    {
        // Reuses the first shot with settingFlag set, which DeleteBullet raises, and instantiates
        // only when none is free, so the list grows to the largest number of shots alive at one
        // time.
        Bullet shot = shots.Find(s => s.settingFlag);
        if (shot == null)
        {
            shot = Instantiate(stage.defaultPlayer, transform.position, Quaternion.identity).GetComponent<Bullet>();
            shots.Add(shot);
        }
        // DeleteBullet left the object inactive, so it is switched back on before reuse.
        shot.gameObject.SetActive(true);
        shot.allManager = allManager;
        shot.player = this;
        shot.stage = stage;
        shot.bulletId = 0;
        // Restart must come before position, speed and angle because it resets the motion
        // modifiers; the shot starts 8 to one side and 16 above the player.
        shot.Restart();
        shot.SetPosition(GetPositionX() + offsetX, GetPositionY() - 16);
        shot.SetSpeed(12f);
        shot.SetAngle(270f);
    }

    public int GetPlayers()
    {
        return players;
    }

    public int GetBombs()
    {
        return bombs;
    }

    public void Hit()
    {
        AllManager allManager = stage.allManager;
        // Misses are ignored during the 120 invincible frames that follow each miss, and while the
        // game is paused.
        if (invincibleFrame > 0 || allManager.pauseFlag)
        {
            return;
        }
        allManager.shotCount++;
        players--;
        stage.spellCardGetFlag = false;
        invincibleFrame = 120;
        ShowCounts();
        if (players <= 0)
        {
            // The counter's current value is passed to Continue so a later rise shows that the
            // player chose to continue.
            allManager.StartCoroutine(allManager.GameOver());
            StartCoroutine(Continue(allManager, allManager.continueCounter));
        }
    }

    private IEnumerator Continue(AllManager allManager, int continueCounter)
    {
        // Waits for the game over to begin and then to end; only if continueCounter grew during it
        // are lives and bombs refilled.
        while (!allManager.gameoverFlag)
        {
            yield return null;
        }
        while (allManager.gameoverFlag)
        {
            yield return null;
        }
        if (allManager.continueCounter > continueCounter)
        {
            players = 3;
            bombs = 3;
            ShowCounts();
        }
    }

    public void AddBomb(bool piece)
    {
        // A whole item adds one at once and leaves the pieces as they were. A piece adds one on
        // the third piece, and %= 3 then sets the pieces back to 0.
        if (!piece || ++bombPieces == 3)
        {
            bombs++;
            bombPieces %= 3;
        }
        ShowCounts();
    }

    public void AddPlayer(bool piece)
    {
        if (!piece || ++playerPieces == 3)
        {
            players++;
            playerPieces %= 3;
        }
        ShowCounts();
    }

    private void ShowCounts()
    {
        // Shows, for example, 2 (1/3) while one piece is held, or just 2 with none.
        stage.players.GetComponent<Text>().text = players + (playerPieces > 0 ? " (" + playerPieces + "/3)" : "");
        stage.bombs.GetComponent<Text>().text = bombs + (bombPieces > 0 ? " (" + bombPieces + "/3)" : "");
    }
}
