/*
 * Turns a KeyCode into display text, dropping the Alpha prefix so that Alpha1 shows as 1.
 */
using UnityEngine;

public class KeyTable
{
    public string GetKeyString(KeyCode key)
    {
        string name = key.ToString();
        return name.StartsWith("Alpha") ? name.Substring(5) : name;
    }
}
