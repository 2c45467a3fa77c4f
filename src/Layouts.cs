/*
 * Registers a builder for each scene name with Host and provides helpers that create named
 * GameObjects under a parent. Canvas is the usual first call of a builder: it creates a tagged
 * main camera carrying Gauss and a tagged Canvas with an FPS text. Child, Text and Image then
 * attach each new object under the given transform.
 */
using UnityEngine;
using UnityEngine.UI;

// The scenes' layouts: each builds just the objects that the scripts look up.
public static class Layouts
{
    public static void Register()
    {
        Host.AddScene("StartScene", MenuLayouts.StartScene);
        Host.AddScene("TitleScene", MenuLayouts.TitleScene);
        Host.AddScene("ConfigScene", MenuLayouts.ConfigScene);
        Host.AddScene("RankSelect", MenuLayouts.RankSelect);
        Host.AddScene("PlayerSelect", MenuLayouts.PlayerSelect);
        Host.AddScene("ClearScene", MenuLayouts.ClearScene);
        Host.AddScene("RankingScene", RankingLayouts.RankingScene);
        Host.AddScene("MainStage", StageLayouts.MainStage);
    }

    public static GameObject Canvas()
    {
        GameObject camera = new GameObject("Main Camera", typeof(Gauss));
        camera.tag = "MainCamera";
        GameObject canvas = new GameObject("Canvas");
        canvas.tag = "Canvas";
        Text(canvas.transform, "FPS");
        return canvas;
    }

    public static GameObject Child(Transform parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent);
        return child;
    }

    public static Text Text(Transform parent, string name, string text = "")
    {
        // text defaults to empty, so value fields stay blank until a setter fills them.
        Text child = Child(parent, name).AddComponent<Text>();
        child.text = text;
        return child;
    }

    public static Image Image(Transform parent, string name)
    {
        Image child = Child(parent, name).AddComponent<Image>();
        // Each Image gets its own new Sprite carrying the object's name instead of sharing one.
        child.sprite = new Sprite { name = name };
        return child;
    }
}
