using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game's scene and drives it through the host driver's typed commands, as a player would.
public class Play
{
    public readonly string folder;
    readonly StringWriter output = new StringWriter();

    public Play(GameManager.GameBuildType buildType = GameManager.GameBuildType.TestNoSteam, string folder = null)
    {
        // The folder ends with a separator so that callers can append file names such as savedData
        // straight onto it.
        this.folder = folder ?? Directory.CreateTempSubdirectory("game-test-").FullName + Path.DirectorySeparatorChar;
        Application.persistentDataPath = this.folder;
        // The game's console log goes into the same writer as the commands' output, so Log and Do
        // show both.
        Console.SetOut(output);
        SceneBuilder.Build(buildType);
    }

    // runs the commands and returns what they printed, the game's log included
    public string Do(params string[] commands)
    {
        // This is the writer's length before the commands run. Do returns only the text printed
        // after it, while Log keeps everything.
        int start = output.GetStringBuilder().Length;
        foreach (string command in commands)
        {
            HostDriver.Execute(command, output);
        }
        return output.ToString().Substring(start);
    }

    public string Texts() => Do("texts");

    public string Log => output.ToString();
}
