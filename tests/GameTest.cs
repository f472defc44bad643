using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static, as the engine's is, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the start's scene in a data folder of its own, so each test begins from a fresh save and
/// can restart the program on the same one.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    protected GameScene scene;

    protected GameTest()
    {
        // The menus format numbers with the current culture; the start runs with the invariant one.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        scene = GameScene.Build(dataPath);
    }

    /// <summary>
    /// A new start of the program on the same saved data.
    /// </summary>
    protected void Restart()
    {
        scene = GameScene.Build(dataPath);
    }

    /// <summary>
    /// Presses Play on the main menu and waits until the board is laid. A highscore skips the
    /// first-run tutorial.
    /// </summary>
    protected void StartRun()
    {
        if (Trove.GetStat("highscore") <= 0)
            Trove.SetStat("highscore", 1);
        scene.Wait(1f);
        if (!scene.Click("Play"))
            scene.Click("Replay");
        scene.Wait(1.5f);
    }

    /// <summary>
    /// An item's data as the start registers it, under Items/.
    /// </summary>
    protected static ItemData Item(string _path)
    {
        return (ItemData)Resources.Load("Items/" + _path, typeof(ItemData));
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Directory.Delete(dataPath, true);
    }
}
