using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// One test per job of the game, driven through the start's scene as a player would drive it.
/// </summary>
public class JobTests : GameTest
{
    #region Helpers

    /// <summary>
    /// Presses a button, then waits for the screen it opens to fade in.
    /// </summary>
    void Open(string _button, int _n = 1)
    {
        Assert.True(scene.Click(_button, _n), _button);
        scene.Wait(1.5f);
    }

    /// <summary>
    /// Presses a button and then one of the message it brings up, once that is in; returns the
    /// screen with the message.
    /// </summary>
    string Answer(string _button, string _answer, int _n = 1)
    {
        Assert.True(scene.Click(_button, _n));
        scene.Wait(0.5f);
        string shown = scene.Show();
        Assert.True(scene.Click(_answer));
        scene.Wait(1f);
        return shown;
    }

    /// <summary>
    /// One tap per letter (L hops +Z, R hops +X), each followed by the hop's time.
    /// </summary>
    void Hops(string _taps)
    {
        foreach (char tap in _taps)
        {
            scene.Tap(tap == 'R');
            scene.Wait(0.3f);
        }
    }

    /// <summary>
    /// Texts shown one under the other, as Show() lists them.
    /// </summary>
    static string Lines(params string[] _texts)
    {
        return "\"" + string.Join("\"\n  \"", _texts) + "\"";
    }

    /// <summary>
    /// Lays a tile in place of tile _index of row _row, as Region.SpawnRow lays one, with Push and
    /// Blink made predictable, and waits for it to grow in.
    /// </summary>
    Space Lay(string _name, int _row = 7, int _index = 1)
    {
        Row row = scene.Game.rowList[_row];
        SpaceManager.Put(row.GetSpace(_index), "Normal-0");
        Space tile = SpaceManager.Get(_name + "-0");
        if (tile is PushSpace push)
        {
            push.randomizeDirection = false;
            push.moveDirection = Direction.ForwardRight;
        }
        if (tile is BlinkSpace blink)
            blink.randomStart = false;
        tile.gameObject.SetActive(true);
        row.SetSpace(_index, tile);
        tile.Setup(new SpawnableSpace { space = Item("Spaces/" + _name) }, row);
        scene.Wait(0.6f);
        return tile;
    }

    /// <summary>
    /// Spawns an enemy on a row as Region.SpawnEnemies does.
    /// </summary>
    Enemy Spawn(string _path, int _tier, int _row)
    {
        ItemData data = Item(_path);
        Enemy enemy = Object.Instantiate(data.tierInfo[_tier].spawnPrefab).GetComponent<Enemy>();
        enemy.Setup(scene.Game.rowList[_row], new EnemyInfo { name = data.itemName, tier = _tier });
        GameManager.AddEnemy(enemy);
        return enemy;
    }

    /// <summary>
    /// Taps once and lets the ball's row fall under it, pressing OK on each message, until the
    /// game-over screen can be left. Returns the screens and messages passed through.
    /// </summary>
    string EndRun()
    {
        scene.Tap(false);
        string seen = string.Empty;
        UIState state = UIManager.State;
        // The advertisement is up for a single frame, so every frame is looked at.
        for (int i = 0; i < 900 && !scene.Show().Contains("button Replay: \"Replay\"\n"); i++)
        {
            scene.Wait(1f / 60f);
            if (UIManager.State != state)
                seen += "; " + (state = UIManager.State);
            string message = scene.MessageMenu.GetComponentInChildren<TextMeshProUGUI>().text;
            if (scene.Click("OK"))
                seen += "; " + message;
        }
        return seen.Substring(2);
    }

    #endregion

