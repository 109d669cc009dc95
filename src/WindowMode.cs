/*
 * Sets the standalone player's window size and lets F11 switch between a window and a borderless
 * full-screen window. After the first scene loads, Open sizes and centres the window using
 * DefaultRect and stores that size. It then spawns a persistent component whose Update listens for
 * F11. The last windowed size lives in static fields shared by RememberWindowed and Toggle, and
 * returning to windowed mode reapplies it and recentres through a coroutine.
 */
using System.Collections;
using UnityEngine;

namespace DorraVel.Game
{
    /// <summary>
    /// 播放阶段的窗口显示模式：F11 在窗口化与无边框全屏窗口之间切换。
    ///
    /// 进入全屏前记住本次窗口化的尺寸；回到窗口化时按那个尺寸设回，
    /// 隔两帧后把窗口移到屏幕中央。
    /// </summary>
    public sealed class WindowMode : MonoBehaviour
    {
        /// <summary>未记录过窗口尺寸时使用的默认窗口尺寸。</summary>
        public const int DefaultWidth = 1600;
        public const int DefaultHeight = 900;

        /// <summary>
        /// Static, so RememberWindowed can update the restore size from outside without a component
        /// instance.
        /// </summary>
        private static int _restoreW = DefaultWidth;
        private static int _restoreH = DefaultHeight;

        /// <summary>窗口化模式可用（编辑器内不动）。</summary>
        public static bool Supported
        {
            get
            {
                if (Application.isEditor) return false;
                RuntimePlatform p = Application.platform;
                return p == RuntimePlatform.WindowsPlayer || p == RuntimePlatform.LinuxPlayer || p == RuntimePlatform.OSXPlayer;
            }
        }

        /// <summary>手动记录一个窗口化中的尺寸（外部用 SetResolution 直接改成窗口化时调用）。</summary>
        public static void RememberWindowed(int w, int hgt)
        {
            // Sizes below 320 by 240 are ignored and the previous values are kept.
            if (w >= 320 && hgt >= 240) { _restoreW = w; _restoreH = hgt; }
        }

        /// <summary>
        /// 默认窗口 = 主屏 84% 宽、16:9，居中。
        /// 宽度不超过屏宽 - 80（至少 960），高度不超过屏高 - 120（至少 540，超出时按 16:9 重算宽度）；
        /// 下限 640×360。
        /// </summary>
        public static void DefaultRect(out int x, out int y, out int w, out int hgt)
        {
            int sw = Screen.currentResolution.width;
            int sh = Screen.currentResolution.height;
            if (sw < 640 || sh < 480) { sw = 1280; sh = 720; } // 取不到（编辑器 / 早期）回退

            // Example on 1920×1080: w = round(1612.8) = 1613 and hgt = round(907.3) = 907. Neither
            // limit applies, and integer centring gives x = 153, y = 86.
            w = Mathf.RoundToInt(sw * 0.84f);
            hgt = Mathf.RoundToInt(w * 9f / 16f);
            int maxW = Mathf.Max(960, sw - 80);
            int maxH = Mathf.Max(540, sh - 120);
            if (w > maxW) w = maxW;
            // Example on 2560×1080: w = 2150 and hgt = 1209 exceeds maxH = 960, so hgt becomes
            // 960, w is recomputed to 1707, and the window lands at x = 426, y = 60.
            if (hgt > maxH) { hgt = maxH; w = Mathf.RoundToInt(hgt * 16f / 9f); }
            if (w < 640) w = 640;
            if (hgt < 360) hgt = 360;
            x = (sw - w) / 2;
            y = (sh - hgt) / 2;
            if (x < 0) x = 0;
            if (y < 0) y = 0;
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        private static void Open()
        {
            if (!Supported) return;
            DefaultRect(out int x, out int y, out int w, out int hgt);
            Screen.SetResolution(w, hgt, FullScreenMode.Windowed);
            RememberWindowed(w, hgt);
            var info = Screen.mainWindowDisplayInfo;
            Screen.MoveMainWindowTo(ref info, new Vector2Int(x, y));
            // The F11 handler is created only when Supported, so the editor never gets one.
            new GameObject("WindowMode").AddComponent<WindowMode>();
        }

        void Awake()
        {
            // Keeps the F11 listener alive across scene loads.
            DontDestroyOnLoad(gameObject);
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.F11)) Toggle();
        }

        void Toggle()
        {
            if (Screen.fullScreenMode == FullScreenMode.Windowed)
            {
                RememberWindowed(Screen.width, Screen.height);
                // Full screen uses the desktop resolution, not the remembered size.
                Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, FullScreenMode.FullScreenWindow);
            }
            else
            {
                Screen.SetResolution(_restoreW, _restoreH, FullScreenMode.Windowed);
                // Cancels a recentre still waiting from an earlier toggle, so only the latest one
                // moves the window.
                StopAllCoroutines();
                StartCoroutine(Recenter());
            }
        }

        private IEnumerator Recenter()
        {
            // 按记下的窗口尺寸算出居中位置，等两帧让模式切换生效后再移动窗口。
            int x = Mathf.Max(0, (Screen.currentResolution.width - _restoreW) / 2);
            int y = Mathf.Max(0, (Screen.currentResolution.height - _restoreH) / 2);
            yield return null;
            yield return null;
            try
            {
                var info = Screen.mainWindowDisplayInfo;
                Screen.MoveMainWindowTo(ref info, new Vector2Int(x, y));
            }
            catch
            {
                // 平台不支持移动窗口时忽略。
            }
        }
    }
}
