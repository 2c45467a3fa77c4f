/*
 * Converts between the transform's world position and a y-down frame scaled by 32 that the other
 * scripts use; world (0, 0) maps to (320, 240).
 */
using UnityEngine;

public class Basic : MonoBehaviour
{
    public float size;
    public float GetPositionX()
    {
        return (transform.position.x + 10) * 32;
    }
    public float GetPositionY()
    {
        return (7.5f - transform.position.y) * 32;
    }
    public void SetPosition(float x, float y)
    {
        transform.position = new Vector3(x / 32 - 10, 7.5f - y / 32, transform.position.z);
    }
    public void SetSize(float radius)
    {
        size = radius;
    }
}