    [Fact]
    public void StartShowsTheMenuAndReadsSavedSettingsWhichARunUses()
    {
        scene.Wait(1f);
        Assert.Contains("UI: Menu\n[MainMenu]\n  button Play: \"Play\"", scene.Show());
        Open("Settings");
        scene.Slide("Music", 0.3f);
        scene.Slide("Sound", 0.6f);
        scene.Click("ScoreBottom");
        Assert.Equal(0.3f, AudioManager.GetMusicVolume());

        Restart();
        scene.Wait(1f);
        Assert.Contains("button Play: \"Play\"", scene.Show());
        Assert.Equal(0.3f, AudioManager.GetMusicVolume());
        Open("Settings");
        Assert.Contains("slider Music: 0.30\n  \"Sound\"\n  slider Sound: 0.60", scene.Show());
        Assert.Contains("button ScoreBottom (selected)", scene.Show());

        Open("Back");
        StartRun();
        Assert.Contains("[Playing]\n  \"0\"", scene.Show());
        Assert.Equal("BottomScore", scene.PlayingMenu.GetComponentsInChildren<TextMeshProUGUI>().Single(t => t.color.a > 0f).name);
    }

    [Fact]
    public async Task ARunHopsLaysRowsAheadDropsThemBehindAndEndsOnTheGameOverScreen()
    {
        StartRun();
        Trove.SetStat("highscore", 0);
        // A Bonus tile on the way: its coin is counted in the run, and banked once at its end.
        Lay("Bonus");
        Hops("LR");
        Assert.Contains("ball at (4.0, 0.7, 4.0) on Normal; earned 50, regions 0; coins held 0; running", scene.Show());
        Hops("LRLRLRLRLR");
        Assert.Equal(0, scene.Game.numRegionsPassed);
        // The start region's last row, the 20th, holds its barrier.
        Hops("L");
        Assert.Contains("earned 51, regions 1", scene.Show());
        Assert.Equal(GameManager.RENDER_LENGTH, scene.Game.rowList.Count);
        Assert.InRange(scene.Game.rowList.Min(r => r.transform.position.x), 3f, 6f);
        Assert.True(scene.Game.rowList.Max(r => r.transform.position.x) > 10f);

        Assert.Equal("GameOver; You have completed the achievement \"First Steps\"!", EndRun());
        Assert.True(scene.Player.transform.position.y < 0.7f);
        Assert.Contains(Lines("Regions", "1", "Earned", "51", "Highscore", "51"), scene.Show());
        Assert.Contains("earned 51, regions 1; coins held 51; game over", scene.Show());

        // A playlist none of whose tracks loads waits a frame between tries, so the game runs on.
        await Task.Run(() =>
        {
            AudioManager.Instance.PlayMusicPlaylist(new List<string> { "Missing" });
            scene.Wait(4f);
        }).WaitAsync(TimeSpan.FromSeconds(30));
    }

    [Fact]
    public void APassedRegionPaysItsValueAndTheNextIsOneTheTroveOpened()
    {
        // Without the free Bouncer only the Treasury, which has no enemies, is open.
        Trove.ActivateItem("Bouncer", 0, false);
        StartRun();
        // Along the edge, clear of the Treasury's bonus tiles down its middle.
        Hops("LL");
        for (int i = 0; i < 20 && scene.Game.numRegionsPassed < 2; i++)
            Hops("LR");
        Assert.Equal("Treasury", GameManager.GetCurrentReferenceRegion().name);
        Assert.Contains("earned 6, regions 2", scene.Show());
    }

    [Theory]
    [InlineData("Push", "(5.0, 0.7, 4.0) on Normal")]
    [InlineData("Slip", "(4.0, 0.7, 5.0) on Normal")]
    [InlineData("Launch", "(4.0, 0.7, 6.0) on Normal")]
    [InlineData("Stick", "(3.0, 0.7, 4.0) on Stick")]
    public void MovingTilesCarryTheBallOnAndStickEatsATap(string _tile, string _after)
    {
        StartRun();
        Lay(_tile);
        Hops("L");
        scene.Wait(0.3f);
        Hops("R");
        Assert.Contains("ball at " + _after, scene.Show());
    }

    [Theory]
    [InlineData("Fall", 0)]
    [InlineData("Spike", 0)]
    [InlineData("Blink", 1)]
    public void DangerousTilesEndTheRun(string _tile, int _deathsToTile)
    {
        StartRun();
        Lay(_tile);
        // A Blink laid this way starts ghosted for 1.5 s, then holds for 1.5 s before ghosting again.
        scene.Wait(1f);
        Hops("L");
        scene.Wait(1.5f);
        Assert.True(scene.Game.gameOver);
        Assert.Equal(_deathsToTile, Trove.GetStat(_tile, 0, "times_died_to"));
    }

