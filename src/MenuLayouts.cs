/*
 * Builds the menu scenes' object trees and wires them into the menu scripts' public fields, or
 * through Host.SetField by field name. StartScene creates the tagged GameController carrying
 * AllManager, SoundController and RankingManager. The other scenes begin from Layouts.Canvas and
 * hang their items, each an Image, and their value texts from it. Items and Value are the shared
 * builders. AddSelectDif, AddPause and RankingLayouts.AddRankingSet build blocks that several
 * scenes reuse.
 */
using UnityEngine;
using UnityEngine.UI;

// The menu scenes' layouts.
public static class MenuLayouts
{
    public static void StartScene()
    {
        // The controller owns the managers; its SE and BGM children each carry one AudioSource,
        // handed to the sound controller under those field names.
        GameObject controller = new GameObject("GameController");
        controller.tag = "GameController";
        AllManager manager = controller.AddComponent<AllManager>();
        SoundController sound = controller.AddComponent<SoundController>();
        Host.SetField(sound, "soundEffectSource", Layouts.Child(controller.transform, "SE").AddComponent<AudioSource>());
        Host.SetField(sound, "bgmSource", Layouts.Child(controller.transform, "BGM").AddComponent<AudioSource>());
        // Only slots 2, 4, 14, 23, 24 and 25 of the 128 get a clip, named se plus the number;
        // every other slot stays null.
        AudioClip[] soundEffects = new AudioClip[128];
        foreach (int number in new int[] { 2, 4, 14, 23, 24, 25 })
        {
            soundEffects[number] = new AudioClip { name = "se" + number };
        }
        Host.SetField(sound, "soundEffects", soundEffects);
        AudioClip[] bgms = new AudioClip[8];
        // Slot 0 holds the clip named title and slot 1 the one named stage; slots 2 to 7 stay
        // null.
        bgms[0] = new AudioClip { name = "title" };
        bgms[1] = new AudioClip { name = "stage" };
        Host.SetField(sound, "bgms", bgms);
        controller.AddComponent<RankingManager>();
        // The loading text is a child of the controller and is stored in AllManager's
        // shoujokitouchuu field.
        manager.shoujokitouchuu = Layouts.Text(controller.transform, "shoujokitouchuu", "Now Loading...").gameObject;
    }

