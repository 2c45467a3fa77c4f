// Stand-in for the Unity engine (not Unity's code): assets (blank placeholder sprites and clips),
// the sprite renderer, audio, Application and Screen.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float time;
        public bool isPlaying;
        internal AudioClip lastOneShot;

        public void Play() { isPlaying = clip != null; time = 0; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Records the clip only; Unity plays it.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static void Quit() { Host.quit = true; }
        /// <summary>
        /// Unity gives a per-platform folder; here GAME_SAVE_DIR or "save", made absolute, is
        /// created and returned on each read.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
                path = System.IO.Path.GetFullPath(string.IsNullOrEmpty(path) ? "save" : path);
                System.IO.Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class Screen
    {
        public static int width = 640;
        public static int height = 480;
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
}
