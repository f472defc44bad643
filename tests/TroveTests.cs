using UnityEngine;
using Xunit;

/// <summary>
/// The Trove's rules: what buying takes and needs, what switching tiers allows, which regions the
/// bought enemies open, and what a save brings back.
/// </summary>
public class TroveTests : GameTest
{
    /// <summary>
    /// Gold costs 25 coins; Ad_Free is paid in the store, so the unlock PurchaseManager makes
    /// takes no coins.
    /// </summary>
    [Theory]
    [InlineData("Gold", 24, false, 24)]
    [InlineData("Gold", 25, true, 0)]
    [InlineData("Ad_Free", 0, true, 0)]
    public void UnlockTakesTheCostOnlyWhenAffordable(string _item, int _coins, bool _unlocked, int _left)
    {
        Trove.AddCurrency(_coins);
        Assert.Equal(_unlocked, Trove.UnlockItem(_item));
        Assert.Equal(_unlocked, Trove.IsItemActive(_item));
        Assert.Equal(_left, Trove.GetCurrency());
    }

    /// <summary>
    /// ChomperBoss needs Crusher; Bouncer tier 3 needs tier 2. Refused with coins enough, and
    /// bought once the requirement is.
    /// </summary>
    [Theory]
    [InlineData("ChomperBoss", 0, "Crusher", 0)]
    [InlineData("Bouncer", 2, "Bouncer", 1)]
    public void UnlockNeedsPrerequisiteAndLowerTiers(string _item, int _tier, string _needed, int _neededTier)
    {
        Trove.AddCurrency(2000);
        Assert.False(Trove.UnlockItem(_item, _tier));
        Assert.False(Trove.IsItemActive(_item, _tier));
        Assert.Equal(2000, Trove.GetCurrency());
        Assert.True(Trove.UnlockItem(_needed, _neededTier));
        Assert.True(Trove.UnlockItem(_item, _tier));
    }

    [Fact]
    public void OnlyUnlockedTiersSwitch()
    {
        Assert.False(Trove.ActivateItem("Gold", 0, true));
        Assert.False(Trove.IsItemActive("Gold"));
        Assert.True(Trove.ActivateItem("Classic", 0, false));
        Assert.False(Trove.IsItemActive("Classic"));
        Assert.True(Trove.ActivateItem("Classic", 0, true));
        Assert.True(Trove.IsItemActive("Classic"));
    }

    /// <summary>
    /// Minefield spawns Burster tier 1; the Arena's boss is BouncerBoss and its ArenaOpen subregion
    /// spawns Bouncer tier 1. Once the regions are refreshed, as the menu does after a purchase, CPR
    /// averages value - 2 over the open regions with enemies, Meadow (10) alone, then with Minefield (20).
    /// </summary>
    [Fact]
    public void RegionOpensOnceItsAndItsSubregionsEnemiesAreActive()
    {
        Region minefield = RegionNamed("Minefield"), arena = RegionNamed("Arena");
        Trove.AddCurrency(650);
        Assert.False(Trove.CheckRegionAvailability(minefield));
        Assert.Equal(8, GameManager.GetCPR());
        Assert.True(Trove.UnlockItem("Burster"));
        Assert.True(Trove.CheckRegionAvailability(minefield));
        GameManager.UpdateAvailableRegions();
        Assert.Equal(13, GameManager.GetCPR());

        Trove.ActivateItem("Bouncer", 0, false);
        Assert.True(Trove.UnlockItem("BouncerBoss"));
        Assert.False(Trove.CheckRegionAvailability(arena));
        Trove.ActivateItem("Bouncer", 0, true);
        Assert.True(Trove.CheckRegionAvailability(arena));
    }

    /// <summary>
    /// Tiers count from 0, so Gauntlet's Bouncer tier 2 is the third prefab.
    /// </summary>
    [Fact]
    public void SpawnableEnemyGivesThePrefabOfItsTier()
    {
        Assert.Equal("BouncerTier3", RegionNamed("Gauntlet").enemyList[1].GetPrefab().name);
        Assert.Equal("BouncerTier2", RegionNamed("Slopes").enemyList[0].GetPrefab().name);
    }

    static Region RegionNamed(string _name)
    {
        return (Region)Resources.Load("Regions/" + _name, typeof(Region));
    }
}
