using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// J12 a session from the command line, and the zSpace relaunch: CommandLineArgsManager (in the start scene) reads the
// program's own arguments, so these tests run the Player as a person does, with a commands file and the arguments.
public class CommandLineTests : StartupScene
{
    /// <summary>Runs the Player with a commands file (the start run) and more arguments; returns what it printed.</summary>
    string RunPlayer(params string[] arguments)
    {
        string commands = Path.Combine(dataFolder, "commands.txt");
        File.WriteAllText(commands, "wait 22\nget _ControllerRoot PelteTo.DisplayManager.isFullscreen\nquit\n");
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = dataFolder };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
        start.ArgumentList.Add(commands);
        foreach (string a in arguments) start.ArgumentList.Add(a);
        using (Process player = Process.Start(start))
        {
            string output = player.StandardOutput.ReadToEnd();
            Assert.True(player.WaitForExit(120000));
            return output;
        }
    }

    [Fact]
    public void ASessionGivenAtStartHidesTheMenuAndWaitsForALicenceToOpenIt()
    {
        if (Isolated()) return;
        string session = Path.Combine(dataFolder, "lesson.cas");
        File.WriteAllText(session, "<AnatomySession><sessionName>Lesson</sessionName></AnatomySession>");

        string output = RunPlayer(session);

        Assert.Contains("arg[2]: " + session, output);
        Assert.Contains("Hideing menu at start", output);
        Assert.Contains("Waiting for valid license before opening startup session.", output);
        // no licence can be had here: the session is not opened
        Assert.Contains("Valid license not found after 5 seconds; aborting startup session.", output);
        Assert.DoesNotContain("[Exception]", output);
    }

    [Fact]
    public void WithTheZSpaceDefaultThePlayerRelaunchesForZSpaceUnlessStartedSo()
    {
        if (Isolated()) return;
        WriteStreamingAsset("PlayerConfig.txt", "{\"zSpaceDefault\":true}");

        string output = RunPlayer(Path.Combine(dataFolder, "missing.cas"));
        Assert.Contains("Waiting for zSpace authorization before opening restarting with zSpace shortcut.", output);
        Assert.Contains("zSpace authorization not found after 5 seconds; aborting restart process.", output);
        Assert.Contains("File doesn't exist: " + Path.Combine(dataFolder, "missing.cas"), output);
        Assert.Contains("_ControllerRoot PelteTo.DisplayManager.isFullscreen = True", output);

        // started by the zSpace shortcut: no relaunch, and the window is not made fullscreen
        output = RunPlayer("-always-windowed", "-popupwindow");
        Assert.DoesNotContain("Waiting for zSpace authorization", output);
        Assert.DoesNotContain("Waiting for valid license", output);
        Assert.Contains("_ControllerRoot PelteTo.DisplayManager.isFullscreen = False", output);
    }
}
