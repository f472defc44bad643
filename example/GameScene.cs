using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// The host's part of the game. Unity would load these assets and this scene from the project's
/// files, which don't exist here, so they are made in code (art and sound as blank placeholders)
/// with the real classes of src/, and frames are run on the engine stand-in. Program and the tests
/// both build the game through this class, so they play the same scene.
/// </summary>
public class GameScene
{
    #region Handles

    public GameManager Game { get; private set; }
    public PlayerController Player { get; private set; }
    public CameraManager Camera { get; private set; }
    public PlayingMenu PlayingMenu { get; private set; }
    public MessageMenu MessageMenu { get; private set; }

    /// <summary>
    /// Application.Quit only raises the host's flag; the host stops running frames on it.
    /// </summary>
    public bool Quit { get { return EngineHost.QuitRequested; } }

    #endregion

    #region Constants

    const float FRAME = 1f / 60f;
    const int SPACE_LAYER = 8;
    const int MODEL_LAYER = 9;

    /// <summary>
    /// Every sound name that src/ asks AudioManager for; a missing one is logged as an error.
    /// </summary>
    static readonly string[] SOUNDS = { "Menu Sound Button", "Menu Sound Back", "Menu Sound Dong", "Menu Sound Pop",
        "Menu Sound Denied", "Menu Sound Up", "Menu Sound Down" };

    #endregion

    #region Fields

    /// <summary>
    /// Prefab roots stay inactive while they are put together, so nothing wakes on them, and are
    /// marked as prefabs (then activated, so their clones are) once every asset exists.
    /// </summary>
    readonly List<GameObject> prefabs = new List<GameObject>();
    readonly Dictionary<string, ItemData> items = new Dictionary<string, ItemData>();
    readonly Dictionary<string, Material> effectMaterials = new Dictionary<string, Material>();
    int achievementOrder;

    // Assets the scene's objects name
    GameObject burst;
    GameObject ball;
    GameObject soundPrefab;
    GameObject rowPrefab;
    GameObject barrierPrefab;
    Region startRegion;
    TroveHeader titlePrefab;
    TroveHeader headerPrefab;
    TroveMenuItemUI itemUIPrefab;
    AchievementUI achievementUIPrefab;

    Transform uiRoot;
    UIManager ui;

    #endregion

    #region Build

    /// <summary>
    /// Builds the game afresh and runs its first frame, in which GameManager.Start opens the main
    /// menu. The seed makes runs repeatable; the data folder keeps PlayerPrefs between runs.
    /// </summary>
    public static GameScene Build(string _dataPath, int _seed = 1)
    {
        EngineHost.Reset();
        EngineHost.SetScreen(1080, 1920);
        Directory.CreateDirectory(_dataPath);
        EngineHost.SetDataPath(_dataPath);
        EngineHost.SetLayerName(SPACE_LAYER, "Space");
        EngineHost.SetLayerName(MODEL_LAYER, "Model");
        Random.InitState(_seed);

        GameScene scene = new GameScene();
        scene.RegisterAssets();
        scene.BuildScene();
        EngineHost.Step(FRAME);
        return scene;
    }

    #endregion

    #region Assets

    void RegisterAssets()
    {
        burst = Prefab("Burst", typeof(ParticleSystem), typeof(ParticleSystemRenderer));
        ball = Ball("Ball", Color.white);
        soundPrefab = Prefab("Sound", typeof(AudioSource));
        rowPrefab = Prefab("Row");
        rowPrefab.AddComponent<Row>();
        barrierPrefab = Prefab("RegionBarrier");
        barrierPrefab.AddComponent<RegionBarrier>();
        titlePrefab = Header("Title");
        headerPrefab = Header("Header");
        itemUIPrefab = ItemUIPrefab();
        achievementUIPrefab = AchievementUIPrefab();

        RegisterSpaces();
        RegisterEnemies();
        RegisterShopItems();
        RegisterRegions();
        RegisterAchievements();
        RegisterAudio();

        foreach (GameObject prefab in prefabs)
        {
            EngineHost.MarkPrefab(prefab);
            prefab.SetActive(true);
        }
    }

    /// <summary>
    /// One item per space class. SpaceManager pools each under "name-tier", and the player's and
    /// enemies' raycasts find tiles by the Space layer.
    /// </summary>
    void RegisterSpaces()
    {
        Tile<NormalSpace>("Normal", new Color(0.9f, 0.9f, 0.9f));
        Tile<FallSpace>("Fall", new Color(0.8f, 0.6f, 0.4f));
        Tile<PushSpace>("Push", new Color(0.4f, 0.6f, 1f)).randomizeDirection = true;
        Tile<SlipSpace>("Slip", new Color(0.6f, 0.9f, 1f));
        // Launch and Bonus animate through an Animator on the tile (the launch pad, the coin).
        Tile<LaunchSpace>("Launch", new Color(1f, 0.5f, 0.2f)).gameObject.AddComponent<Animator>();
        Tile<BlinkSpace>("Blink", new Color(0.8f, 0.4f, 1f)).randomStart = true;
        Tile<GhostSpace>("Ghost", new Color(0.7f, 0.7f, 0.8f)).randomStart = true;
        Tile<WallSpace>("Wall", new Color(0.3f, 0.3f, 0.3f));
        Tile<NullSpace>("Null", Color.black);

        // StickSpace takes its first child as the goo it shrinks away.
        StickSpace stick = Tile<StickSpace>("Stick", new Color(0.4f, 0.8f, 0.3f));
        Paint(Make("Goo", stick.transform, typeof(MeshRenderer)), new Color(0.2f, 0.6f, 0.1f));

        // The coin and the spikes sit where the ball rests, so landing on the tile meets them.
        BonusSpace bonus = Tile<BonusSpace>("Bonus", new Color(1f, 0.9f, 0.5f));
        bonus.gameObject.AddComponent<Animator>();
        GameObject coin = Make("Coin", bonus.transform, typeof(BoxCollider), typeof(MeshRenderer));
        Place(coin, Vector3.up * 0.7f, 0.5f, new Color(1f, 0.8f, 0f));
        Set(bonus, "coin", coin.AddComponent<Coin>());

        SpikeSpace spike = Tile<SpikeSpace>("Spike", new Color(0.6f, 0.6f, 0.6f));
        GameObject spikes = Make("Spikes", spike.transform, typeof(BoxCollider), typeof(Rigidbody), typeof(MeshRenderer));
        Place(spikes, Vector3.up * 0.6f, 0.6f, new Color(0.4f, 0.4f, 0.4f));
        spikes.AddComponent<Hazard>();
    }

