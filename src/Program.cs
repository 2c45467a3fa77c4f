using UnityEngine;
using UnityEngine.SceneManagement;

// The start: registers the scene layouts, loads StartScene and plays the key script from standard input.
public class Program
{
    public static void Main()
    {
        Layouts.Register();
        SceneManager.LoadScene("StartScene");
        Host.Play(System.Console.In, System.Console.Out);
    }
}
