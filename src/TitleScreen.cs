/*
 * Scrolls a title background diagonally without end by tiling four copies of one object under a
 * parent and sliding the parent. Start places back2_a and three clones at (0,0), (20,0), (0,-15)
 * and (20,-15). Moving then shifts the parent away from the origin and restarts itself each cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TitleScreen : MonoBehaviour
{
    [SerializeField] GameObject back2;
    [SerializeField] GameObject back2_a;
    GameObject back2_b;
    GameObject back2_c;
    GameObject back2_d;
    const float RIGHT = 20f;
    const float UNDER = -15f;

    void Start()
    {
        back2_b = Instantiate(back2_a, transform.position, Quaternion.identity);
        back2_b.transform.parent = back2.transform;
        back2_c = Instantiate(back2_a, transform.position, Quaternion.identity);
        back2_c.transform.parent = back2.transform;
        back2_d = Instantiate(back2_a, transform.position, Quaternion.identity);
        back2_d.transform.parent = back2.transform;

        back2_a.transform.position = new Vector2(0f, 0f);
        back2_b.transform.position = new Vector2(RIGHT, 0f);
        back2_c.transform.position = new Vector2(0f, UNDER);
        back2_d.transform.position = new Vector2(RIGHT, UNDER);

        StartCoroutine(Moving());
    }

    IEnumerator Moving()
    {
        back2.transform.position = new Vector2(0f, 0f);
        float positionX = 0f;
        float positionY = 0f;

        // x falls 0.03 and y rises 0.0225 per frame, the same 20:15 ratio as the tile offsets.
        // When the loop ends near (-20, 15), the parent has moved by the offset between back2_d
        // and back2_a.
        while (positionX > -RIGHT)
        {
            positionX -= 0.03f;
            positionY += 0.0225f;

            back2.transform.position = new Vector2(positionX, positionY);
            yield return null;
        }

        // Starting a fresh Moving puts the parent back at the origin for the next cycle.
        StartCoroutine(Moving());
    }
}
