using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game as the start command does: StartScene through the real layouts, keys frame by frame.
public static class Game
{
    public static string SaveDir;

    public static void Start()
    {
        // Each run gets its own empty save directory, so settings and rankings saved by one test
        // never reach another.
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N"));
        Start(dir);
    }

    public static void Start(string saveDir)
    {
        SaveDir = saveDir;
        // Set before the scene loads. Calling Start(dir) again with the same directory lets a
        // second start read back what the first one saved, as RankingTests does.
        System.Environment.SetEnvironmentVariable("GAME_SAVE_DIR", saveDir);
        Host.Reset();
        Layouts.Register();
        SceneManager.LoadScene("StartScene");
        // After 120 frames the title is up, and tests look up Title right after Start.
        Wait(120);
    }

    public static void Press(KeyCode key, int frames = 1)
    {
        Host.Run(frames, key);
        // A frame without the key follows the held frames, so back-to-back Press calls count as
        // separate presses.
        Host.Frame();
    }

    public static void Wait(int frames)
    {
        Host.Run(frames);
    }

    public static string Screen()
    {
        return Host.Screen();
    }

    public static AllManager Manager
    {
        get { return GameObject.FindGameObjectWithTag("GameController").GetComponent<AllManager>(); }
    }
}
