using UnityEngine;
using UnityEngine.UI;

// The menus' look, as Title.SetColor has it: the chosen item light and 1.1 scale, the others dark.
public static class MenuColor
{
    private static Color lightColor = new Color(1f, 1f, 1f);
    private static Color darkColor = new Color(0.5f, 0.5f, 0.5f);
    private static Vector2 littleSize = new Vector2(1f, 1f);
    private static Vector2 bigSize = new Vector2(1.1f, 1.1f);

    public static void Set(GameObject item, bool light, bool big)
    {
        item.GetComponent<Image>().color = light ? lightColor : darkColor;
        item.transform.localScale = big ? bigSize : littleSize;
    }

    public static void Set(GameObject[] items, int index)
    {
        for (int i = 0; i < items.Length; i++)
        {
            Set(items[i], i == index, i == index);
        }
    }
}
