// Stand-in for Unity's engine services (UnityEngine, UnityEngine.SceneManagement): logging, time,
// input, cursor, application, resources and scene loading, plus Host, the frame loop that Unity
// itself runs, as calls the host program makes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using StbImageSharp;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    public static class Time
    {
        public static float deltaTime;
        public static int frameCount;
    }

    public static class Input
    {
        public static float GetAxis(string name) { return GetAxisRaw(name); }

        public static float GetAxisRaw(string name)
        {
            float v;
            return Host.axes.TryGetValue(name, out v) ? v : 0;
        }

        public static Vector3 mousePosition { get { return Host.mousePosition; } }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Application
    {
        /// <summary>
        /// The Assets folder of the current directory, as in the editor.
        /// </summary>
        public static string dataPath { get { return Path.Combine(Directory.GetCurrentDirectory(), "Assets"); } }

        public static void Quit() { Host.quit(); }
    }

    public static class Resources
    {
        /// <summary>
        /// The PNG at Resources/path.png beside the program as a texture, or null.
        /// </summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            if (!File.Exists(file)) return null;
            ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(file), ColorComponents.RedGreenBlueAlpha);
            Texture2D texture = new Texture2D(image.Width, image.Height, TextureFormat.RGBA32, false);
            Color32[] pixels = new Color32[image.Width * image.Height];
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                {
                    int i = ((image.Height - 1 - y) * image.Width + x) * 4;
                    pixels[y * image.Width + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
                }
            texture.SetPixels32(0, 0, image.Width, image.Height, pixels);
            return texture;
        }
    }

    /// <summary>
    /// Unity's part: the input it reads, and the frame loop that calls the behaviours' lifecycle
    /// methods by name.
    /// </summary>
    public static class Host
    {
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;
        public static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        public static bool stopped;
        static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

        /// <summary>
        /// One frame: new active behaviours get OnEnable, then Start (all OnEnable calls before any
        /// Start), then every active behaviour gets Update, then LateUpdate.
        /// </summary>
        public static void frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.frameCount++;
            List<MonoBehaviour> fresh = behaviours.FindAll(b => !started.Contains(b) && b.gameObject.activeInHierarchy);
            foreach (MonoBehaviour b in fresh) started.Add(b);
            foreach (MonoBehaviour b in fresh) call(b, "OnEnable");
            foreach (MonoBehaviour b in fresh) call(b, "Start");
            foreach (MonoBehaviour b in behaviours.ToArray()) if (started.Contains(b) && b.gameObject.activeInHierarchy) call(b, "Update");
            foreach (MonoBehaviour b in behaviours.ToArray()) if (started.Contains(b) && b.gameObject.activeInHierarchy) call(b, "LateUpdate");
        }

        /// <summary>
        /// Application.Quit: every behaviour gets OnApplicationQuit once, and the loop stops.
        /// </summary>
        public static void quit()
        {
            if (stopped) return;
            stopped = true;
            foreach (MonoBehaviour b in behaviours.ToArray()) call(b, "OnApplicationQuit");
        }

        static void call(MonoBehaviour b, string method)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m != null) m.Invoke(b, null);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// There are no scene files: the name asked for is kept and logged.
        /// </summary>
        public static string requested;

        public static void LoadScene(string name)
        {
            requested = name;
            Debug.Log("Scene requested: " + name);
        }
    }
}