    [Fact]
    public void TouchingAnEnemyEndsTheRunAndCountsAgainstItsTier()
    {
        StartRun();
        Enemy burster = Spawn("Enemies/Burster", 1, 7);
        burster.transform.position = scene.Game.rowList[7].GetSpace(1).transform.position + Vector3.up * 0.7f;
        Hops("L");
        Assert.True(scene.Game.gameOver);
        Assert.Equal(1, Trove.GetStat("Burster", 1, "times_died_to"));
    }

    [Theory]
    [InlineData("Burster")]
    [InlineData("Crusher")]
    public void AnEnemyFallsWithItsTile(string _enemy)
    {
        StartRun();
        Enemy enemy = Spawn("Enemies/" + _enemy, 0, 5);
        Hops("R");
        Assert.False(enemy.falling);
        // Row 5 falls 2.5 s into the run, as the camera passes it.
        scene.Wait(2.4f);
        Assert.True(enemy.falling);
        Assert.False(scene.Game.gameOver);
    }

    [Fact]
    public void BossStatesMoveTheBossAndItsDeathCounts()
    {
        StartRun();
        Hops("L");
        AnimatorStateInfo state = new AnimatorStateInfo(0f);
        Enemy burster = Spawn("Bosses/BursterBoss", 0, 10);
        ScriptableObject.CreateInstance<BursterBossPrimaryAttack>().OnStateEnter(burster.GetComponent<Animator>(), state, 0);
        Row last = GameManager.GetLastRow();
        Assert.Contains(burster.transform.position - Vector3.up * 0.5f, Enumerable.Range(0, last.width).Select(i => last.GetSpace(i).transform.position));

        BouncerBoss boss = (BouncerBoss)Spawn("Bosses/BouncerBoss", 0, 10);
        Animator anim = boss.GetComponent<Animator>();
        Vector3 onBall = scene.Player.currentSpace.transform.position + Vector3.up * 0.5f;
        BouncerBossPrimaryAttackBehaviour attack = ScriptableObject.CreateInstance<BouncerBossPrimaryAttackBehaviour>();
        attack.OnStateEnter(anim, state, 0);
        Assert.Equal(onBall, boss.transform.position);

        BouncerBossDamageBehaviour damage = ScriptableObject.CreateInstance<BouncerBossDamageBehaviour>();
        damage.OnStateEnter(anim, state, 0);
        boss.transform.position = Vector3.zero;
        damage.OnStateUpdate(anim, state, 0);
        Assert.Equal(onBall, boss.transform.position);
        Assert.Equal(1, anim.GetInteger(AnimUtil.GetState("Damage")));
        damage.OnStateExit(anim, state, 0);
        Assert.Null(boss.currentSpace);

        // The next attack lands it again; dying, it stays on that tile until its death event.
        attack.OnStateEnter(anim, state, 0);
        boss.transform.position = Vector3.zero;
        BouncerBossDeathBehaviour death = ScriptableObject.CreateInstance<BouncerBossDeathBehaviour>();
        death.OnStateEnter(anim, state, 0);
        death.OnStateUpdate(anim, state, 0);
        Assert.Equal(onBall, boss.transform.position);
        boss.AnimationDeath();
        Assert.False(boss.gameObject.activeSelf);
        Assert.Equal(1, Trove.GetStat("BouncerBoss", 0, "times_defeated"));

        // The ball touches the Burster Boss's green shot, which flies at the boss; the boss is gone
        // before it gets there, and the shot bursts all the same.
        PlayerProjectile shot = Object.Instantiate(((BursterBoss)burster).goodProjectile);
        shot.transform.position = scene.Player.transform.position;
        shot.Setup(Vector3.zero, burster);
        scene.Wait(0.6f);
        Object.Destroy(burster.gameObject);
        scene.Wait(0.6f);
        Assert.True(shot == null);
    }

