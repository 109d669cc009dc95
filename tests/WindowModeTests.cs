/*
 * Calls WindowMode in the test process against the static Screen stub, so screen state carries
 * over between tests.
 */
using DorraVel.Game;
using UnityEngine;
using Xunit;

public class WindowModeTests
{
    [Theory]
    [InlineData(1280, 480, 160, 0, 960, 540)] // the height cap, and y clamped at 0
    [InlineData(600, 400, 106, 60, 1067, 600)] // below 640x480: falls back to 1280x720
    public void DefaultRectFitsTheScreen(int sw, int sh, int x, int y, int w, int hgt)
    {
        Screen.currentResolution = new Resolution { width = sw, height = sh };
        WindowMode.DefaultRect(out int gx, out int gy, out int gw, out int gh);
        // The monitor is restored before asserting, so a failure leaves later tests on 1920x1080.
        Screen.currentResolution = new Resolution { width = 1920, height = 1080 };
        Assert.Equal((x, y, w, hgt), (gx, gy, gw, gh));
    }

    [Fact]
    public void F11KeepsTheEarlierSizeWhenTheWindowIsTooSmall()
    {
        // The window is set below the remembered 1000x600, and the second F11 still returns to
        // 1000x600.
        WindowMode.RememberWindowed(1000, 600);
        Screen.SetResolution(300, 200, FullScreenMode.Windowed);
        new GameObject("WindowMode").AddComponent<WindowMode>();
        PlayerLoop.RunFrame(KeyCode.F11);
        Assert.Equal(FullScreenMode.FullScreenWindow, Screen.fullScreenMode);
        PlayerLoop.RunFrame(KeyCode.F11);
        Assert.Equal((FullScreenMode.Windowed, 1000, 600), (Screen.fullScreenMode, Screen.width, Screen.height));
    }
}
