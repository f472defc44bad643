/*
 * Checks how the board is built: the rows and tile positions of a started run, the tiles each
 * RowMode marks, which tile a row offers as a random valid choice, how many enemies a region
 * spawns, and that the barrier pays once. Most tests build a Region in code with MakeRegion, then
 * lay rows from it with Spawn, which calls Region.SpawnRow directly. The first and last tests
 * instead start a run; the barrier test moves the ball and reads the scene's summary line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Row geometry, the regions' tile patterns and enemies, and the barrier's pay.
/// </summary>
public class BoardTests : GameTest
{
    /// <summary>
    /// Passed by ref to every SpawnRow call, so rows from separate Spawn calls in one test keep
    /// counting on from each other; xUnit makes a new instance per test, so each test starts again
    /// at 0.
    /// </summary>
    int rowIndex;

    [Fact]
    public void RowsAlternateWidthWithTilesOnTheGrid()
    {
        StartRun();
        for (int i = 0; i < scene.Game.rowList.Count; i++)
        {
            Row row = scene.Game.rowList[i];
            // Even rows are 3 tiles wide and odd rows 4.
            Assert.Equal(3 + i % 2, row.width);
            // Rows step half a Space.UP each and tiles are centred on the row: row 1 is 4 wide, so
            // tile 0 sits at UP*0.5 + RIGHT*-1.5 and tile 3 at UP*0.5 + RIGHT*1.5.
            for (int j = 0; j < row.width; j++)
                Assert.Equal(Space.UP * (i / 2f) + Space.RIGHT * (j - (row.width - 1) / 2f), row.GetSpace(j).transform.position);
        }
    }

    /// <summary>
    /// The first space weighs nothing, so the tiles that the mode marks are exactly the walls.
    /// </summary>
    [Theory]
    [InlineData(RowMode.Random)]
    [InlineData(RowMode.Linear)]
    [InlineData(RowMode.LinearWithCorners)]
    [InlineData(RowMode.Checkerboard)]
    [InlineData(RowMode.Center)]
    [InlineData(RowMode.Nonedges)]
    [InlineData(RowMode.Zigzag)]
    public void ModeMarksItsTiles(RowMode _mode)
    {
        bool[][] marks = Spawn(MakeRegion(_mode, ("Normal", 0f), ("Wall", 1f)), 8)
            .Select(r => Enumerable.Range(0, r.width).Select(j => r.GetSpace(j).GetName() == "Wall").ToArray()).ToArray();
        // A corner lane shows only in a 4-wide row, past its left edge.
        int lane = Array.IndexOf(marks[1], true, _mode == RowMode.LinearWithCorners ? 1 : 0);
        // Expected marks per mode, e.g. Center: in a 3-wide row only tile 1 has |2j-2| <= 1, and
        // in a 4-wide row tiles 1 and 2 give |2j-3| = 1; Random expects every tile marked, since
        // Wall is the only space with weight.
        for (int r = 0; r < marks.Length; r++)
        {
            int w = marks[r].Length, first = Array.IndexOf(marks[r], true);
            // Every mode has to mark at least one tile in every row; for Zigzag that first mark
            // must also be the only one.
            Assert.True(first >= 0);
            // For Zigzag, the check after this loop compares 2*first - width between rows: a wall
            // at tile 1 of a 3-wide row gives -1 and one at tile 1 of the next, 4-wide row gives
            // -2, a difference of 1.
            for (int j = 0; j < w; j++)
                Assert.Equal(_mode switch {
                    RowMode.Linear => j == lane,
                    RowMode.LinearWithCorners => j == lane || j == 0 || j == w - 1,
                    RowMode.Checkerboard => (r + j) % 2 == 0,
                    RowMode.Center => Math.Abs(2 * j - (w - 1)) <= 1,
                    RowMode.Nonedges => j > 0 && j < w - 1,
                    RowMode.Zigzag => j == first,
                    _ => true }, marks[r][j]);
            // Half tiles from the row's middle: one step a row is one hop.
            if (_mode == RowMode.Zigzag && r > 0)
                Assert.Equal(1, Math.Abs(2 * first - w - 2 * Array.IndexOf(marks[r - 1], true) + marks[r - 1].Length));
        }
    }

    [Fact]
    public void RandomValidTileSkipsMissingUnsteppableAndOccupied()
    {
        Row row = Spawn(MakeRegion(RowMode.Random, ("Normal", 1f)), 1)[0];
        row.RemoveSpace(row.GetSpace(0));
        row.GetSpace(1).steppable = false;
        row.GetSpace(2).hasEnemy = true;
        // With tile 0 removed, tile 1 unsteppable and tile 2 holding an enemy, no tile qualifies,
        // which shows as -1; freeing tile 2 makes it the only choice, so the random pick is fixed.
        Assert.Equal(-1, row.GetRandomValidSpaceIndex());
        row.GetSpace(2).hasEnemy = false;
        Assert.Equal(2, row.GetRandomValidSpaceIndex());
    }

    [Fact]
    public void EnemiesStopAtTheirLimitAndTheBossComesWithTheFirstRow()
    {
        Region region = MakeRegion(RowMode.Random, ("Normal", 1f));
        foreach (string enemy in new[] { "Enemies/Burster", "Bosses/BouncerBoss" })
            region.enemyList.Add(new SpawnableEnemy { enemy = Item(enemy), spawnRate = 1f, spawnLimit = 2 });
        Spawn(region, 1);
        Assert.Single(Object.FindObjectsOfType<BouncerBoss>());
        Assert.Single(Object.FindObjectsOfType<BursterTier1>());
        // Each row spawns each enemy at rate 1, so ten more rows would give more Bursters but for
        // their limit of 2; the boss, also limited to 2, gets no second copy.
        Spawn(region, 10);
        Assert.Single(Object.FindObjectsOfType<BouncerBoss>());
        Assert.Equal(2, Object.FindObjectsOfType<BursterTier1>().Length);
    }

    /// <summary>
    /// The start region's barrier stands on its last row, 19; the ball is put back on row 18 and
    /// hops through it again.
    /// </summary>
    [Fact]
    public void BarrierPaysOnce()
    {
        StartRun();
        for (int i = 0; i < 2; i++)
        {
            // Each pass moves the ball back to (9, 0.7, 9) and taps left, so both hops end at z
            // 10; the expected "earned 1, regions 1" shows that the second crossing paid nothing.
            scene.Player.transform.position = new Vector3(9f, 0.7f, 9f);
            scene.Tap(false);
            scene.Wait(0.4f);
        }
        Assert.Contains("ball at (9.0, 0.7, 10.0) on Normal; earned 1, regions 1;", scene.Show());
    }

    /// <summary>
    /// The space names are looked up under Items/Spaces/ and weighted by the given rates; the enemy
    /// list starts empty for a test to fill.
    /// </summary>
    static Region MakeRegion(RowMode _mode, params (string name, float rate)[] _spaces)
    {
        Region region = new GameObject("Region").AddComponent<Region>();
        region.mode = _mode;
        region.enemyList = new List<SpawnableEnemy>();
        region.spaces = _spaces.Select(s => new SpawnableSpace { space = Item("Spaces/" + s.name), spawnRate = s.rate }).ToList();
        return region;
    }

    /// <summary>
    /// rowsLeft starts again at 100 on each call and is shared by ref across that call's rows; the
    /// rows are returned in the order they were laid.
    /// </summary>
    List<Row> Spawn(Region _region, int _count)
    {
        List<Row> rows = new List<Row>();
        int rowsLeft = 100;
        for (int i = 0; i < _count; i++)
            rows.Add(_region.SpawnRow(ref rowIndex, ref rowsLeft, false));
        return rows;
    }
}
