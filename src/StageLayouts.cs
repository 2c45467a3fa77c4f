/*
 * Builds the main stage scene in code: a canvas with pause and ranking panels, a Stage1 object
 * tagged StartStage, the player, and template objects for shots, bullets, items, lasers, enemies
 * and the boss under an inactive Prefabs holder. UI texts for spell time, players, bombs, scores,
 * grazes, difficulty and the spell card are created and handed to the stage. A bullet database and
 * an enemy database are filled here and set on the stage's fields by name through Host.SetField.
 * Sprites are blank and carry only a name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The main stage's layout.
public static class StageLayouts
{
    public static void MainStage()
    {
        GameObject canvas = Layouts.Canvas();
        MenuLayouts.AddPause(canvas);
        RankingLayouts.AddRankingSet(canvas);
        Transform ui = canvas.transform;
        Transform prefabs = new GameObject("Prefabs").transform;
        // The templates parented here are inactive in the hierarchy while the holder is inactive,
        // so coroutines started on them do not run.
        prefabs.gameObject.SetActive(false);
        GameObject stageObject = new GameObject("Stage");
        stageObject.tag = "StartStage";
        Stage1 stage = stageObject.AddComponent<Stage1>();
        // The player sits at the scene root, not among the templates, and is linked both ways with
        // the stage.
        stage.player = SpriteObject(null, "Player", typeof(PlayerController)).GetComponent<PlayerController>();
        stage.player.stage = stage;
        stage.player.SetPosition(223f, 400f);
        stage.defaultPlayer = SpriteObject(prefabs, "PlayerShot", typeof(Bullet));
        stage.defaultPlayer.GetComponent<Bullet>().SetSize(6f);
        stage.defaultBullet = SpriteObject(prefabs, "Bullet", typeof(Bullet_Enemy));
        stage.defaultItem = SpriteObject(prefabs, "Item", typeof(Item));
        stage.defaultLaser = SpriteObject(prefabs, "Laser", typeof(Laser_Enemy));
        stage.defaultEnemy = SpriteObject(prefabs, "Enemy", typeof(Enemy));
        stage.defaultBoss = SpriteObject(prefabs, "Boss", typeof(Enemy));
        stage.defaultBoss.GetComponent<Enemy>().isBoss = true;
        stage.defaultBoss.GetComponent<Enemy>().SetSize(24f);
        stage.waitEffect = SpriteObject(prefabs, "WaitEffect", null);
        stage.itemHolder = new GameObject("Items").transform;
        stage.laserHolder = new GameObject("Lasers").transform;
        stage.spellTime = Layouts.Text(ui, "SpellTime").gameObject;
        stage.players = Layouts.Text(ui, "Players").gameObject;
        stage.bombs = Layouts.Text(ui, "Bombs").gameObject;
        stage.scores = Score(ui, "Score");
        stage.highScores = Score(ui, "HighScore");
        stage.grazes = Score(ui, "Graze");
        stage.totalGrazes = Score(ui, "TotalGraze");
        string[] names = { "Easy", "Normal", "Hard", "Lunatic" };
        // Four labels share the name Difficulty; Stage1 turns on only the one at the chosen
        // difficulty index.
        stage.difficulty = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            stage.difficulty[i] = Layouts.Text(ui, "Difficulty", names[i]).gameObject;
            stage.difficulty[i].SetActive(false);
        }
        stage.spellCard = Layouts.Text(ui, "SpellCard").gameObject;
        stage.cardBack = Layouts.Text(ui, "CardBack").gameObject;
        stage.cardBack.SetActive(false);
        stage.gaugeCanvas = Layouts.Child(ui, "GaugeCanvas").transform;
        Layouts.Image(stage.gaugeCanvas, "BossGauge").gameObject.SetActive(false);
        BulletDataBase bullets = ScriptableObject.CreateInstance<BulletDataBase>();
        int[] ids = { 0, 1, 7, 8, 14, 15, 18, 25, 31, 57, 58 };
        float[] sizes = { 6, 3, 8, 5, 3, 4, 4, 4, 4, 8, 8 };
        // Slots 0 to 58 are filled with null first so a bullet id can index the list directly; ids
        // not listed below stay null.
        for (int id = 0; id <= 58; id++)
        {
            bullets.GetBulletDataLists().Add(null);
        }
        // ids[i] pairs with sizes[i] by position, so id 7 gets size 8 and id 14 gets size 3.
        for (int i = 0; i < ids.Length; i++)
        {
            BulletNatureData data = ScriptableObject.CreateInstance<BulletNatureData>();
            data.size = sizes[i];
            data.alpha = 1f;
            data.animation = 1;
            data.animationFrame = 1;
            // Bullet 58 gets six blank sprites, every other listed id eight.
            for (int j = 0; j < (ids[i] == 58 ? 6 : 8); j++)
            {
                data.GetSpriteLists().Add(new Sprite { name = "bullet" + ids[i] });
            }
            bullets.GetBulletDataLists()[ids[i]] = data;
        }
        Host.SetField(stage, "bulletDataBase", bullets);
        StageDataBase enemies = ScriptableObject.CreateInstance<StageDataBase>();
        // Entries by index: 0 is the boss with 30000 points, 1 stays null, 2 is an enemy with 550
        // points.
        enemies.GetStageDataLists().Add(EnemyData("boss", 30000));
        enemies.GetStageDataLists().Add(null);
        enemies.GetStageDataLists().Add(EnemyData("enemy", 550));
        Host.SetField(stage, "stageDataBase", enemies);
    }

    /// <summary>
    /// Each object gets a new blank Sprite named like the object; a null type adds no behaviour and
    /// a null parent leaves the object at the root.
    /// </summary>
    private static GameObject SpriteObject(Transform parent, string name, System.Type type)
    {
        GameObject obj = new GameObject(name, typeof(SpriteRenderer));
        obj.GetComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        if (type != null)
        {
            obj.AddComponent(type);
        }
        if (parent != null)
        {
            obj.transform.SetParent(parent);
        }
        return obj;
    }

    /// <summary>
    /// Score texts start at "0" and carry a ScoreDisplay to rewrite that number.
    /// </summary>
    private static GameObject Score(Transform parent, string name)
    {
        GameObject obj = Layouts.Text(parent, name, "0").gameObject;
        obj.AddComponent<ScoreDisplay>();
        return obj;
    }

    private static StageNatureData EnemyData(string name, int maxPoint)
    {
        StageNatureData data = ScriptableObject.CreateInstance<StageNatureData>();
        data.enemySprite = new Sprite { name = name };
        data.maxPoint = maxPoint;
        return data;
    }
}