    /// <summary>
    /// Enemies and bosses with the prefabs their fields name. Their Animators hold no controller
    /// (the stand-in plays none), so they stand where Setup puts them.
    /// </summary>
    void RegisterEnemies()
    {
        GameObject ring = Prefab("WarningRing", typeof(Animator), typeof(MeshRenderer));
        Paint(ring, Color.red);
        Projectile shot = Shot<Projectile>("Projectile", Color.red);
        shot.deathEffect = burst.GetComponent<ParticleSystem>();
        PlayerProjectile goodShot = Shot<PlayerProjectile>("PlayerProjectile", Color.green);
        goodShot.deathEffect = burst.GetComponent<ParticleSystem>();

        // Bouncers enter from off the board under their controllers, and a fall check at Start
        // would drop them at once, so only enemies that stand on a tile can fall.
        BouncerTier1 bouncer1 = MakeEnemy<BouncerTier1>("BouncerTier1", new Color(1f, 0.3f, 0.3f), false);
        bouncer1.warningRingPrefab = ring;
        BouncerTier2 bouncer2 = MakeEnemy<BouncerTier2>("BouncerTier2", new Color(0.9f, 0.1f, 0.1f), false);
        bouncer2.warningRingPrefab = ring;
        BouncerTier3 bouncer3 = MakeEnemy<BouncerTier3>("BouncerTier3", new Color(0.6f, 0f, 0f), false);
        bouncer3.spawnEnemy = bouncer2;
        BursterTier1 burster1 = MakeEnemy<BursterTier1>("BursterTier1", new Color(0.3f, 0.3f, 1f), true);
        burster1.projectile = shot;
        BursterTier2 burster2 = MakeEnemy<BursterTier2>("BursterTier2", new Color(0.1f, 0.1f, 0.7f), true);
        burster2.projectile = shot;
        CrusherTier1 crusher = MakeEnemy<CrusherTier1>("CrusherTier1", new Color(0.3f, 0.3f, 0.3f), true);

        BouncerBoss bouncerBoss = MakeEnemy<BouncerBoss>("BouncerBoss", new Color(0.5f, 0f, 0f), false, true);
        bouncerBoss.spawnEnemy = bouncer2;
        bouncerBoss.deathStartEffect = burst;
        BursterBoss bursterBoss = MakeEnemy<BursterBoss>("BursterBoss", new Color(0f, 0f, 0.5f), false, true);
        bursterBoss.projectile = shot;
        bursterBoss.goodProjectile = goodShot;
        bursterBoss.cannonDirections = new List<Vector3> { Vector3.forward, Vector3.right, Space.UP, Space.RIGHT };
        ChomperBoss chomper = MakeEnemy<ChomperBoss>("ChomperBoss", new Color(0.2f, 0.5f, 0.2f), false, true);
        chomper.segmentDeathEffect = burst;
        chomper.projectilePrefab = goodShot;
        for (int i = 1; i <= 3; i++)
        {
            GameObject segment = Make("Segment" + i, chomper.transform, typeof(MeshRenderer));
            segment.transform.localPosition = Space.DOWN * i;
            chomper.segments.Add(segment.transform);
        }

        // Bouncer tier 0 is free, so one region is open from the first run; the rest cost coins.
        Item("Items/Enemies/", "Bouncer", ItemType.Enemy, (bouncer1.gameObject, 0), (bouncer2.gameObject, 100), (bouncer3.gameObject, 250));
        Item("Items/Enemies/", "Burster", ItemType.Enemy, (burster1.gameObject, 150), (burster2.gameObject, 300));
        Item("Items/Enemies/", "Crusher", ItemType.Enemy, (crusher.gameObject, 200));
        Item("Items/Bosses/", "BouncerBoss", ItemType.Boss, (bouncerBoss.gameObject, 500));
        Item("Items/Bosses/", "BursterBoss", ItemType.Boss, (bursterBoss.gameObject, 750));
        Item("Items/Bosses/", "ChomperBoss", ItemType.Boss, (chomper.gameObject, 1000))
            .prerequisites.Add(new Prerequisite { item = items["Crusher"] });
    }

    /// <summary>
    /// Balls, effects and the premium Ad_Free. Each effect has a material under Materials/, which
    /// TroveMenuItemUI shows its icon through and the camera's image effect uses.
    /// </summary>
    void RegisterShopItems()
    {
        Item("Items/Skins/", "Classic", ItemType.Skin, (ball, 0));
        Item("Items/Skins/", "Gold", ItemType.Skin, (Ball("GoldBall", new Color(1f, 0.8f, 0f)), 25));

        string[] effects = { "Heatwave", "Antimatter", "Vintage", "Retro" };
        Color[] tints = { new Color(1f, 0.5f, 0.2f), new Color(0.2f, 0f, 0.4f), new Color(0.7f, 0.6f, 0.4f), new Color(0.3f, 1f, 0.3f) };
        int[] costs = { 100, 150, 50, 75 };
        for (int i = 0; i < effects.Length; i++)
        {
            Material material = Mat(tints[i]);
            material.name = effects[i];
            effectMaterials[effects[i]] = material;
            EngineHost.RegisterResource("Materials/" + effects[i], material);
            Item("Items/Effects/", effects[i], ItemType.Effect, (null, costs[i]));
        }

        // Premium costs are in cents, paid in the store rather than in coins.
        Item("Items/Premium/", "Ad_Free", ItemType.None, (null, 199)).isPremium = true;
    }

