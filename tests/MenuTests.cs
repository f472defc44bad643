using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// The achievement list's entries and the advertisement between a run and its game-over screen.
/// </summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// The job tests see it as "???" while unmet; a start that loads it met shows it in full.
    /// </summary>
    [Fact]
    public void HiddenAchievementShowsOnceMet()
    {
        Trove.SetStat("really", 1);
        Trove.SaveData();
        Restart();
        Assert.Contains("\"Really?\"\n  \"End a run without passing a single region.\"\n  \"1 / 1\"\n  \"Complete\"", OpenAchievements());
    }

    /// <summary>
    /// The job tests show a time under the goal; these are the ends: none yet, and past the goal.
    /// </summary>
    [Theory]
    [InlineData(0, "0s / 5m")]
    [InlineData(400, "5m / 5m")]
    public void PlayTimeShowsAsTime(int _seconds, string _progress)
    {
        Trove.SetStat("play_time", _seconds);
        Assert.Contains("\"Dedicated\"\n  \"Play for five minutes in all.\"\n  \"" + _progress + "\"", OpenAchievements());
    }

    /// <summary>
    /// The fifth run's end shows the ad; a failed one is reported as neither watched nor skipped.
    /// </summary>
    [Theory]
    [InlineData(ShowResult.Finished, "Analytics: AdComplete rewarded=False network=StandardUnityAds")]
    [InlineData(ShowResult.Failed, "")]
    public void AdResultIsReportedOnTheWayToGameOver(ShowResult _result, string _report)
    {
        Trove.SetStat("ad_play_count", 4);
        EngineHost.AdResult = _result;
        StartRun();
        scene.Tap(false);
        scene.Wait(0.3f);
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        scene.Player.Death();
        scene.Wait(0.2f);
        Console.SetOut(console);
        Assert.Equal(UIState.GameOver, UIManager.State);
        Assert.Equal(_report, string.Concat(log.ToString().Split('\n').Where(l => l.StartsWith("Analytics: Ad"))));
    }

    string OpenAchievements()
    {
        scene.Wait(1f);
        scene.Click("Achievements");
        scene.Wait(2f);
        return scene.Show();
    }
}