    public static void TitleScene()
    {
        GameObject canvas = Layouts.Canvas();
        Title title = canvas.AddComponent<Title>();
        title.gameStart = Layouts.Image(canvas.transform, "GameStart").gameObject;
        title.practice = Layouts.Image(canvas.transform, "Practice").gameObject;
        title.playerData = Layouts.Image(canvas.transform, "PlayerData").gameObject;
        title.config = Layouts.Image(canvas.transform, "Config").gameObject;
        title.quit = Layouts.Image(canvas.transform, "Quit").gameObject;
        TextureHolder logo = Layouts.Image(canvas.transform, "Logo").gameObject.AddComponent<TextureHolder>();
        logo.textures = new Sprite[] { new Sprite { name = "logo0" }, new Sprite { name = "logo1" } };
        logo.animationFrame = 8;
        TitleScreen screen = new GameObject("TitleScreen").AddComponent<TitleScreen>();
        // back2 is a plain parent whose child back2_a carries the sprite; TitleScreen receives
        // both under those field names.
        GameObject back2 = new GameObject("back2");
        GameObject back2_a = Layouts.Child(back2.transform, "back2_a");
        back2_a.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "back2" };
        Host.SetField(screen, "back2", back2);
        Host.SetField(screen, "back2_a", back2_a);
    }

    public static void ConfigScene()
    {
        GameObject canvas = Layouts.Canvas();
        Config config = canvas.AddComponent<Config>();
        config.menu = Layouts.Child(canvas.transform, "Menu");
        // The order of names fixes the indices that Config.SetColor highlights, 0 for Size through
        // 5 for Back. Only the first four get a Value text, so KeyConfig and Back show no setting.
        config.items = Items(config.menu.transform, "Size", "SpellCard", "Bgm", "Se", "KeyConfig", "Back");
        config.size = Value(config.items[0]);
        config.spellCard = Value(config.items[1]);
        config.bgm = Value(config.items[2]);
        config.se = Value(config.items[3]);
        // The key panel is a sibling of the config menu on the canvas, and the key menu is nested
        // inside it.
        config.keyConfig = Layouts.Child(canvas.transform, "KeyPanel");
        Config_Key key = canvas.AddComponent<Config_Key>();
        key.menu = Layouts.Child(config.keyConfig.transform, "KeyMenu");
        key.items = Items(key.menu.transform, "Shot", "Bomb", "Slow", "Pause", "Back");
        key.shot = Value(key.items[0]);
        key.bomb = Value(key.items[1]);
        key.slow = Value(key.items[2]);
        key.pause = Value(key.items[3]);
        // The key menu starts hidden, and Config_Key.SetColor turns it back on.
        key.menu.SetActive(false);
    }

    public static void RankSelect()
    {
        AddSelectDif(Layouts.Canvas());
    }

    // also used by the ranking screen
    public static Select_Dif AddSelectDif(GameObject canvas)
    {
        Select_Dif select = canvas.AddComponent<Select_Dif>();
        // The difficulties are built from Easy to Lunatic, the same order as Clear's difficulty
        // names, so indices 0 to 3 line up in both.
        select.difficulties = Items(canvas.transform, "Easy", "Normal", "Hard", "Lunatic");
        select.spellCard = Layouts.Image(canvas.transform, "SpellCard").gameObject;
        // The spell card number text hangs under the SpellCard image.
        select.number = Value(select.spellCard);
        return select;
    }

    public static void PlayerSelect()
    {
        GameObject canvas = Layouts.Canvas();
        Select_Pla select = canvas.AddComponent<Select_Pla>();
        // Builds three sets of four shot images: sets 0 and 1 use Shot0 to Shot3, while set 2 uses
        // Shot4 to Shot7.
        for (int i = 0; i < 3; i++)
        {
            select.sets[i] = Layouts.Child(canvas.transform, "Set" + i);
            for (int j = 0; j < 4; j++)
            {
                Layouts.Image(select.sets[i].transform, "Shot" + (i == 2 ? j + 4 : j));
            }
        }
    }

    public static void ClearScene()
    {
        GameObject canvas = Layouts.Canvas();
        Clear clear = canvas.AddComponent<Clear>();
        clear.parent = Layouts.Child(canvas.transform, "Result");
        Transform parent = clear.parent.transform;
        clear.difficulty = Layouts.Text(parent, "Difficulty");
        clear.spellCard = Layouts.Text(parent, "SpellCard");
        clear.shot = Layouts.Text(parent, "Shot");
        clear.time = Layouts.Text(parent, "Time");
        clear.realTime = Layouts.Text(parent, "RealTime");
        clear.shotCount = Layouts.Text(parent, "ShotCount");
        clear.bombCount = Layouts.Text(parent, "BombCount");
        clear.graze = Layouts.Text(parent, "Graze");
        clear.score = Layouts.Text(parent, "Score");
        clear.bonusScore = Layouts.Text(parent, "BonusScore");
        clear.finalScore = Layouts.Text(parent, "FinalScore");
        // The result block and the ranking table share one canvas, and AddRankingSet keeps the
        // table hidden until it is displayed.
        RankingLayouts.AddRankingSet(canvas);
    }

    public static Pause AddPause(GameObject canvas)
    {
        Pause pause = canvas.AddComponent<Pause>();
        pause.menu = Layouts.Child(canvas.transform, "Pause");
        pause.items = Items(pause.menu.transform, "Resume", "Restart", "Quit");
        // Only the first item gets a Label, since Pause.SetColor rewrites just that one to Resume
        // or Continue; the whole menu stays hidden until SetColor shows it.
        pause.first = Layouts.Text(pause.items[0].transform, "Label");
        pause.menu.SetActive(false);
        return pause;
    }

    static GameObject[] Items(Transform parent, params string[] names)
    {
        // Creates one Image per name under parent and returns them in argument order, which is the
        // index order that the menus' SetColor uses.
        GameObject[] items = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            items[i] = Layouts.Image(parent, names[i]).gameObject;
        }
        return items;
    }

    static Text Value(GameObject item)
    {
        // The Value text is a child of the item, so it moves and scales with the item when
        // MenuColor enlarges it.
        return Layouts.Text(item.transform, "Value");
    }
}
