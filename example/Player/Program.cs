// Stand-in for the Unity player: starts the game's scripts, then runs one frame for each line of
// standard input, in which the key that the line names (F11) goes down, and prints the window.
using System;
using System.Linq;
using System.Reflection;
using DorraVel.Game;
using UnityEngine;

var starts = typeof(WindowMode).Assembly.GetTypes()
    .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
    .Select(m => (method: m, start: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
    .Where(s => s.start != null)
    .OrderBy(s => s.start.loadType);
foreach (var s in starts) s.method.Invoke(null, null);
PrintWindow();
string line;
while ((line = Console.ReadLine()) != null)
{
    if (!Enum.TryParse(line.Trim(), true, out KeyCode key) || !Enum.IsDefined(key)) key = KeyCode.None;
    PlayerLoop.RunFrame(key);
    PrintWindow();
}

static void PrintWindow() => Console.WriteLine(
    $"{Screen.fullScreenMode} {Screen.width}x{Screen.height} at ({Screen.mainWindowPosition.x}, {Screen.mainWindowPosition.y})");
