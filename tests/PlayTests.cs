/*
 * Tests that run Program.Main in this process, once per simulated launch. Run points the stubs at
 * a PlayerPrefs file and at the services through environment variables. It also resets the static
 * state and captures the console, so each call behaves like a new process. The test plays a round
 * on a temporary prefs file, then launches again on the same file and checks what the second run
 * found.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Play's start, run in-process as the README's command runs it.
public class PlayTests
{
    // One run of Play on that PlayerPrefs file; what it printed, and its exit code.
    static (string output, int code) Run(string prefs, params string[] steps)
    {
        // Both runs are given the same file path, so the second run reads what the first one
        // saved.
        Environment.SetEnvironmentVariable("STUBS_PLAYERPREFS", prefs);
        Environment.SetEnvironmentVariable("STUBS_WEB_BASE", TestGame.ServicesBase);
        // Passing null deletes the variable, so no remote settings from an earlier run or test
        // leak into this one.
        Environment.SetEnvironmentVariable("STUBS_REMOTE_SETTINGS", null);
        // A fresh process: the game's static events start empty, as TestGame's scenes do.
        TestGame.ClearStaticEvents();
        Host.Reset();
        Player.Reset();
        var output = new StringWriter();
        TextWriter console = Console.Out;
        // Output is captured so the tests can search the printed tags.
        Console.SetOut(output);
        try
        {
            // The steps are passed as arguments, the same way the command line passes them.
            int code = Program.Main(steps);
            return (output.ToString(), code);
        }
        finally
        {
            // Restores the console even if Main throws.
            Console.SetOut(console);
        }
    }

    static string Text(string name)
    {
        return Scene.Find(name).GetComponent<TextMeshProUGUI>().text;
    }

    [Fact]
    public void NewPlayerPlaysARoundBackToTheMenuAndTheNextRunFindsTheProgress()
    {
        // GetTempFileName creates an empty file, so the first run starts with no saved prefs.
        string prefs = Path.GetTempFileName();
        var (first, code) = Run(prefs, "tap:DialogPositive", "tap:DialogPositive", "tap:FirstPlayButton", "tap:ContinueButton",
            "tap:CloseOfferButton", "steer:1,0", "wait:20", "tap:CongratsCloseButton", "wait:5", "type:NameInput=Ada", "tap:PlayButton", "wait:1");
        // On failure the assert message is the whole output, which helps with debugging.
        Assert.True(code == 0, first);
        // Substring(9) drops "[Screen] ", the tag plus a space. For example, "[Screen] Menu" gives
        // "Menu"; Trim first removes a trailing \r.
        string[] screens = first.Split('\n').Where(l => l.StartsWith("[Screen]")).Select(l => l.Trim().Substring(9)).ToArray();
        // Take(7) checks only the first seven screens, in order, and ignores any screen shown
        // later.
        Assert.Equal(new[] { "First", "Tutorial", "StartOffer", "Game", "Dead", "Congrats", "Menu" }, screens.Take(7));
        Assert.Contains("[Die] ", first);
        // Single fails if the summary line is missing or printed twice.
        string best = first.Split('\n').Single(l => l.StartsWith("[Summary] best:")).Trim();
        int bestScore = ScoreManager.BestScore;
        Assert.True(bestScore > 0);

        var (second, code2) = Run(prefs, "wait:1");
        // The exception check covers both runs together.
        Assert.True(code2 == 0 && !(first + second).Contains("[Exception]"), second);
        // A returning player's first screen is the menu, and no consent dialog comes back.
        Assert.StartsWith("[Screen] Menu", second.Split('\n').First(l => l.StartsWith("[Screen]")));
        Assert.DoesNotContain("[Panel] Dialog", second);
        // The second run prints the same best line as the first.
        Assert.Contains(best, second);
        Assert.Equal(bestScore.ToString(), Text("BestScoreText"));
        // The name field is the uGUI InputField, not a TMP one. It shows the name typed in the
        // first run.
        Assert.Equal("Ada", Scene.Find("NameInput").GetComponent<InputField>().text);
    }
}
