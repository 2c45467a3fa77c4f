/*
 * A component holding only an integer Resolution; Layouts.Canvas adds it to the main camera.
 */
using UnityEngine;

public class Gauss : MonoBehaviour
{
    public int Resolution;
}
