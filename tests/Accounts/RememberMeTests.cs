/*
 * Checks that Remember Me survives a restart: the test signs in inside its own process and quits,
 * then starts the Player as a child process fed commands on standard input and reads what it
 * prints. The second test toggles the user panel's Remember Me button and checks what PlayerPrefs
 * keeps.
 */
using System;
using System.Diagnostics;
using System.IO;
using PelteTo;
using UnityEngine;
using Xunit;

public class RememberMeTests : WebServiceTest
{
    /// <summary>Runs the Player in its own process (a real start and quit) on this test's data folder and stand-in.</summary>
    static string RunPlayer(params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\"")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
        };
        using (Process player = Process.Start(start))
        {
            // Reading starts before the commands are written, so a full output pipe cannot stall
            // the child while it waits to be read.
            var output = player.StandardOutput.ReadToEndAsync();
            foreach (string c in commands) player.StandardInput.WriteLine(c);
            // Closing standard input ends the command list; after 120 s a Player still running is
            // killed, and whatever it printed is returned.
            player.StandardInput.Close();
            if (!player.WaitForExit(120000)) player.Kill();
            return output.Result;
        }
    }

    [Fact]
    public void RememberMeSignsInAgainAfterARestartOfThePlayer()
    {
        if (Isolated()) return;
        RegisterAccount("ann@school.example", "secret123");
        // the first run in the test's process, signed in with Remember Me; the dock's user icon where the mouse finds it
        Started();
        SignIn("ann@school.example", "secret123", true);
        Vector3 user = Place(Find("UI Root/Dock/Dock(Clone)/User"));
        Run("quit");

        string second = RunPlayer("wait 15", "get _ControllerRoot User.userIsAuthenticated",
            "mouse " + F(user.x) + " " + F(user.y) + " 0", "wait 1", "get \"" + UserPanel + "/Title\" UILabel.text", "quit");

        Assert.Contains("_ControllerRoot User.userIsAuthenticated = True", second);
        Assert.Contains("UILabel.text = \"Hello ann@school.example\"", second);
        // 3 pieces means two AuthenticateUser2 requests: the first run's sign-in and the second
        // run's sign-in from the remembered user.
        Assert.Equal(3, requests.Split("action=AuthenticateUser2").Length);
    }

    [Fact]
    public void TheUserPanelsRememberMeButtonStoresAndForgetsTheSignedInUser()
    {
        if (Isolated()) return;
        StartSignedIn();
        Assert.False(PlayerPrefs.HasKey("CAUserToRemember"));
        OpenUserPanel();

        Click(UserPanel + "/RememberMe");
        Run("frames 1");
        Assert.True(User.use.rememberMe);
        Assert.Equal(1, PlayerPrefs.GetInt("RememberCAUser", 0));
        // The stored user must not contain the password as typed.
        Assert.DoesNotContain("secret123", PlayerPrefs.GetString("CAUserToRemember"));

        Click(UserPanel + "/RememberMe");
        Run("frames 1");
        Assert.False(User.use.rememberMe);
        Assert.False(PlayerPrefs.HasKey("CAUserToRemember"));
    }
}
