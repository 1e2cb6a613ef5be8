using System;
using System.IO;
using UnityEngine;

// The start: the scene of the release build (Steam, saves on, no forced new game), run by the host driver.
public static class Program
{
    public static void Main()
    {
        // the game appends its file name to this path, so the folder ends with a separator
        Application.persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Moldwasher") + Path.DirectorySeparatorChar;
        Directory.CreateDirectory(Application.persistentDataPath);
        SceneBuilder.Build(GameManager.GameBuildType.Steam);
        HostDriver.Run(Console.In, Console.Out);
    }
}
