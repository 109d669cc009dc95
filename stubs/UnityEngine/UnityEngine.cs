// Stand-in for the Unity engine, which is not rebuilt here: only what the game's scripts call, and
// PlayerLoop.RunFrame for the example player that drives them. No scenes, no rendering, one window.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>In the order the player runs them.</summary>
    public enum RuntimeInitializeLoadType { BeforeSplashScreen, AfterSceneLoad }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
        public RuntimeInitializeLoadType loadType { get; }
    }

    public enum RuntimePlatform { WindowsPlayer, LinuxPlayer, OSXPlayer }

    public static class Application
    {
        public static bool isEditor => false;
        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
            : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static void Quit() => Environment.Exit(0);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static int Max(int a, int b) => Math.Max(a, b);
    }

    public struct Vector2Int
    {
        public Vector2Int(int x, int y) { this.x = x; this.y = y; }
        public int x { get; }
        public int y { get; }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public struct DisplayInfo { }

    public enum FullScreenMode { Windowed, FullScreenWindow }

    public static class Screen
    {
        /// <summary>The monitor; a test may set another.</summary>
        public static Resolution currentResolution { get; set; } = new Resolution { width = 1920, height = 1080 };
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static FullScreenMode fullScreenMode { get; private set; }
        /// <summary>Where the window stands, for the player to read.</summary>
        public static Vector2Int mainWindowPosition { get; private set; }
        public static DisplayInfo mainWindowDisplayInfo => new DisplayInfo();

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = fullscreenMode;
            if (fullscreenMode != FullScreenMode.Windowed) mainWindowPosition = new Vector2Int(0, 0);
        }

        public static void MoveMainWindowTo(ref DisplayInfo display, Vector2Int position) => mainWindowPosition = position;
    }

    public enum KeyCode { None, F11 }

    public static class Input
    {
        internal static KeyCode down;
        public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && key == down;
    }

    public class Object
    {
        /// <summary>Nothing to do: there are no scenes to unload here.</summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public sealed class GameObject : Object
    {
        public GameObject(string name) { }

        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T c = new T { gameObject = this };
            PlayerLoop.components.Add(c);
            PlayerLoop.Call(c, "Awake");
            return c;
        }
    }

    public class MonoBehaviour : Object
    {
        public GameObject gameObject { get; internal set; }

        /// <summary>Runs to the first yield now, then one step in each later frame.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) PlayerLoop.coroutines.Add((this, routine));
        }

        public void StopAllCoroutines() => PlayerLoop.coroutines.RemoveAll(c => c.owner == this);
    }

    public static class PlayerLoop
    {
        internal static readonly List<MonoBehaviour> components = new List<MonoBehaviour>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();

        /// <summary>One frame in which <paramref name="keyDown"/> goes down: every Update, then one step of each coroutine.</summary>
        public static void RunFrame(KeyCode keyDown)
        {
            var waiting = coroutines.ToArray(); // those started in this frame's Update wait for the next
            Input.down = keyDown;
            foreach (MonoBehaviour c in components.ToArray()) Call(c, "Update");
            Input.down = KeyCode.None;
            foreach (var c in waiting)
                if (coroutines.Contains(c) && !c.routine.MoveNext()) coroutines.Remove(c);
        }

        internal static void Call(MonoBehaviour c, string message) =>
            c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, null);
    }
}