    /// <summary>
    /// Regions open as the enemies they list are bought, which raises CPR. Tiles: the first space
    /// fills each row, and the mode picks which tiles draw from the whole weighted list.
    /// </summary>
    void RegisterRegions()
    {
        startRegion = MakeRegion("Start", RowMode.Random, 1, Color.white, null, ("Normal", 1f));
        startRegion.minRows = GameManager.RENDER_LENGTH;
        startRegion.maxRows = GameManager.RENDER_LENGTH;

        Listed(MakeRegion("Meadow", RowMode.Random, 10, new Color(0.85f, 1f, 0.85f), new[] { Foe("Bouncer", 0) },
            ("Normal", 6f), ("Fall", 1f)));
        Listed(MakeRegion("Treasury", RowMode.Center, 5, new Color(1f, 0.95f, 0.8f), null,
            ("Normal", 3f), ("Bonus", 1f)));
        Listed(MakeRegion("Slopes", RowMode.Linear, 15, new Color(0.85f, 0.95f, 1f), new[] { Foe("Bouncer", 1) },
            ("Normal", 2f), ("Slip", 1f), ("Push", 1f)));
        Listed(MakeRegion("Minefield", RowMode.Checkerboard, 20, new Color(1f, 0.9f, 0.85f), new[] { Foe("Burster", 0) },
            ("Normal", 3f), ("Launch", 1f), ("Stick", 1f), ("Spike", 1f)));
        Listed(MakeRegion("Ruins", RowMode.Zigzag, 25, new Color(0.9f, 0.85f, 1f), new[] { Foe("Crusher", 0) },
            ("Normal", 2f), ("Blink", 1f), ("Ghost", 1f)));
        Listed(MakeRegion("Gauntlet", RowMode.LinearWithCorners, 30, new Color(1f, 0.85f, 0.85f),
            new[] { Foe("Burster", 1), Foe("Bouncer", 2) }, ("Normal", 3f), ("Fall", 1f), ("Spike", 1f)));

        // A boss region runs its subregions (not listed themselves) until the boss ends it.
        Region arena = MakeRegion("Arena", RowMode.Nonedges, 50, new Color(0.8f, 0.7f, 0.7f),
            new[] { Foe("BouncerBoss", 0) }, ("Normal", 1f));
        arena.subregions = new List<Region> {
            MakeRegion("ArenaOpen", RowMode.Random, 0, arena.regionBackground, new[] { Foe("Bouncer", 0) }, ("Normal", 4f), ("Fall", 1f)),
            MakeRegion("ArenaLane", RowMode.Linear, 0, arena.regionBackground, null, ("Normal", 3f), ("Launch", 1f)) };
        Listed(arena);
        Listed(MakeRegion("Cannons", RowMode.Random, 60, new Color(0.7f, 0.7f, 0.9f), new[] { Foe("BursterBoss", 0) }, ("Normal", 1f)));
        Listed(MakeRegion("Jaws", RowMode.Nonedges, 75, new Color(0.7f, 0.9f, 0.7f), new[] { Foe("ChomperBoss", 0) },
            ("Normal", 4f), ("Ghost", 1f)));
    }

    /// <summary>
    /// A few of each kind: on a global stat, on an item and tier, one counted in seconds, hidden
    /// ones, and ones behind an item or another achievement.
    /// </summary>
    void RegisterAchievements()
    {
        AchievementData regular = Goal("Regular", "Play 3 games.", AchievementType.General, "games_played", 3);
        Goal("First Steps", "Pass your first region.", AchievementType.General, "regions_passed", 1);
        Goal("High Roller", "Earn 100 coins in one run.", AchievementType.General, "highscore", 100);
        Goal("Dedicated", "Play for five minutes in all.", AchievementType.General, "play_time", 300).isSeconds = true;
        Goal("Really?", "End a run without passing a single region.", AchievementType.General, "really", 1).hidden = true;

        Goal("Bounced", "Get caught by a Bouncer.", AchievementType.Enemy, "times_died_to", 1, "Bouncer");
        Goal("Crushed", "Get flattened by a Crusher.", AchievementType.Enemy, "times_died_to", 1, "Crusher")
            .prerequisites.Add(new Prerequisite { item = items["Crusher"] });
        Goal("Giant Slayer", "Defeat the Bouncer Boss.", AchievementType.Enemy, "times_defeated", 1, "BouncerBoss")
            .prerequisites.Add(new Prerequisite { item = items["BouncerBoss"] });

        Goal("Hot Stuff", "Play 3 runs with Heatwave on.", AchievementType.Misc, "heatwave", 3)
            .prerequisites.Add(new Prerequisite { item = items["Heatwave"] });
        Goal("Hell", "Play with Heatwave and Antimatter together.", AchievementType.Misc, "hell", 1).hidden = true;
        Goal("Veteran", "Play 10 games.", AchievementType.Misc, "games_played", 10)
            .achievementPrerequisites.Add(new AchievementPrerequisite { achievement = regular });
    }

    /// <summary>
    /// Silent clips with a length, so music plays through its playlist. AudioManager caches every
    /// clip by its bare name, so names are unique across music and sounds.
    /// </summary>
    void RegisterAudio()
    {
        EngineHost.RegisterResource("Audio/Music/D&B Intro", AudioClip.Create("D&B Intro", 44100 * 8, 1, 44100, false));
        EngineHost.RegisterResource("Audio/Music/D&B", AudioClip.Create("D&B", 44100 * 60, 1, 44100, false));
        foreach (string sound in SOUNDS)
        {
            EngineHost.RegisterResource("Audio/Sounds/" + sound, AudioClip.Create(sound, 22050, 1, 44100, false));
        }
    }

    #endregion

    #region Asset Helpers

    /// <summary>
    /// A tile prefab on the Space layer, with a unit box (what raycasts hit) and a renderer, whose
    /// material Space copies to restore after a fall has faded it.
    /// </summary>
    T Tile<T>(string _name, Color _color) where T : Space
    {
        GameObject tile = Prefab(_name, typeof(BoxCollider), typeof(MeshRenderer));
        tile.layer = SPACE_LAYER;
        tile.GetComponent<BoxCollider>().size = Vector3.one;
        Paint(tile, _color);
        T space = tile.AddComponent<T>();
        Item("Items/Spaces/", _name, ItemType.Space, (tile, 0));
        return space;
    }

    /// <summary>
    /// An enemy prefab: tagged so projectiles and hazards know it, a trigger box on a kinematic
    /// body (how it meets the player), an Animator for its controller, and a model as first child,
    /// which several enemies aim at or cast from.
    /// </summary>
    T MakeEnemy<T>(string _name, Color _color, bool _canFall, bool _boss = false) where T : Enemy
    {
        GameObject go = Prefab(_name, typeof(BoxCollider), typeof(Rigidbody), typeof(Animator));
        go.tag = "Enemy";
        Place(go, Vector3.zero, 0.6f, _color);
        Paint(Make("Model", go.transform, typeof(MeshRenderer)), _color);
        T enemy = go.AddComponent<T>();
        enemy.canFall = _canFall;
        enemy.isBoss = _boss;
        enemy.deathEffect = burst;
        return enemy;
    }

