// Stand-in for the Unity engine's Application: data path, product info, quit.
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
        public static string version { get; } = "1.0";
        public static string productName { get; } = "Driving Game";
        public static string identifier { get; } = "com.example.drivinggame";

        public static void Quit() { Engine.Broadcast("OnApplicationQuit"); }
    }
}
