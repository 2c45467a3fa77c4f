/*
 * Cycles an Image through the textures array forever, holding each sprite for animationFrame
 * frames with a minimum of one. An empty array ends the coroutine at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextureHolder : MonoBehaviour
{
    public Sprite[] textures;
    public int animationFrame = 0;

    void Start()
    {
        StartCoroutine(ChangeTexture());
    }

    protected IEnumerator ChangeTexture()
    {
        Image image = GetComponent<Image>();
        if (textures.Length == 0)
        {
            yield break;
        }
        while (true)
        {
            for (int i = 0; i < textures.Length; i++)
            {
                image.sprite = textures[i];
                // Yields animationFrame minus one times here, plus once more below: 4 gives four
                // frames per sprite, while 0 or 1 gives one.
                for (int j = 1; j < animationFrame; j++)
                {
                    yield return null;
                }
                yield return null;
            }
        }
    }
}
