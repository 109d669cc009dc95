/*
 * Keeps one running copy per user session by creating a named Windows mutex before the splash
 * screen. A later launch that finds the mutex already present restores and focuses the other
 * copy's main window, then quits. Guard runs automatically and checks the command line first, and
 * FocusExisting is only reached on the duplicate path.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using UnityEngine;

namespace DorraVel.Game
{
    /// <summary>
    /// 单实例守卫：用命名互斥体保证整台电脑里只有一个赛博奶酪在跑。
    ///
    /// 后来者发现互斥体已存在就立即退出（先把已有窗口提前）。
    /// 带 -allowmulti 参数启动的实例不受限制，可与已有实例共存。
    /// </summary>
    public static class SingleInstance
    {
        private const string MutexName = "Local\\DorraVel.SingleInstance";
        private const int ErrorAlreadyExists = 183;
        /// <summary>
        /// Holds the mutex handle for the life of the process; nothing here closes it, so the name
        /// stays claimed until exit.
        /// </summary>
        private static IntPtr _handle;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr CreateMutexW(IntPtr attributes, bool initialOwner, string name);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int cmd);

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSplashScreen)]
        private static void Guard()
        {
            if (HasArg("-allowmulti")) return; // 例外者（调试用）：加此参数可共存
            _handle = CreateMutexW(IntPtr.Zero, false, MutexName);
            // Must be read right after the call: CreateMutexW returns a handle even when the mutex
            // already exists, and signals that case only through the last error.
            int err = Marshal.GetLastWin32Error();
            // If creation failed outright, the game keeps running instead of quitting.
            if (_handle == IntPtr.Zero) return;
            if (err != ErrorAlreadyExists) return; // 自己是第一个实例：正常运行
            // 已有一个 DorraVel 在跑 → 把它提到前台，自己退出。
            try { FocusExisting(); } catch (Exception) { /* 找不到主窗口也照样退出 */ }
            UnityEngine.Debug.Log("[SingleInstance] 已有一个赛博奶酪在运行，本进程退出。");
            Application.Quit();
        }

        private static bool HasArg(string flag)
        {
            // Matching is on the whole argument and ignores case.
            foreach (string a in Environment.GetCommandLineArgs())
                if (string.Equals(a, flag, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        private static void FocusExisting()
        {
            Process me = Process.GetCurrentProcess();
            foreach (Process p in Process.GetProcessesByName(me.ProcessName))
            {
                // Skips this process; the first other process with the same name and a main window
                // gets focus, then the loop stops.
                if (p.Id == me.Id) continue;
                IntPtr h = p.MainWindowHandle;
                if (h == IntPtr.Zero) continue;
                ShowWindow(h, 9); // SW_RESTORE（从最小化恢复）
                SetForegroundWindow(h);
                return;
            }
        }
    }
}
