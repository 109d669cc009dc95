/*
 * Runs the example player as separate dotnet processes from the test output folder, one input line
 * per frame. The player prints one line before the first frame and one after each frame.
 */
using System;
using System.Diagnostics;
using Xunit;

/// <summary>The game as its users run it: the example player, one process each.</summary>
public class PlayerTests
{
    static Process Start(string args) => Process.Start(new ProcessStartInfo("dotnet", "Player.dll " + args)
    {
        WorkingDirectory = AppContext.BaseDirectory,
        RedirectStandardInput = true,
        RedirectStandardOutput = true,
    });

    /// <summary>
    /// The player answers each input line with exactly one printed line, so one write and one read
    /// make one frame; an empty key reaches the player as KeyCode.None.
    /// </summary>
    static string Frame(Process player, string key)
    {
        player.StandardInput.WriteLine(key);
        return player.StandardOutput.ReadLine();
    }

    [Fact]
    public void F11SwitchesToFullScreenAndBackToTheCentredWindow()
    {
        using Process player = Start("-allowmulti");
        // On the 1920x1080 monitor, half of 1920-1613 is 153.5 and half of 1080-907 is 86.5; the
        // window shows at (153, 86).
        Assert.Equal("Windowed 1613x907 at (153, 86)", player.StandardOutput.ReadLine());
        Assert.Equal("FullScreenWindow 1920x1080 at (0, 0)", Frame(player, "F11"));
        Assert.Equal("Windowed 1613x907 at (0, 0)", Frame(player, "F11"));
        Assert.Equal("Windowed 1613x907 at (0, 0)", Frame(player, ""));
        // The window is centred again only on the second frame after the switch back.
        Assert.Equal("Windowed 1613x907 at (153, 86)", Frame(player, ""));
        // Closing input ends the player's read loop, so the process exits on its own.
        player.StandardInput.Close();
        Assert.True(player.WaitForExit(10000));
    }

    [Fact]
    public void ASecondCopyQuitsUnlessAllowMulti()
    {
        using Process first = Start("");
        Assert.StartsWith("Windowed", first.StandardOutput.ReadLine());
        using Process second = Start("");
        Assert.True(second.WaitForExit(10000));
        Assert.StartsWith("[SingleInstance]", second.StandardOutput.ReadToEnd());
        using Process third = Start("-allowmulti");
        Assert.StartsWith("Windowed", third.StandardOutput.ReadLine());
        // Only the copy started without -allowmulti quits.
        Assert.False(first.HasExited || third.HasExited);
        first.Kill();
        third.Kill();
    }
}
