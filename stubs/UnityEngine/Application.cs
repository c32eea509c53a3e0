// Stand-in for Unity's Application, RuntimePlatform and NetworkReachability: a player on Android
// whose data folder is Engine.DataPath; LoadLevel and Quit go to the Engine, OpenURL prints.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        // The level is built at the end of the current frame.
        public static void LoadLevel(int index)
        {
            Engine.RequestLevel(index);
        }

        public static void LoadLevel(string name)
        {
            Engine.RequestLevel(name);
        }

        public static void Quit()
        {
            Engine.Quit();
        }

        public static void OpenURL(string url)
        {
            Engine.Print("OpenURL: " + url);
        }

        public static string persistentDataPath
        {
            get { return Engine.DataPath; }
        }

        // The player's own (read-only) data folder.
        public static string dataPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Data").Replace('\\', '/'); }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        // Set by the host or a test to take the device offline.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static int targetFrameRate { get; set; } = -1;

        // Writes a PNG of the screen's size (blank: nothing is drawn); a relative name goes under
        // persistentDataPath.
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
            try
            {
                Texture2D shot = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
                File.WriteAllBytes(path, shot.EncodeToPNG());
            }
            catch (Exception e)
            {
                Debug.LogError("CaptureScreenshot " + path + ": " + e.Message);
            }
        }

        internal static void Reset()
        {
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            targetFrameRate = -1;
        }
    }
}