    [Fact]
    public void GameOverAnnouncesAchievementsAndRewardsOnceThenGoesHomeOrReplays()
    {
        Trove.SetStat("play_time", 301);
        Trove.SetStat("games_played", 8);
        Trove.SaveData();
        Restart();
        StartRun();
        Assert.Equal("GameOver; You have completed the achievement \"Really?\"!", EndRun());
        Assert.Equal(0, Trove.GetCurrency());

        Open("Replay");
        Assert.Equal("GameOver; Hey!\nHere's 50 coins as a thanks for playing.\nHope you're having fun!; " +
            "Be sure to check out the Trove! You can unlock cool new stuff there!", EndRun());
        Assert.Equal(50, Trove.GetCurrency());

        Open("Replay");
        Assert.Equal("GameOver", EndRun());
        Assert.Equal(50, Trove.GetCurrency());
        Open("Home");
        Assert.Contains("UI: Menu\n[MainMenu]\n  button Play: \"Play\"", scene.Show());

        // At four frames a second Replay is up before the old rows and their enemies are all taken
        // away; the next run still lays a board of its own, with none of them on it.
        StartRun();
        Spawn("Enemies/Burster", 0, 19);
        scene.Tap(false);
        for (int i = 0; i < 100 && !scene.Click("Replay"); i++)
            EngineHost.Step(0.25f);
        for (int i = 0; i < 8; i++)
            EngineHost.Step(0.25f);
        Assert.Equal(GameManager.RENDER_LENGTH, scene.Game.rowList.Count);
        Assert.Empty(Object.FindObjectsOfType<Enemy>());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void EveryFifthRunShowsAnAdvertisementUnlessAdFree(bool _adFree)
    {
        if (_adFree)
            Trove.UnlockItem("Ad_Free");
        StartRun();
        for (int run = 1; run < 5; run++)
        {
            Assert.DoesNotContain("Advertisement", EndRun());
            Open("Replay");
        }
        Assert.Equal(_adFree ? "GameOver" : "Advertisement; GameOver", EndRun());
    }

    [Fact]
    public void TheTroveSellsActivatesAndUsesItems()
    {
        Trove.AddCurrency(200);
        // Vintage is shown hidden until Heatwave is bought.
        Item("Effects/Vintage").prerequisites.Add(new Prerequisite { item = Item("Effects/Heatwave") });
        scene.Wait(1f);
        Open("Trove");
        string shown = scene.Show();
        Assert.Contains(Lines("Coins:  200") + "\n  button CPR: \"CPR:  8\"", shown);
        Assert.Contains(Lines("Bouncer") + "\n  button Tier1 1 (Bouncer, Active)", shown);
        Assert.Contains(Lines("BouncerBoss") + "\n  button Tier1 4 (BouncerBoss, Available): \"500 Coins\"", shown);

        Answer("Tier2", "Confirm");
        Assert.Contains("button Tier2 1 (Bouncer, Active)", scene.Show());
        Assert.Contains("CPR:  10", scene.Show());
        Assert.Contains("[Message]\n  \"Not enough coins!\"", Answer("Tier3", "OK"));
        Assert.Contains("\"Coins:  100\"", scene.Show());
        Assert.Contains("button Tier3 (Bouncer, Available)", scene.Show());

        scene.Click("Tier2");
        Assert.Contains("button Tier2 1 (Bouncer, Unactive)", scene.Show());
        Assert.Contains("CPR:  8", scene.Show());
        scene.Click("Tier2");
        Assert.True(Trove.IsItemActive("Bouncer", 1));

        Open("Effects");
        Assert.Contains(Lines("Effects", "Heatwave") + "\n  button Tier1 1 (Heatwave, Available): \"100 Coins\"", scene.Show());
        TroveMenuItemUI vintage = Object.FindObjectsOfType<TroveMenuItemUI>().Single(r => r.GetComponentInChildren<TextMeshProUGUI>().text == "Vintage");
        Answer("Tier1", "Confirm");
        Assert.Contains("\"Coins:  0\"", scene.Show());
        Assert.Same(Resources.Load("Materials/Vintage"), vintage.GetComponentInChildren<RawImage>().material);

        // A row set up before its Awake, as under a parent not yet active, still takes its clicks.
        vintage.gameObject.SetActive(false);
        TroveItemButton early = Object.Instantiate(vintage.gameObject).GetComponentInChildren<TroveItemButton>(true);
        vintage.gameObject.SetActive(true);
        early.Setup(Trove.GetTroveItems().Single(i => i.itemData.itemName == "Retro"), 0);
        early.GetComponent<Button>().onClick.Invoke();
        scene.Wait(0.5f);
        Assert.Contains("[Message]\n  \"Not enough coins!\"", scene.Show());
        scene.Click("OK");
        scene.Wait(1f);
        Open("Back");
        StartRun();
        Assert.True(scene.Game.heatwaveEffect.enabled);
        Assert.False(scene.Game.vintageEffect.enabled);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AdFreeIsUnlockedOnlyWhenTheStorePays(bool _pays)
    {
        EngineHost.BillingPays = _pays;
        scene.Wait(1f);
        Open("Trove");
        Open("AdFree");
        Open("BuyAdFree");
        Assert.Equal(_pays, Trove.IsItemActive("Ad_Free"));
        Assert.Equal(_pays, scene.Show().Contains("Ads are gone. Thank you for your support!"));
    }

    [Fact]
    public void AchievementTabsListEachAchievementWithItsProgress()
    {
        Trove.SetStat("games_played", 2);
        Trove.SetStat("regions_passed", 1);
        Trove.SetStat("play_time", 125);
        Trove.AdjustStat("Bouncer", 0, "times_died_to");
        Trove.SaveData();
        Restart();
        scene.Wait(1f);
        Open("Achievements");
        Assert.Contains(Lines("Regular", "Play 3 games.", "2 / 3", "First Steps", "Pass your first region.", "1 / 1",
            "Complete", "High Roller", "Earn 100 coins in one run.", "0 / 100", "Dedicated", "Play for five minutes in all.",
            "2m:5s / 5m", "???", "???", "0 / 1"), scene.Show());
        Open("Enemy");
        Assert.Contains(Lines("Bounced", "Get caught by a Bouncer.", "1 / 1", "Complete", "Crushed", "Get flattened by a Crusher.", "0 / 1", "Locked"), scene.Show());
        Open("Misc");
        Assert.Contains(Lines("Veteran", "Play 10 games.", "2 / 10", "Locked"), scene.Show());
    }

    [Fact]
    public void MessagesConfirmDenyAndClose()
    {
        Trove.AddCurrency(25);
        scene.Wait(1f);
        Open("Trove");
        Open("Balls");
        Assert.Contains("Available:  25 Cost:  25", Answer("Tier1", "Deny", 2));
        Assert.Contains("Coins:  25", scene.Show());
        Assert.False(Trove.IsItemActive("Gold"));
        Answer("Tier1", "Confirm", 2);
        Assert.True(Trove.IsItemActive("Gold"));

        scene.Click("CPR");
        scene.Wait(0.5f);
        Assert.Contains("[Message]\n  \"Coins Per Region (CPR)", scene.Show());
        scene.Click("OK");
        scene.Wait(1f);
        Assert.DoesNotContain("[Message]", scene.Show());
    }

    /// <summary>
    /// A free tier starts active only in a new save: the player's switch is kept.
    /// </summary>
    [Fact]
    public void ExitSavesAndQuitsAndTheNextStartReadsTheProgress()
    {
        Trove.AddCurrency(30);
        Trove.UnlockItem("Gold");
        Trove.ActivateItem("Classic", 0, false);
        Trove.SetStat("games_played", 4);
        Trove.AdjustStat("Bouncer", 1, "times_died_to", 2);
        scene.Wait(1f);
        scene.Click("Exit");
        scene.Wait(1f);
        Assert.True(scene.Quit);

        Restart();
        Assert.Equal(5, Trove.GetCurrency());
        Assert.Equal(4, Trove.GetStat("games_played"));
        Assert.Equal(2, Trove.GetStat("Bouncer", 1, "times_died_to"));
        Assert.True(Trove.IsItemActive("Gold"));
        Assert.False(Trove.IsItemActive("Classic"));
    }
}
