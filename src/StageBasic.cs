/*
 * Shared base for stage scripts. It owns the enemy and bullet pools, spawns or recycles items and
 * bullets, runs the spell card timer, clears bullets in an expanding ring and hands its state to
 * the next stage. Game logic uses actual coordinates, which Actual2Unity converts at 32 per Unity
 * unit before anything is placed. Start needs the tagged GameController and then launches the
 * TimeCount coroutine, which updates the timer from spellFrame each frame. Bullets are parented
 * under this object so BulletDestroy can walk its children, and StageChange passes the pools and
 * player on before destroying this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public abstract class StageBasic : MonoBehaviour
{
    public PlayerController player;
    /// <summary>
    /// Returned by CreateBullet in place of a new bullet once bulletCount exceeds 2047, and skipped
    /// by BulletDestroy.
    /// </summary>
    protected Bullet lastBullet = null;
    /// <summary>
    /// Returned by CreateEnemy when all 256 enemy slots are taken; StageChange moves it to the next
    /// stage.
    /// </summary>
    protected Enemy lastEnemy = null;
    public GameObject defaultItem;
    public GameObject defaultBullet;
    public GameObject defaultLaser;
    public GameObject defaultPlayer;
    public GameObject defaultEnemy;
    public GameObject defaultBoss;
    public Transform itemHolder;
    public Transform laserHolder;
    public GameObject waitEffect;
    public readonly Color[] waitEffectColor =
    {
        Color.red,//赤：通常弾　115
        new Color(1f, 0.5f, 0f),//橙：ビッグ弾　54
        Color.yellow,//黄：電撃弾　10
        Color.green,//緑：私服服弾　11
        Color.cyan,//水：ナイフ弾　39
        Color.blue,//青：札束弾・ボタン　62
        Color.magenta,//紫：空弾　19
        Color.white//白：私服服ビック弾　41
    };
    protected const int TOPPOSITION = 32;
    protected const int UNDERPOSITION = 463;
    protected const int LEFTPOSITION = 32;
    protected const int RIGHTPOSITION = 415;
    /// <summary>
    /// Fixed-size pools filled from index 0 upward; CreateBullet and CreateEnemy treat the first
    /// null slot as the end of the used range.
    /// </summary>
    public Enemy[] enemies = new Enemy[256];
    public Bullet_Enemy[] bullets = new Bullet_Enemy[2048];
    public Laser_Enemy[] lasers = new Laser_Enemy[256];
    /// <summary>
    /// Compared against the 2048-slot bullet pool; above 2047, no bullet is created or reused.
    /// </summary>
    public int bulletCount = 0;
    public AllManager allManager;
    public GameObject canvas;
    protected string displayTime = "0.0";
    /// <summary>
    /// Spell timer in frames at 60 per second; a negative value means no timer is shown.
    /// </summary>
    protected int spellFrame = -1;
    public int spellCardNumber = -1;
    public Transform stgCanvas;
    public Transform gaugeCanvas;
    public System.Collections.ArrayList work = new System.Collections.ArrayList();
    [SerializeField]
    private BulletDataBase bulletDataBase;
    [SerializeField]
    private StageDataBase stageDataBase;
    /// <summary>
    /// Each row holds score, bomb flag, player flag and piece flag, with 1 meaning set. CreateItem
    /// picks the row from the wrapped sprite index, adding 8 for bullet id 58.
    /// </summary>
    private readonly int[,] itemScores =
    {
        {100,0,0,0 },
        {1000,1,0,0 },
        {5000,0,0,0 },
        {10000,0,0,0},
        {500,0,0,0},
        {100,0,0,0},
        {500,0,0,0},
        {1000,0,0,0 },
        {1000,0,0,0},
        {2000,0,0,0},
        {1000,0,1,1 },
        {1000,0,1,0 },
        {1000,1,0,1 },
        {1000,1,0,0 }
    };
    [SerializeField]
    protected GameObject black;
    public bool timeStopFlag;
    public GameObject spellTime;
    public GameObject players;
    public GameObject bombs;
    public GameObject scores;
    public GameObject[] difficulty;
    public GameObject highScores;
    public GameObject grazes;
    public GameObject totalGrazes;
    public GameObject spellCard;
    public GameObject cardBack;
    public bool laserDeleteFlag;
    public bool spellCardGetFlag;
    public bool timeoutFlag;
    public int spellCardGraze = 0;
    public StageBasic nextStage;
    protected virtual void Start()
    {
        // Without a tagged GameController nothing below could be wired, so the scene switches to
        // StartScene instead.
        if (GameObject.FindGameObjectWithTag("GameController") == null)
        {
            SceneManager.LoadScene("StartScene");
            return;
        }
        canvas = GameObject.FindGameObjectWithTag("Canvas");
        allManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<AllManager>();
        // The got counter restarts at zero on each stage Start. The label shows it against the
        // spellCardTable entry for the current spellCard, so 0 of 10 renders as 00 / 10 with the
        // total in yellow.
        allManager.gotSpellCard = 0;
        spellCard.GetComponent<Text>().text = allManager.gotSpellCard.ToString("00") + " / <color=#FF0>" + allManager.spellCardTable[allManager.spellCard].ToString("00") + "</color>";
        StartCoroutine(TimeCount());
    }
    protected IEnumerator TimeCount()
    {
        Text timeText = spellTime.GetComponent<Text>();
        while (true)
        {
            // While spellFrame is negative, the label stays hidden and the coroutine idles here
            // until SetTime gives it a value.
            if (spellFrame < 0)
            {
                spellTime.SetActive(false);
                while (spellFrame < 0)
                {
                    yield return null;
                }
            }
            spellTime.SetActive(true);
            // When the player is above actual Y 123, the label is drawn at one-third opacity;
            // otherwise it is opaque.
            if (player.GetPositionY() < 123)
            {
                timeText.color = new Color(1, 1, 1, 0.33f);
            }
            else
            {
                timeText.color = new Color(1, 1, 1, 1);
            }
            if (!timeStopFlag)
            {
                spellFrame -= 1;
                // Countdown ticks play effect 14 on frames 300, 240, 180, 120 and 60, which are
                // the last five seconds.
                if (spellFrame <= 300 && spellFrame > 0 && spellFrame % 60 == 0)
                {
                    allManager.soundController.PlaySoundEffect(14);
                }
            }
            // Integer division gives seconds and tenths. For 754 frames, 754/60 = 12 and 754/6 =
            // 125, whose last digit is 5, so the label shows 12.5.
            displayTime = Mathf.FloorToInt(spellFrame / 60).ToString() + "." + (Mathf.FloorToInt(spellFrame / 6) % 10).ToString();
            timeText.text = displayTime;
            yield return null;
            // Holding here while paused stops the counter from decrementing during a pause.
            while (allManager.pauseFlag)
            {
                yield return null;
            }
        }
    }
    public void SetTime(float spellTime)
    {
        // Converts seconds to frames at 60 per second: 30.5 becomes 1830.
        spellFrame = Mathf.FloorToInt(spellTime * 60);
    }
    public Bullet CreateItem(float positionX, float positionY, int bulletId, int spriteId)
    {
        float[] positions = Actual2Unity(positionX, positionY);
        GameObject newObj;
        BulletNatureData bulletData = bulletDataBase.GetBulletDataLists()[bulletId];
        // The sprite index wraps at the list size, so 7 with 5 sprites becomes 2.
        spriteId %= bulletData.GetSpriteLists().Count;
        int itemStatusId = spriteId;
        // Bullet id 58 uses rows 8 to 13 of itemScores, so its wrapped sprite index must be below
        // 6 to stay inside the 14 rows. Sprite 2 gives row 10: 1000 points, with the player and
        // piece flags set.
        if (bulletId == 58)
        {
            itemStatusId += 8;
        }
        int score = itemScores[itemStatusId, 0];
        bool bombItem = (itemScores[itemStatusId, 1] == 1);
        bool playerItem = (itemScores[itemStatusId, 2] == 1);
        bool pieceFlag = (itemScores[itemStatusId, 3] == 1);
        // The first child found with settingFlag set is reused instead of instantiating a new
        // item.
        foreach (Transform child in itemHolder)
        {
            if (child.GetComponent<Bullet>().settingFlag)
            {
                newObj = child.gameObject;
                newObj.transform.SetPositionAndRotation(new Vector2(positions[0], positions[1]), Quaternion.identity);
                Item item = BulletSetting(newObj, 0f, 0f, bulletId, bulletData, spriteId).gameObject.GetComponent<Item>();
                item.score = score;
                item.bombItem = bombItem;
                item.playerItem = playerItem;
                item.pieceFlag = pieceFlag;
                return item;
            }
        }
        // No reusable item exists, so a new one is created under itemHolder, where later calls can
        // find it for reuse.
        newObj = Instantiate(defaultItem, new Vector2(positions[0], positions[1]), Quaternion.identity, itemHolder);
        {
            Item item = BulletSetting(newObj, 0f, 0f, bulletId, bulletData, spriteId).gameObject.GetComponent<Item>();
            item.score = score;
            item.bombItem = bombItem;
            item.playerItem = playerItem;
            item.pieceFlag = pieceFlag;
            return item;
        }
    }
    public Bullet CreateBullet(float positionX, float positionY, float speed, float angle, int bulletId, int spriteId)
    {
        float[] positions = Actual2Unity(positionX, positionY);
        GameObject newObj;
        Bullet_Enemy bullet_Enemy;
        BulletNatureData bulletData = bulletDataBase.GetBulletDataLists()[bulletId];
        // With a full pool, the caller gets lastBullet re-activated instead of a fresh bullet.
        if (bulletCount > 2047)
        {
            lastBullet.gameObject.SetActive(true);
            return lastBullet;
        }
        int i = 0;
        // The scan stops at the first null slot, which ends the filled part. It reuses the first
        // earlier bullet whose settingFlag marks it free, and stores the slot index back on the
        // bullet.
        for (; i < 2048; i++)
        {
            if (bullets[i] == null)
            {
                break;
            }
            if (bullets[i].settingFlag)
            {
                newObj = bullets[i].gameObject;
                newObj.transform.SetPositionAndRotation(new Vector2(positions[0], positions[1]), Quaternion.identity);
                bullet_Enemy = BulletSetting(newObj, speed, angle, bulletId, bulletData, spriteId).gameObject.GetComponent<Bullet_Enemy>();
                bullets[i] = bullet_Enemy;
                bullet_Enemy.bulletIndex = i;
                return bullet_Enemy;
            }
        }
        // New bullets become children of this stage object, the set BulletDestroy walks, and take
        // the first null slot found by the scan.
        newObj = Instantiate(defaultBullet, new Vector2(positions[0], positions[1]), Quaternion.identity, this.gameObject.transform);
        bullet_Enemy = BulletSetting(newObj, speed, angle, bulletId, bulletData, spriteId).gameObject.GetComponent<Bullet_Enemy>();
        bullet_Enemy.wait = 0;
        bullets[i] = bullet_Enemy;
        bullet_Enemy.bulletIndex = i;
        return bullet_Enemy;
    }
    /// <summary>
    /// Uses the same pooling as the overload above, but the bullet also gets waitTime and
    /// waitColor, whether reused or newly created.
    /// </summary>
    public Bullet CreateBullet(float positionX, float positionY, float speed, float angle, int bulletId, int spriteId, int waitTime, int waitColor)
    {
        float[] positions = Actual2Unity(positionX, positionY);
        GameObject newObj;
        Bullet_Enemy bullet_Enemy;
        BulletNatureData bulletData = bulletDataBase.GetBulletDataLists()[bulletId];
        if (bulletCount > 2047)
        {
            lastBullet.gameObject.SetActive(true);
            return lastBullet;
        }
        int i = 0;
        for (; i < 2048; i++)
        {
            if (bullets[i] == null)
            {
                break;
            }
            if (bullets[i].settingFlag)
            {
                newObj = bullets[i].gameObject;
                newObj.transform.SetPositionAndRotation(new Vector2(positions[0], positions[1]), Quaternion.identity);
                bullet_Enemy = BulletSetting(newObj, speed, angle, bulletId, bulletData, spriteId).gameObject.GetComponent<Bullet_Enemy>();
                bullet_Enemy.wait = waitTime;
                bullet_Enemy.waitColor = waitColor;
                bullets[i] = bullet_Enemy;
                bullet_Enemy.bulletIndex = i;
                return bullet_Enemy;
            }
        }
        // Every slot was filled and none was free, so lastBullet stands in for a new bullet.
        if (i > 2047)
        {
            lastBullet.gameObject.SetActive(true);
            return lastBullet;
        }
        newObj = Instantiate(defaultBullet, new Vector2(positions[0], positions[1]), Quaternion.identity, this.gameObject.transform);
        bullet_Enemy = BulletSetting(newObj, speed, angle, bulletId, bulletData, spriteId).gameObject.GetComponent<Bullet_Enemy>();
        bullet_Enemy.wait = waitTime;
        bullet_Enemy.waitColor = waitColor;
        bullets[i] = bullet_Enemy;
        bullet_Enemy.bulletIndex = i;
        return bullet_Enemy;
    }
    public Bullet CreateLaser(float positionX, float positionY, float speed, float angle, int bulletId, int spriteId, float length, float width, int shape, int duration, int waitTime, int feedoutTime)
    {
        float[] positions = Actual2Unity(positionX, positionY);
        GameObject newObj;
        BulletNatureData bulletData = bulletDataBase.GetBulletDataLists()[bulletId];
        // Lasers are always instantiated under laserHolder, with no pool reuse and no entry in the
        // lasers array.
        newObj = Instantiate(defaultLaser, new Vector2(positions[0], positions[1]), Quaternion.identity, laserHolder.gameObject.transform);
        Laser_Enemy laser_Enemy = BulletSetting(newObj, speed, angle, bulletId, bulletData, spriteId).gameObject.GetComponent<Laser_Enemy>();
        // Width is passed before length, the reverse of this method's parameter order.
        laser_Enemy.SetShape(width, length, shape);
        laser_Enemy.feedoutTime = feedoutTime;
        laser_Enemy.SetTime(duration);
        laser_Enemy.wait = waitTime;
        return laser_Enemy;
    }
    protected Bullet BulletSetting(GameObject newObj, float speed, float angle, int bulletId, BulletNatureData bulletData, int spriteId)
    {
        // Shared setup for items, bullets and lasers. It activates the object, links it to this
        // stage, the manager and the player, and copies the data asset's look and motion; Restart
        // runs last, once everything is set.
        newObj.SetActive(true);
        Bullet bullet = newObj.GetComponent<Bullet>();
        bullet.bulletId = bulletId;
        bullet.allManager = allManager;
        bullet.player = player;
        bullet.stage = this;
        bullet.SetSpeed(speed);
        bullet.SetAngle(angle);
        bullet.SetSize(bulletData.size);
        bullet.SetBlender(bulletData.blender);
        bullet.SetAlpha(bulletData.alpha);
        bullet.angleFixed = bulletData.angleFixed;
        // Animation frames take consecutive sprites starting at spriteId and wrap around: 3 frames
        // from index 3 of 4 sprites gives 3, 0, 1.
        Sprite[] sprites = new Sprite[bulletData.animation];
        for (int i = 0; i < bulletData.animation; i++)
        {
            spriteId %= bulletData.GetSpriteLists().Count;
            sprites[i] = bulletData.GetSpriteLists()[spriteId];
            spriteId++;
        }
        bullet.SetSprites(sprites, bulletData.orderInLayer);
        bullet.SetAnimation(bulletData.animation, bulletData.animationFrame);
        bullet.SetSpinSpeed(bulletData.spinSpeed);
        bullet.Restart();
        return bullet;
    }
    public Enemy CreateEnemy(float positionX, float positionY, int id, bool isBoss)
    {
        float[] positions = Actual2Unity(positionX, positionY);
        StageNatureData stageData = stageDataBase.GetStageDataLists()[id];
        // Bosses and normal enemies differ only in prefab. Both take the first free of the 256
        // slots and are not parented to the stage.
        if (isBoss)
        {
            for (int i = 0; i < enemies.Length; i++)
            {
                if (enemies[i] == null)
                {
                    GameObject newObj = Instantiate(defaultBoss, new Vector2(positions[0], positions[1]), Quaternion.identity);
                    newObj.GetComponent<SpriteRenderer>().sprite = stageData.enemySprite;
                    Enemy enemy = newObj.GetComponent<Enemy>();
                    enemy.allManager = allManager;
                    enemy.stage = this;
                    enemy.player = player;
                    // Position is set again in actual coordinates, while Instantiate above used
                    // the converted Unity ones.
                    enemy.SetPosition(positionX, positionY);
                    enemy.maxPoint = stageData.maxPoint;
                    // The enemy starts at the stage data's maximum, so nowPoint equals maxPoint.
                    enemy.nowPoint = stageData.maxPoint;
                    enemies[i] = enemy;
                    return enemy;
                }
            }
        }
        else
        {
            for (int i = 0; i < enemies.Length; i++)
            {
                if (enemies[i] == null)
                {
                    GameObject newObj = Instantiate(defaultEnemy, new Vector2(positions[0], positions[1]), Quaternion.identity);
                    newObj.GetComponent<SpriteRenderer>().sprite = stageData.enemySprite;
                    Enemy enemy = newObj.GetComponent<Enemy>();
                    enemy.allManager = allManager;
                    enemy.stage = this;
                    enemy.player = player;
                    enemy.SetPosition(positionX, positionY);
                    enemy.maxPoint = stageData.maxPoint;
                    enemy.nowPoint = stageData.maxPoint;
                    enemies[i] = enemy;
                    return enemy;
                }
            }
        }
        // With every slot occupied, no enemy is made and lastEnemy is returned instead.
        return lastEnemy;
    }
    public void AllBulletClear(float centerX, float centerY)
    {
        // Full-screen clear: the radius grows by 15 per frame for 120 frames, reaching 1800 actual
        // units, and cleared bullets turn into items.
        StartCoroutine(BulletDestroy(centerX, centerY, true, 15, 120));
    }
    public void BulletClear(float centerX, float centerY, bool changeItem, int frameWidth, int frame)
    {
        StartCoroutine(BulletDestroy(centerX, centerY, changeItem, frameWidth, frame));
    }
    private IEnumerator BulletDestroy(float centerX, float centerY, bool changeItem, int frameWidth, int frame)
    {
        float width = 0;
        // The radius starts at 0 and grows by frameWidth after each yielded frame, so the first
        // sweep already uses frameWidth.
        for (int i = 0; i < frame; i++)
        {
            yield return null;
            width += frameWidth;
            if (bullets[1] != null)
            {
                foreach (Transform child in this.gameObject.transform)
                {
                    if (!child.GetComponent<Bullet>().deletedFlag)
                    {
                        Bullet_Enemy bullet_Enemy = child.GetComponent<Bullet_Enemy>();
                        float bulletX = bullet_Enemy.GetPositionX();
                        float bulletY = bullet_Enemy.GetPositionY();
                        float deltaX = bulletX - centerX;
                        float deltaY = bulletY - centerY;
                        float distance = Mathf.Sqrt(deltaX * deltaX + deltaY * deltaY);
                        // bulletTag is overwritten with the floored distance to the centre, which
                        // the radius test uses. A bullet at 29.7 is cleared once width reaches 30;
                        // lastBullet is skipped.
                        bullet_Enemy.bulletTag = Mathf.FloorToInt(distance);
                        if (bullet_Enemy.bulletTag < width && bullet_Enemy != lastBullet)
                        {
                            bullet_Enemy.wait = 0;
                            bullet_Enemy.DeleteBullet();
                            if (changeItem)
                            {
                                // An item with id 57 and sprite 5 appears only if DeleteBullet
                                // actually set deletedFlag.
                                if (bullet_Enemy.deletedFlag)
                                    CreateItem(bulletX, bulletY, 57, 5).SetLayer(48);
                            }
                        }
                    }
                }
            }
        }
        // After the sweep, laserDeleteFlag stays raised for exactly one frame and then drops.
        laserDeleteFlag = true;
        yield return null;
        laserDeleteFlag = false;
    }
    protected void StageChange()
    {
        // With no following stage, the run ends through allManager.Clear.
        if (nextStage == null)
        {
            allManager.Clear();
            return;
        }
        // The next stage receives the player, canvas, manager and both pools, and becomes the
        // manager's current stage. lastEnemy must be non-null here because its stage is
        // reassigned.
        nextStage.player = player;
        nextStage.canvas = canvas;
        nextStage.allManager = allManager;
        nextStage.gameObject.SetActive(true);
        allManager.stage = nextStage.gameObject;
        lastEnemy.stage = nextStage;
        nextStage.lastEnemy = lastEnemy;
        nextStage.bullets = bullets;
        nextStage.enemies = enemies;
        player.stage = nextStage;
        // This object is destroyed only after every reference has been pointed at the next stage.
        Destroy(this.gameObject);
    }
    public void AddGraze()
    {
        allManager.soundController.PlaySoundEffect(2);
        // Each graze counts toward both the spell card and total counters and adds 100 points.
        allManager.graze += 1;
        spellCardGraze += 1;
        grazes.GetComponent<ScoreDisplay>().ChangeScore(spellCardGraze);
        totalGrazes.GetComponent<ScoreDisplay>().ChangeScore(allManager.graze);
        allManager.ScoreAdd(100);
    }
    public void AddSpellCard()
    {
        allManager.gotSpellCard += 1;
        // Uses the same label format as Start: 3 got of 10 shows 03 / 10, with the total in yellow
        // rich text.
        spellCard.GetComponent<Text>().text = allManager.gotSpellCard.ToString("00") + " / <color=#FF0>" + allManager.spellCardTable[allManager.spellCard].ToString("00") + "</color>";
    }
    public int getSpellFrame()
    {
        return spellFrame;
    }
    /// <summary>
    /// Uses 32 actual units per Unity unit, with the origin shifted so actual (320, 240) is Unity
    /// (0, 0) and actual Y points down. Actual2Unity is the exact inverse, so actual (0, 0) becomes
    /// (-10, 7.5).
    /// </summary>
    protected float[] Unity2Actual(float unityX, float unityY)
    {
        float actualX = (unityX + 10) * 32;
        float actualY = (7.5f - unityY) * 32;
        return new float[] { actualX, actualY };
    }
    protected float[] Actual2Unity(float actualX, float actualY)
    {
        float unityX = actualX / 32 - 10;
        float unityY = 7.5f - actualY / 32;
        return new float[] { unityX, unityY };
    }
    public float Atan2(float y, float x)
    {
        // Returns degrees, so Atan2(1, 0) is 90; Sin and Cos below also take degrees.
        return Mathf.Atan2(y, x) * Mathf.Rad2Deg;
    }
    public float Sin(float f)
    {
        return Mathf.Sin(f * Mathf.PI / 180);
    }
    public float Cos(float f)
    {
        return Mathf.Cos(f * Mathf.PI / 180);
    }
    public float GetDistance(Basic obj1, Basic obj2)
    {
        // Plain Euclidean distance between the two objects' positions.
        return Mathf.Sqrt(Mathf.Pow(Mathf.Abs(obj1.GetPositionX() - obj2.GetPositionX()), 2) + Mathf.Pow(Mathf.Abs(obj1.GetPositionY() - obj2.GetPositionY()), 2));
    }
    public float Random(float min, float max)
    {
        return UnityEngine.Random.Range(min, max);
    }
}
