using UnityEngine;
using Xunit;

/// <summary>
/// Hops, falls and deaths. The tiles' own effects are the job tests'.
/// </summary>
public class PlayerTests : GameTest
{
    /// <summary>
    /// From the middle of row 6, both hops reach row 7 (4 wide): +Z its tile 1, +X its tile 2. The
    /// tile is taken before the tap, since the rig's move drops row 0 at once.
    /// </summary>
    [Theory]
    [InlineData(false, 1, "(3.0, 0.7, 4.0)")]
    [InlineData(true, 2, "(4.0, 0.7, 3.0)")]
    public void TapHopsOntoTheNextRow(bool _right, int _tile, string _position)
    {
        StartRun();
        Space target = scene.Game.rowList[7].GetSpace(_tile);
        scene.Tap(_right);
        scene.Wait(0.3f);
        Assert.Contains("ball at " + _position + " on Normal;", scene.Show());
        Assert.Same(target, scene.Player.currentSpace);
    }

    /// <summary>
    /// A burst tile goes back to its pool at once; an unsteppable one is still there to hit.
    /// </summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void HopOntoMissingOrUnsteppableTileFalls(bool _missing)
    {
        StartRun();
        Space tile = scene.Game.rowList[7].GetSpace(1);
        if (_missing)
            tile.RemoveSpace(true);
        else
            tile.steppable = false;
        scene.Tap(false);
        scene.Wait(1.2f);
        Assert.True(scene.Game.gameOver);
        Assert.Equal(-0.3, scene.Player.transform.position.y, 3);
    }

    /// <summary>
    /// The ball stands on row 7 first, so it has a tile of its own to lose; mid-hop it has left it.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void RemovedTileKillsOnlyAStandingBall(bool _midHop)
    {
        StartRun();
        Space target = scene.Game.rowList[8].GetLeft();
        scene.Tap(false);
        scene.Wait(0.3f);
        Space stood = scene.Player.currentSpace;
        if (_midHop)
        {
            scene.Tap(false);
            scene.Wait(0.1f);
            Assert.Contains("on no tile;", scene.Show());
        }
        stood.RemoveSpace();
        scene.Wait(0.3f);
        Assert.Equal(!_midHop, scene.Game.gameOver);
        if (_midHop)
            Assert.Same(target, scene.Player.currentSpace);
    }

    [Fact]
    public void SecondDeathChangesNothing()
    {
        StartRun();
        scene.Tap(false);
        scene.Wait(0.3f);
        scene.Player.Death();
        scene.Player.Death(true);
        scene.Player.Death();
        Assert.Equal(0.5f, scene.Camera.trauma);
        scene.Wait(0.5f);
        Assert.Single(Object.FindObjectsOfType<ParticleSystem>());
        Assert.Equal(0.7f, scene.Player.transform.position.y);
    }
}
