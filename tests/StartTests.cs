/*
 * Tests drive the example game from its menus, one test through helpers it inherits and one by
 * running the built Example.dll twice in a fresh folder with commands on standard input, and check
 * which panels the game shows.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TheMenuOpensTheShopAndCloseGoesBackOnceTheAdsAreHidden()
    {
        StartGame();
        Assert.True(Shown("main_panel"));
        Run("click main_shop_button");
        Assert.True(Shown("shop_1_panel"));
        Assert.False(Shown("main_panel"));
        // The test expects the first close click after the wait to leave the shop shown and only
        // the second to return to the main panel.
        Run("wait 0.2", "click shop_1_close");
        Assert.True(Shown("shop_1_panel"));
        Run("wait 0.2", "click shop_1_close");
        Assert.True(Shown("main_panel"));
        Assert.False(Shown("shop_1_panel"));
    }

    [Fact]
    public void ASecondRunInTheSameFolderKeepsTheSkippedTutorial()
    {
        string folder = Path.Combine(AppContext.BaseDirectory, "runs");
        if (Directory.Exists(folder))
        {
            // Clearing the folder makes the first run start from empty, so leftovers from earlier
            // test runs can't change what it sees.
            Directory.Delete(folder, true);
        }
        Directory.CreateDirectory(folder);
        Play(folder, "wait 1.2", "click main_battle_button", "wait 0.5", "click skip", "wait 4", "click rate_button", "wait 0.3");
        // The second run reuses the folder, and the tree it prints must list level_panel indented
        // by two spaces.
        string output = Play(folder, "wait 1.2", "key escape", "wait 0.2", "click daily_close", "wait 0.2", "click main_battle_button", "wait 0.5", "tree");
        Assert.Contains("\n  level_panel\n", output);
    }

    /// <summary>
    /// One run of the example, as the README starts it, in the given folder.
    /// </summary>
    static string Play(string folder, params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            WorkingDirectory = folder,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        using (Process game = Process.Start(start))
        {
            game.StandardInput.Write(string.Join("\n", commands) + "\n");
            // Closing input after writing every command signals end of input to the game.
            game.StandardInput.Close();
            // Reading all output before waiting for exit keeps a full output buffer from blocking
            // both processes.
            string output = game.StandardOutput.ReadToEnd();
            game.WaitForExit();
            return output;
        }
    }
}