    T Shot<T>(string _name, Color _color) where T : MonoBehaviour
    {
        GameObject go = Prefab(_name, typeof(BoxCollider), typeof(Rigidbody), typeof(MeshRenderer));
        Place(go, Vector3.zero, 0.3f, _color);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// GameManager reads the ball's MeshRenderer for the burst on death.
    /// </summary>
    GameObject Ball(string _name, Color _color)
    {
        GameObject go = Prefab(_name, typeof(MeshRenderer));
        go.transform.localScale = Vector3.one * 0.5f;
        Paint(go, _color);
        return go;
    }

    ItemData Item(string _folder, string _name, ItemType _type, params (GameObject prefab, int cost)[] _tiers)
    {
        ItemData data = ScriptableObject.CreateInstance<ItemData>();
        data.name = _name;
        data.itemName = _name;
        data.itemType = _type;
        data.numTiers = _tiers.Length;
        foreach (var tier in _tiers)
        {
            data.tierInfo.Add(new TierInformation { spawnPrefab = tier.prefab, cost = tier.cost, iconFrames = new Texture[] { new Texture2D(1, 1) } });
        }
        EngineHost.RegisterResource(_folder + _name, data);
        items[_name] = data;
        return data;
    }

    Region MakeRegion(string _name, RowMode _mode, int _value, Color _background, SpawnableEnemy[] _enemies, params (string name, float rate)[] _spaces)
    {
        GameObject go = Prefab(_name);
        Region region = go.AddComponent<Region>();
        region.mode = _mode;
        region.value = _value;
        region.regionBackground = _background;
        region.minRows = 4;
        region.maxRows = 8;
        region.enemyList = new List<SpawnableEnemy>(_enemies ?? new SpawnableEnemy[0]);
        foreach (var space in _spaces)
        {
            region.spaces.Add(new SpawnableSpace { space = items[space.name], spawnRate = space.rate });
        }
        return region;
    }

    void Listed(Region _region)
    {
        EngineHost.RegisterResource("Regions/" + _region.name, _region.gameObject);
    }

    SpawnableEnemy Foe(string _name, int _tier)
    {
        return new SpawnableEnemy { enemy = items[_name], tier = _tier, spawnRate = 0.3f, spawnLimit = 2 };
    }

    AchievementData Goal(string _name, string _description, AchievementType _type, string _stat, int _goal, string _item = null)
    {
        AchievementData data = ScriptableObject.CreateInstance<AchievementData>();
        data.name = _name;
        data.achievementName = _name;
        data.achievementDescription = _description;
        data.type = _type;
        data.sortOrder = achievementOrder++;
        data.goals = new List<AchievementInfo> { new AchievementInfo { itemName = _item, stat = _stat, goal = _goal } };
        EngineHost.RegisterResource("Achievements/" + _name, data);
        return data;
    }

    /// <summary>
    /// TroveHeader takes its text from its first text child.
    /// </summary>
    TroveHeader Header(string _name)
    {
        GameObject go = Prefab(_name, typeof(RectTransform));
        Text("Text", go.transform, string.Empty);
        return go.AddComponent<TroveHeader>();
    }

    /// <summary>
    /// One shop row: the icon, the item's name and a button per tier (TroveMenuItemUI switches
    /// off the ones an item doesn't have). Clones keep the button names, so `click Tier1 N`
    /// counts down the visible rows.
    /// </summary>
    TroveMenuItemUI ItemUIPrefab()
    {
        GameObject row = Prefab("ItemUI", typeof(RectTransform));
        TroveMenuItemUI ui = row.AddComponent<TroveMenuItemUI>();
        Set(ui, "icon", Make("Icon", row.transform, typeof(RectTransform), typeof(RawImage)).GetComponent<RawImage>());
        Set(ui, "hiddenMaterial", Mat(Color.black));
        Set(ui, "itemName", Text("Name", row.transform, string.Empty));
        List<TroveItemButton> buttons = new List<TroveItemButton>();
        for (int i = 1; i <= 3; i++)
        {
            GameObject go = Make("Tier" + i, row.transform, typeof(RectTransform), typeof(Image), typeof(Button), typeof(Animator));
            TroveItemButton button = go.AddComponent<TroveItemButton>();
            Set(button, "priceText", Text("Price", go.transform, string.Empty));
            Set(button, "tierText", Text("Tier", go.transform, "Tier " + i));
            buttons.Add(button);
        }
        Set(ui, "buttons", buttons);
        return ui;
    }

    /// <summary>
    /// A row shows the name, description and progress; the marks are texts that it switches.
    /// </summary>
    AchievementUI AchievementUIPrefab()
    {
        GameObject row = Prefab("AchievementUI", typeof(RectTransform));
        AchievementUI ui = row.AddComponent<AchievementUI>();
        Set(ui, "nameText", Text("Name", row.transform, string.Empty));
        Set(ui, "descriptionText", Text("Description", row.transform, string.Empty));
        Set(ui, "progressText", Text("Progress", row.transform, string.Empty));
        Set(ui, "completeMark", Text("Complete", row.transform, "Complete").gameObject);
        Set(ui, "lockedMark", Text("Locked", row.transform, "Locked").gameObject);
        return ui;
    }

    GameObject Prefab(string _name, params Type[] _types)
    {
        GameObject go = Make(_name, null, _types);
        prefabs.Add(go);
        return go;
    }

    /// <summary>
    /// A trigger box on a kinematic body, where one is present: the stand-in, like the engine,
    /// reports a trigger only when one of the pair has a Rigidbody.
    /// </summary>
    static void Place(GameObject _go, Vector3 _position, float _size, Color _color)
    {
        _go.transform.localPosition = _position;
        BoxCollider box = _go.GetComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = Vector3.one * _size;
        Rigidbody body = _go.GetComponent<Rigidbody>();
        if (body != null)
        {
            body.isKinematic = true;
        }
        if (_go.GetComponent<MeshRenderer>() != null)
        {
            Paint(_go, _color);
        }
    }

    static void Paint(GameObject _go, Color _color)
    {
        _go.GetComponent<MeshRenderer>().material = Mat(_color);
    }

    static Material Mat(Color _color)
    {
        return new Material(Shader.Find("Standard")) { color = _color };
    }

    #endregion

    #region Scene

    /// <summary>
    /// Each object is woken in the order Unity's scene would: the singletons that others read in
    /// Awake first (Trove before AchievementManager, which reads stats), the player, then the UI.
    /// </summary>
    void BuildScene()
    {
        Root<Trove>("Trove");
        Root<AudioManager>("AudioManager", _audio => {
            _audio.musicSource = Make("Music", _audio.transform, typeof(AudioSource)).GetComponent<AudioSource>();
            _audio.soundEffectPrefab = soundPrefab;
        });
        Root<AchievementManager>("AchievementManager");
        Root<PurchaseManager>("PurchaseManager", _purchases => _purchases.availableProducts = new List<PremiumItem> {
            new PremiumItem { itemName = "Ad_Free", productID = PurchaseManager.PRODUCT_PREFIX + "ad_free" } });
        Root<SpaceManager>("SpaceManager", _spaces => {
            _spaces.rowPrefab = rowPrefab;
            _spaces.regionBarrierPrefab = barrierPrefab;
        });

        // The camera looks down on the board from behind; the rig carries it (and the bosses)
        // along the board as the run goes on.
        GameObject rig = Make("CameraRig", null);
        GameObject view = Make("Camera", rig.transform, typeof(UnityEngine.Camera));
        view.transform.localPosition = new Vector3(-4f, 9f, -4f);
        view.transform.localRotation = Quaternion.Euler(50f, 45f, 0f);
        // White, as GameManager leaves it at game over, so the first run's colour fades in as later ones do.
        view.GetComponent<UnityEngine.Camera>().backgroundColor = Color.white;
        Camera = view.AddComponent<CameraManager>();
        Transform bossHolder = Make("BossHolder", rig.transform).transform;
        bossHolder.localPosition = Space.UP * 8f;
        rig.SetActive(true);

        Game = Root<GameManager>("GameManager", _game => {
            _game.cameraRig = rig;
            _game.bossHolder = bossHolder;
            _game.heatwaveEffect = ImageEffect(view, "Heatwave");
            _game.antimatterEffect = ImageEffect(view, "Antimatter");
            _game.vintageEffect = ImageEffect(view, "Vintage");
            _game.retroEffect = ImageEffect(view, "Retro");
            _game.spaceDestroyEffect = burst;
            _game.defaultBall = ball;
            _game.defaultRegion = startRegion;
            _game.SpaceMask = 1 << SPACE_LAYER;
        });

        GameObject player = Make("Player", null, typeof(BoxCollider), typeof(Rigidbody));
        player.tag = "Player";
        player.transform.position = Game.playerStartPosition;
        player.GetComponent<BoxCollider>().size = Vector3.one * 0.5f;
        player.GetComponent<Rigidbody>().isKinematic = true;
        Player = player.AddComponent<PlayerController>();
        player.SetActive(true);

        BuildUI();
    }

    /// <summary>
    /// The UI root wakes last, with its menus below it in drawing order, the message on top.
    /// Every canvas starts off: UIManager shows one menu at a time.
    /// </summary>
    void BuildUI()
    {
        GameObject root = Make("UI", null, typeof(RectTransform));
        uiRoot = root.transform;
        ui = root.AddComponent<UIManager>();
        // The backdrop between the menus and the board, faded out while playing.
        Set(ui, "fadePanel", Panel("FadePanel", uiRoot, 1f));
        Set(ui, "mainMenu", BuildMainMenu());
        Set(ui, "troveMenu", BuildTroveMenu());
        Set(ui, "settingsMenu", BuildSettingsMenu());
        Set(ui, "playingMenu", PlayingMenu = BuildPlayingMenu());
        Set(ui, "gameOverMenu", BuildGameOverMenu());
        Set(ui, "achievementMenu", BuildAchievementMenu());
        AdvertisementMenu advertisement = MakeMenu<AdvertisementMenu>("Advertisement");
        Text("Text", advertisement.transform, "Advertisement");
        Set(ui, "advertisementMenu", advertisement);
        Set(ui, "messageMenu", MessageMenu = BuildMessageMenu());
        root.SetActive(true);
    }

    /// <summary>
    /// The logo and button texts start clear and unpressable: the menu fades them in.
    /// </summary>
    MainMenu BuildMainMenu()
    {
        MainMenu menu = MakeMenu<MainMenu>("MainMenu");
        Transform parent = menu.transform;
        Set(menu, "Logo", Panel("Logo", parent, 0f));
        Set(menu, "PlayButton", MakeButton("Play", parent, "Play", menu.PlayButtonPressed, false, 0f));
        Set(menu, "TroveButton", MakeButton("Trove", parent, "Trove", menu.TroveButtonPressed, false, 0f));
        Set(menu, "AchievementButton", MakeButton("Achievements", parent, "Achievements", menu.AchievementButtonPressed, false, 0f));
        Set(menu, "SettingsButton", MakeButton("Settings", parent, "Settings", menu.SettingsButtonPressed, false, 0f));
        Set(menu, "ExitButton", MakeButton("Exit", parent, "Exit", menu.ExitButtonPressed, false, 0f));
        return menu;
    }

    TroveMenu BuildTroveMenu()
    {
        TroveMenu menu = MakeMenu<TroveMenu>("Trove");
        Transform parent = menu.transform;
        Set(menu, "titlePrefab", titlePrefab);
        Set(menu, "headerPrefab", headerPrefab);
        Set(menu, "itemUIPrefab", itemUIPrefab);
        Set(menu, "coinsText", Text("Coins", parent, "Coins:  0"));
        // The CPR line is itself the button that explains CPR.
        Button cpr = MakeButton("CPR", parent, "CPR:  0", menu.CPRInfoButtonPressed, false);
        Set(menu, "cprInfoButton", cpr);
        Set(menu, "cprText", cpr.GetComponentInChildren<TextMeshProUGUI>(true));

        Transform pages = Make("Pages", parent, typeof(RectTransform)).transform;
        Transform tabs = Make("Tabs", parent, typeof(RectTransform)).transform;
        Tab(menu, "enemy", pages, tabs, "Enemies", menu.EnemyButtonPressed);
        Tab(menu, "skin", pages, tabs, "Balls", menu.SkinButtonPressed);
        Tab(menu, "bonus", pages, tabs, "Effects", menu.BonusButtonPressed);

        // The ad-free page shows the offer, or a thank-you once it is owned.
        GameObject adPage = Make("AdFreePage", pages, typeof(RectTransform), typeof(Canvas));
        adPage.GetComponent<Canvas>().enabled = false;
        Set(menu, "adFreeCanvas", adPage.GetComponent<Canvas>());
        Transform panel = Make("Panel", adPage.transform, typeof(RectTransform)).transform;
        Set(menu, "adFreePanel", panel.gameObject);
        GameObject withAds = Make("WithAds", panel, typeof(RectTransform));
        Text("Offer", withAds.transform, "Enjoy the game without ads, for good.");
        MakeButton("BuyAdFree", withAds.transform, "Go Ad-Free", menu.PurchaseAdFree);
        Set(menu, "withAdsPanel", withAds);
        GameObject noAds = Make("NoAds", panel, typeof(RectTransform));
        Text("Thanks", noAds.transform, "Ads are gone. Thank you for your support!");
        noAds.SetActive(false);
        Set(menu, "noAdsPanel", noAds);
        Set(menu, "adFreeIcon", MakeButton("AdFree", tabs, "Ad-Free", menu.AdFreeButtonPressed).gameObject.AddComponent<Animator>());

        Set(menu, "backButton", MakeButton("Back", parent, "Back", menu.BackButtonPressed, false));
        Set(menu, "fadePanelMiddle", Panel("FadePanelMiddle", parent, 0f));
        Set(menu, "fadePanel", Panel("FadePanel", parent, 1f));
        return menu;
    }

    SettingsMenu BuildSettingsMenu()
    {
        SettingsMenu menu = MakeMenu<SettingsMenu>("Settings");
        Transform parent = menu.transform;
        Text("Title", parent, "Settings");
        Set(menu, "musicVolumeSlider", MakeSlider("Music", parent));
        Set(menu, "soundVolumeSlider", MakeSlider("Sound", parent));

        // The chosen place shows through the Animator on each choice's child (State 1).
        Text("ScoreLabel", parent, "Score");
        (string field, string name, string label, int choice)[] choices = {
            ("ScoreTopButton", "ScoreTop", "Top", (int)ScoreDisplay.Top),
            ("ScoreBottomButton", "ScoreBottom", "Bottom", (int)ScoreDisplay.Bottom),
            ("ScoreOffButton", "ScoreOff", "Off", (int)ScoreDisplay.Off) };
        foreach (var choice in choices)
        {
            int selection = choice.choice;
            Button button = MakeButton(choice.name, parent, choice.label, () => menu.ScoreDisplayButtonPressed(selection));
            Make("Mark", button.transform, typeof(RectTransform), typeof(Animator));
            Set(menu, choice.field, button);
        }

        MakeButton("Store", parent, "Rate Us", ui.OpenStorePage);
        Set(menu, "backButton", MakeButton("Back", parent, "Back", menu.BackButtonPressed, false));
        Set(menu, "fadePanel", Panel("FadePanel", parent, 1f));
        return menu;
    }

    PlayingMenu BuildPlayingMenu()
    {
        PlayingMenu menu = MakeMenu<PlayingMenu>("Playing");
        Transform parent = menu.transform;
        Set(menu, "FadePanel", Panel("TutorialPanel", parent, 0f));
        Set(menu, "LeftTutorialText", Text("LeftTutorial", parent, "Tap the left side to hop left", 0f, true).GetComponent<FadeUIItem>());
        Set(menu, "RightTutorialText", Text("RightTutorial", parent, "Tap the right side to hop right", 0f, true).GetComponent<FadeUIItem>());
        Set(menu, "BottomTutorialText", Text("BottomTutorial", parent, "Keep moving: the tiles fall away behind you!", 0f, true).GetComponent<FadeUIItem>());
        Set(menu, "TutorialBarrier", (RectTransform)Make("TutorialBarrier", parent, typeof(RectTransform), typeof(Image)).transform);
        foreach (string place in new[] { "Top", "Bottom" })
        {
            TextMeshProUGUI score = Text(place + "Score", parent, "0", 0f, true);
            score.gameObject.AddComponent<Animator>();
            Set(menu, place + "ScoreText", score);
        }
        Set(menu, "normalColor", Color.black);
        Set(menu, "antiColor", Color.white);
        return menu;
    }

    GameOverMenu BuildGameOverMenu()
    {
        GameOverMenu menu = MakeMenu<GameOverMenu>("GameOver");
        Transform parent = menu.transform;
        Set(menu, "EndText", Text("EndText", parent, string.Empty, 0f, true));
        Set(menu, "EndTextSayings", new List<string> { "Game Over", "So Close!", "Ouch!", "Try Again!" });
        foreach (var stat in new[] { ("Region", "Regions"), ("Earned", "Earned"), ("Highscore", "Highscore") })
        {
            Set(menu, stat.Item1 + "Text", Text(stat.Item1, parent, stat.Item2, 0f, true));
            Set(menu, stat.Item1 + "NumberText", Text(stat.Item1 + "Number", parent, "0", 0f, true));
        }
        Set(menu, "HomeButton", MakeButton("Home", parent, "Home", menu.HomeButtonPressed, false, 0f));
        Set(menu, "ReplayButton", MakeButton("Replay", parent, "Replay", menu.RestartButtonPressed, false, 0f));
        Set(menu, "AdFreeButton", MakeButton("AdFree", parent, "Go Ad-Free", menu.AdFreeButtonPressed, false, 0f));
        return menu;
    }

    AchievementMenu BuildAchievementMenu()
    {
        AchievementMenu menu = MakeMenu<AchievementMenu>("Achievements");
        Transform parent = menu.transform;
        Set(menu, "titlePrefab", titlePrefab);
        Set(menu, "headerPrefab", headerPrefab);
        Set(menu, "achievementUIPrefab", achievementUIPrefab);

        Text("Title", parent, "Achievements");
        Transform pages = Make("Pages", parent, typeof(RectTransform)).transform;
        Transform tabs = Make("Tabs", parent, typeof(RectTransform)).transform;
        Tab(menu, "general", pages, tabs, "General", menu.GeneralButtonPressed);
        Tab(menu, "enemy", pages, tabs, "Enemy", menu.EnemyButtonPressed);
        Tab(menu, "misc", pages, tabs, "Misc", menu.MiscButtonPressed);
        Set(menu, "backButton", MakeButton("Back", parent, "Back", menu.BackButtonPressed, false));
        Set(menu, "fadePanelMiddle", Panel("FadePanelMiddle", parent, 0f));
        Set(menu, "fadePanel", Panel("FadePanel", parent, 1f));
        return menu;
    }

    MessageMenu BuildMessageMenu()
    {
        MessageMenu menu = MakeMenu<MessageMenu>("Message");
        Transform parent = menu.transform;
        Set(menu, "backPanelFade", Panel("BackPanel", parent, 0f));
        FadeUIItem panel = Panel("MessagePanel", parent, 0f);
        Set(menu, "messagePanelFade", panel);
        Set(menu, "messageText", Text("MessageText", panel.transform, string.Empty, 0f, true));
        Set(menu, "okButton", MakeButton("OK", panel.transform, "OK", menu.ConfirmButtonPressed, false, 0f));
        Set(menu, "confirmButton", MakeButton("Confirm", panel.transform, "Yes", menu.ConfirmButtonPressed, false, 0f));
        Set(menu, "denyButton", MakeButton("Deny", panel.transform, "No", menu.DenyButtonPressed, false, 0f));
        return menu;
    }

    #endregion

    #region Scene Helpers

    /// <summary>
    /// A scene root with one of the game's components, woken only once its fields are wired.
    /// </summary>
    static T Root<T>(string _name, Action<T> _wire = null) where T : Component
    {
        GameObject go = Make(_name, null);
        T component = go.AddComponent<T>();
        _wire?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    /// <summary>
    /// A new object under _parent, or else a root left inactive until it is complete, since Awake
    /// runs as an object becomes active and reads what the scene wired. Only engine components go
    /// in _types; the game's own are added once the object can't wake early.
    /// </summary>
    static GameObject Make(string _name, Transform _parent, params Type[] _types)
    {
        GameObject go = new GameObject(_name, _types);
        if (_parent == null)
        {
            go.SetActive(false);
        }
        else
        {
            go.transform.parent = _parent;
        }
        return go;
    }

    CustomImageEffect ImageEffect(GameObject _camera, string _name)
    {
        CustomImageEffect effect = _camera.AddComponent<CustomImageEffect>();
        effect.material = effectMaterials[_name];
        effect.enabled = false;
        return effect;
    }

    T MakeMenu<T>(string _name) where T : UIMenu
    {
        GameObject go = Make(_name, uiRoot, typeof(RectTransform), typeof(Canvas));
        go.GetComponent<Canvas>().enabled = false;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// A page of the Trove or the achievements: a canvas of its own and a scroll view whose
    /// content the menu fills, with its tab button, whose Animator is the icon the menu lights.
    /// </summary>
    static void Tab(UIMenu _menu, string _field, Transform _pages, Transform _tabs, string _button, UnityAction _onClick)
    {
        GameObject page = Make(_button + "Page", _pages, typeof(RectTransform), typeof(Canvas), typeof(ScrollRect));
        page.GetComponent<Canvas>().enabled = false;
        Set(_menu, _field + "Canvas", page.GetComponent<Canvas>());
        Set(_menu, _field + "ScrollRect", page.GetComponent<ScrollRect>());
        Set(_menu, _field + "UIParent", Make("Content", page.transform, typeof(RectTransform)).transform);
        Set(_menu, _field + "Icon", MakeButton(_button, _tabs, _button, _onClick).gameObject.AddComponent<Animator>());
    }

    /// <summary>
    /// Black text; a faded one carries a FadeUIItem, which starts from the alpha given here.
    /// </summary>
    static TextMeshProUGUI Text(string _name, Transform _parent, string _text, float _alpha = 1f, bool _fade = false)
    {
        GameObject go = Make(_name, _parent, typeof(RectTransform), typeof(TextMeshProUGUI));
        TextMeshProUGUI text = go.GetComponent<TextMeshProUGUI>();
        text.text = _text;
        text.color = new Color(0f, 0f, 0f, _alpha);
        if (_fade)
        {
            go.AddComponent<FadeUIItem>();
        }
        return text;
    }

    /// <summary>
    /// Menus fade a button through its first child, its label.
    /// </summary>
    static Button MakeButton(string _name, Transform _parent, string _label, UnityAction _onClick, bool _pressable = true, float _alpha = 1f)
    {
        GameObject go = Make(_name, _parent, typeof(RectTransform), typeof(Image), typeof(Button));
        Text("Label", go.transform, _label, _alpha, true);
        Button button = go.GetComponent<Button>();
        button.interactable = _pressable;
        button.onClick.AddListener(_onClick);
        return button;
    }

    static FadeUIItem Panel(string _name, Transform _parent, float _alpha)
    {
        GameObject go = Make(_name, _parent, typeof(RectTransform), typeof(Image));
        go.GetComponent<Image>().color = new Color(1f, 1f, 1f, _alpha);
        return go.AddComponent<FadeUIItem>();
    }

    static Slider MakeSlider(string _name, Transform _parent)
    {
        Text(_name + "Label", _parent, _name);
        GameObject go = Make(_name, _parent, typeof(RectTransform), typeof(Slider));
        go.AddComponent<SliderEventHandler>();
        return go.GetComponent<Slider>();
    }

    /// <summary>
    /// Sets a field as the scene file would. Many are private [SerializeField] ones that only the
    /// engine's serializer writes; a wrong name is a slip in this file, so it throws.
    /// </summary>
    static void Set(object _target, string _field, object _value)
    {
        for (Type type = _target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(_field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null)
            {
                field.SetValue(_target, _value);
                return;
            }
        }
        throw new MissingFieldException(_target.GetType().Name, _field);
    }

    #endregion

    #region Driving

    /// <summary>
    /// Runs frames of 1/60 s; none once the game has quit, as the engine would have stopped.
    /// </summary>
    public void Wait(float _seconds)
    {
        for (int i = Mathf.RoundToInt(_seconds / FRAME); i > 0 && !Quit; i--)
        {
            EngineHost.Step(FRAME);
        }
    }

    /// <summary>
    /// A tap on the middle of that half of the screen, then the frame that reads it.
    /// </summary>
    public void Tap(bool _right)
    {
        EngineHost.Tap(new Vector2(Screen.width * (_right ? 0.75f : 0.25f), Screen.height / 2f));
        EngineHost.Step(FRAME);
    }

    /// <summary>
    /// Presses the N-th visible, pressable button of that name, in hierarchy order. While a
    /// message is up, its panel covers the screen, so only its own buttons can be reached.
    /// </summary>
    public bool Click(string _name, int _n = 1)
    {
        Canvas message = MessageMenu.GetComponent<Canvas>();
        foreach (Component part in Parts(message.enabled ? MessageMenu.transform : uiRoot))
        {
            Button button = part as Button;
            if (button != null && button.interactable && button.name == _name && --_n == 0)
            {
                button.onClick.Invoke();
                return true;
            }
        }
        Debug.Log("No pressable button \"" + _name + "\" on the screen.");
        return false;
    }

    /// <summary>
    /// Drags the visible slider of that name to the value and lets go, so its handler plays the
    /// sound a real drag's end would.
    /// </summary>
    public bool Slide(string _name, float _value)
    {
        foreach (Component part in Parts(uiRoot))
        {
            Slider slider = part as Slider;
            if (slider != null && slider.interactable && slider.name == _name)
            {
                SliderEventHandler drag = slider.GetComponent<SliderEventHandler>();
                PointerEventData data = new PointerEventData();
                drag.OnBeginDrag(data);
                slider.value = _value;
                drag.OnEndDrag(data);
                return true;
            }
        }
        Debug.Log("No slider \"" + _name + "\" on the screen.");
        return false;
    }

    /// <summary>
    /// The screen as text, top-down: the UI state, each menu's visible texts, buttons (numbered
    /// where a name repeats, as Click counts them) and sliders, then a line of the run.
    /// </summary>
    public string Show()
    {
        StringBuilder text = new StringBuilder("UI: " + UIManager.State + "\n");
        List<Component> parts = Parts(uiRoot);
        Dictionary<string, int> pressable = new Dictionary<string, int>();
        foreach (Component part in parts)
        {
            Button button = part as Button;
            if (button != null && button.interactable)
            {
                pressable[button.name] = pressable.TryGetValue(button.name, out int count) ? count + 1 : 1;
            }
        }

        Dictionary<string, int> numbered = new Dictionary<string, int>();
        UIMenu shownMenu = null;
        foreach (Component part in parts)
        {
            string line = Describe(part, pressable, numbered);
            if (line == null)
            {
                continue;
            }
            UIMenu menu = part.GetComponentInParent<UIMenu>();
            if (menu != shownMenu)
            {
                text.Append("[" + menu.name + "]\n");
                shownMenu = menu;
            }
            text.Append("  " + line + "\n");
        }

        Vector3 position = Player.transform.position;
        Space tile = Player.currentSpace;
        text.Append(string.Format(CultureInfo.InvariantCulture,
            "Run: ball at ({0:0.0}, {1:0.0}, {2:0.0}) on {3}; earned {4}, regions {5}; coins held {6}; {7}\n",
            position.x, position.y, position.z, tile != null ? tile.GetName() : "no tile", Game.coinsEarned,
            Game.numRegionsPassed, Trove.GetCurrency(), Game.gameOver ? "game over" : Game.gameRunning ? "running" : "ready"));
        // Nothing is drawn, so the region's look is told by the camera's background and its foes.
        Color background = Camera.GetComponent<UnityEngine.Camera>().backgroundColor;
        text.Append(string.Format(CultureInfo.InvariantCulture, "Board: background ({0:0.00}, {1:0.00}, {2:0.00}); enemies {3}\n",
            background.r, background.g, background.b, UnityEngine.Object.FindObjectsOfType<Enemy>().Length));
        return text.ToString();
    }

    /// <summary>
    /// One line for a visible part, or null for a text that can't be seen (clear or empty).
    /// </summary>
    string Describe(Component _part, Dictionary<string, int> _pressable, Dictionary<string, int> _numbered)
    {
        Slider slider = _part as Slider;
        if (slider != null)
        {
            return string.Format(CultureInfo.InvariantCulture, "slider {0}: {1:0.00}", slider.name, slider.value);
        }
        Button button = _part as Button;
        if (button == null)
        {
            return Seen((TextMeshProUGUI)_part);
        }

        string line = "button " + button.name;
        if (button.interactable && _pressable[button.name] > 1)
        {
            _numbered[button.name] = _numbered.TryGetValue(button.name, out int n) ? n + 1 : 1;
            line += " " + _numbered[button.name];
        }

        // What the Animators would show: a tier button's state, a score choice's selection.
        Animator anim = button.GetComponentInChildren<Animator>();
        TroveMenuItemUI row = button.GetComponentInParent<TroveMenuItemUI>();
        if (row != null)
        {
            line += " (" + row.GetComponentInChildren<TextMeshProUGUI>().text + ", " + (TroveButtonState)anim.GetInteger(AnimUtil.GetState("State")) + ")";
        }
        else if (anim != null && anim.gameObject != button.gameObject && anim.GetInteger(AnimUtil.GetState("State")) == 1)
        {
            line += " (selected)";
        }

        List<string> labels = new List<string>();
        foreach (TextMeshProUGUI label in button.GetComponentsInChildren<TextMeshProUGUI>())
        {
            string seen = Seen(label);
            if (seen != null)
            {
                labels.Add(seen);
            }
        }
        return line + (labels.Count > 0 ? ": " + string.Join(" ", labels) : string.Empty) + (button.interactable ? string.Empty : " [not pressable]");
    }

    /// <summary>
    /// FadeUIItem fades a text through its color's alpha, so that alpha tells whether it shows.
    /// </summary>
    static string Seen(TextMeshProUGUI _text)
    {
        if (_text.color.a <= 0f || string.IsNullOrEmpty(_text.text))
        {
            return null;
        }
        return "\"" + _text.text.Replace("\n", " ") + "\"";
    }

    /// <summary>
    /// The visible buttons, sliders and texts under _root, in hierarchy order. Visible: active,
    /// and every canvas above enabled. A button stands for the texts below it, its label.
    /// </summary>
    static List<Component> Parts(Transform _root, List<Component> _parts = null)
    {
        _parts = _parts ?? new List<Component>();
        Canvas canvas = _root.GetComponent<Canvas>();
        if (!_root.gameObject.activeSelf || (canvas != null && !canvas.enabled))
        {
            return _parts;
        }
        Component part = _root.GetComponent<Button>();
        if (part == null)
        {
            part = _root.GetComponent<Slider>();
        }
        if (part == null)
        {
            part = _root.GetComponent<TextMeshProUGUI>();
        }
        if (part != null)
        {
            _parts.Add(part);
        }
        if (!(part is Button))
        {
            foreach (Transform child in _root)
            {
                Parts(child, _parts);
            }
        }
        return _parts;
    }

    #endregion
}
