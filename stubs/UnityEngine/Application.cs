// Stand-in for the Unity engine's Application: data path, product info, quit, URLs.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static string persistentPath;

        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null) persistentPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
        }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static string version { get; } = "1.0";
        public static string productName { get; } = "Driving Game";
        public static string identifier { get; } = "com.example.drivinggame";

        public static void OpenURL(string url) { Engine.openedURLs.Add(url); }
        public static void Quit() { Engine.Broadcast("OnApplicationQuit"); }
    }
}
