using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour {
    public const int MINIMUM_WIDTH = 3;
    public const int RENDER_LENGTH = 20;

    [HideInInspector] public PlayerController player;
    public LayerMask SpaceMask;

    [Header("Movement preferences")]
    public Vector3 playerStartPosition = new Vector3(3f, 0.7f, 3f);
    public float minSpeed = 1f;
    public float maxSpeed = 5f;
    public float timeToMax = 60f;
    private float currentSpeed = 1f;
    private float speedTimer = 0f;

    [Header("Objects")]
    public GameObject cameraRig;
    public Transform bossHolder;
    public CustomImageEffect heatwaveEffect;
    public CustomImageEffect antimatterEffect;
    public CustomImageEffect vintageEffect;
    public CustomImageEffect retroEffect;

    // Game Controller
    [Header("Prefabs")]
    public GameObject spaceDestroyEffect;
    public GameObject defaultBall;
    public Region defaultRegion;
    private List<Region> regionMasterList;
    private List<Region> regionAvailableList;
    private List<RegionBarrier> regionBarriers = new List<RegionBarrier>();   // Part of the Region just left behind, set to destroy soon.

    // Region state
    private Region currentReferenceRegion = null;   // Where we're at in terms of reference regions (reference regions have subregions and other fancy features)
    private Region currentRegion = null;            // The current region - A "region" can also be a subregion of a reference region or a nested reference region
    [HideInInspector] public Region lastRegion;
    [HideInInspector] public int currentSubregionIndex = -1;
    [HideInInspector] public int currentRegionRows = 0;
    [HideInInspector] public int numRegionsPassed = 0;
    [HideInInspector] public int coinsEarned = 0;

    // Tracking spaces to give the player a sense of progression
    [HideInInspector] public Dictionary<string, int> spacesSteppedOn = new Dictionary<string, int>();

    // Row/Space state
    public List<Row> rowList = new List<Row>();
    private Row lastRow = null;
    private Row currentRow = null;
    private int rowIndex = 0;

    // Enemy list
    private List<Enemy> enemies = new List<Enemy>();

    // Game Status
    [HideInInspector] public bool gameRunning = false;
    [HideInInspector] public bool gameOver = true;
    private Coroutine game;

    // Running Background Color 
    private Coroutine backgroundColorRoutine;
    private MeshRenderer playerRenderer;
    private Camera mainCam;

    public static GameManager Instance { get; private set; }
    public static float Speed { get { return (Instance == null) ? 0f : Instance.currentSpeed; } }

    // Music Settings
    private List<string> tracklist;

    void Awake () {
        // Our standard singleton pattern
        if (Instance != null && Instance != this)
            Destroy(gameObject);
        else {
            Instance = this;

            mainCam = cameraRig.GetComponentInChildren<Camera>();

            gameOver = true;

            Application.targetFrameRate = 60;

            AnalyticsUtil.GameOpened();
        }
    }

    void Start () {
        player = FindObjectOfType<PlayerController>();

        if (player == null) {
            Debug.LogError("PlayerController object not found!");
            return;
        }

        // Load all Region prefabs into a list
        regionMasterList = new List<Region>();
        Object[] _regions = Resources.LoadAll("Regions/", typeof(Region));
        foreach (Object _region in _regions)
            regionMasterList.Add((Region)_region);

        // Set up our available regions list
        regionAvailableList = new List<Region>();
        UpdateAvailableRegions();

        // Make the track list
        tracklist = new List<string>();
        tracklist.Add("D&B Intro");
        tracklist.Add("D&B");
        
        // Start out by going to the menu
        UIManager.SetState(UIState.Menu);
    }

    /// <summary>
    /// This runs again at the start of each game, so unlocks made since the last game take effect.
    /// </summary>
    public static void UpdateAvailableRegions() {
        if (Instance == null) return;
        Instance.regionAvailableList.Clear();

        // Add available regions to the list
        foreach (Region _region in Instance.regionMasterList)
            if (Trove.CheckRegionAvailability(_region))
                Instance.regionAvailableList.Add(_region);
    }

    public static int GetCPR() {
        if (Instance == null) return -1;

        int _avgValue = 0;
        int _divisor = 0;

        foreach (Region _region in Instance.regionAvailableList) {
            // Ignore regions without enemies
            if (_region.enemyList.Count <= 0) continue;

            // Values 5 and 8 give (3 + 6) / 2 = 4.5, which Mathf.RoundToInt rounds to the even 4.
            _avgValue += _region.value - 2;
            _divisor++;
        }

        // When no available region has enemies, this returns 0 instead of dividing by zero; -1
        // means there is no instance.
        if (_divisor == 0) return 0;

        return Mathf.RoundToInt((float)_avgValue / _divisor);
    }

    public static void StartGame() {
        if (Instance == null) return;
        Instance.StartingGame();
    }

    private void StartingGame () {
        // Stop the game routine if it exists
        if (game != null) StopCoroutine(game);
        AnalyticsUtil.GameStarted();

        // Reset the game state; a Replay pressed while the last game's rows were still being removed
        // leaves them listed, and enemies on them standing
        rowList.Clear();
        RemoveAllEnemies();
        lastRow = null;
        currentRow = null;
        rowIndex = 0;
        currentRegionRows = 0;
        lastRegion = defaultRegion;
        currentRegion = null;

        // Remove the blocks if any exist
        var _spaces = FindObjectsOfType<Space>();
        foreach(var _space in _spaces)
            Destroy(_space.gameObject);
        // PlayGame waits until this is set to true before moving anything.
        gameRunning = false;

        speedTimer = 0f;
        currentSpeed = minSpeed;

        // Reset player
        player.Reset();
        player.transform.position = playerStartPosition;
        player.transform.rotation = Quaternion.identity;
        // Only the first child, the previous ball, is removed. Destroy waits until the end of the
        // frame, so for that frame it exists next to the new ball.
        if (player.transform.childCount > 0) {
            Transform child = player.transform.GetChild(0);
            if (child != null) Destroy(child.gameObject);
        }

        // Instantiate a random ball prefab, falling back to the default ball
        GameObject ball = Trove.GetRandomBallPrefab();

        if (ball != null)
            ball = Instantiate(ball, player.transform);
        else
            ball = Instantiate(defaultBall, player.transform);

        ball.transform.localPosition = Vector3.zero;
        ball.transform.localRotation = Quaternion.identity;
        playerRenderer = ball.GetComponent<MeshRenderer>();

        // Reset the camera rig
        cameraRig.transform.position = Vector3.zero;

        // Reset these things
        UpdateAvailableRegions();
        currentReferenceRegion = defaultRegion;
        currentRegion = defaultRegion;
        // Presetting the row count makes the initial rows come from the default region. Both
        // counters go by ref, so SpawnRow may change them.
        currentRegionRows = RENDER_LENGTH;

        // Fill the first 20 rows of the currentRegion with spaces
        for (int i = 0; i < RENDER_LENGTH; ++i) {
            lastRow = currentRow;
            currentRow = currentRegion.SpawnRow(ref rowIndex, ref currentRegionRows, false);
            rowList.Add(currentRow);
        }

        currentSpeed = minSpeed;
        numRegionsPassed = 0;
        coinsEarned = 0;

        if (spacesSteppedOn != null)
            spacesSteppedOn.Clear();

        // Get ready to WORK
        heatwaveEffect.enabled = Trove.IsItemActive("Heatwave", 0);
        antimatterEffect.enabled = Trove.IsItemActive("Antimatter", 0);
        vintageEffect.enabled = Trove.IsItemActive("Vintage", 0);
        retroEffect.enabled = Trove.IsItemActive("Retro", 0);
        game = StartCoroutine(PlayGame());
    }

    IEnumerator PlayGame () {
        gameOver = false;
        while (!gameRunning) {
            yield return null;
        }

        AudioManager.Instance.PlayMusicPlaylist(tracklist, true);

        float playTime = 0f;
        // Both axes advance at currentSpeed, so speed along the diagonal is about 1.41 times
        // currentSpeed.
        Vector3 movement = Vector3.right + Vector3.forward;

        while (!gameOver) {
            // The timer is capped at timeToMax so the Lerp fraction never passes 1; after that
            // this block is skipped and speed stays at maxSpeed. With 1, 5 and 60, speed is 3
            // after 30 seconds. A timeToMax of 0 leaves speed at minSpeed.
            if (speedTimer < timeToMax) {
                speedTimer += Time.deltaTime;
                speedTimer = Mathf.Min(timeToMax, speedTimer);
                currentSpeed = Mathf.Lerp(minSpeed, maxSpeed, speedTimer / timeToMax);
            }

            // Vroom
            cameraRig.transform.position += movement * currentSpeed * Time.deltaTime;

            // Add some magic!
            if (rowList.Count < RENDER_LENGTH) {
                // Set up a new region if we need to
                if (currentRegionRows <= 0)
                    SetNewRegion();

                // At most one row is added per frame, refilling toward RENDER_LENGTH as passed
                // rows are taken out through RemoveRow.
                lastRow = currentRow;
                // The flag is true only while a subregion, not the reference region itself, is
                // active.
                currentRow = currentRegion.SpawnRow(ref rowIndex, ref currentRegionRows, currentRegion != currentReferenceRegion);
                rowList.Add(currentRow);
            }

            playTime += Time.deltaTime;

            yield return null;
        }

        // Stop and reset the background color if necessary
        if (backgroundColorRoutine != null) StopCoroutine(backgroundColorRoutine);
        backgroundColorRoutine = StartCoroutine(ChangeBackgroundColor(Color.white));

        // Stop the music
        AudioManager.PlayMusicTrack();

        // Count the games played
        if (numRegionsPassed > 0)
            Trove.AdjustStat("games_played", 1);

        // Calculate playtime
        Trove.AdjustStat("play_time", Mathf.FloorToInt(playTime));

        // Check if you got a high score
        int currentHighscore = Trove.GetStat("highscore");
        if (coinsEarned > currentHighscore)
            Trove.SetStat("highscore", coinsEarned);

        // Count Spaces stepped on
        if (spacesSteppedOn != null) {
            int _totalSpacesSteppedOn = 0;
            foreach (KeyValuePair<string, int> _space in spacesSteppedOn) {
                _totalSpacesSteppedOn += _space.Value;
                Trove.AdjustStat(_space.Key, 0, "stepped_on", _space.Value);
            }

            Trove.AdjustStat("spaces_stepped_on", _totalSpacesSteppedOn);
        }

        // Mark a run that passed no regions at all
        if (numRegionsPassed == 0 && Trove.GetStat("really") < 1)
            Trove.SetStat("really", 1);

        // Count Heatwave, Antimatter, and Vintage playthroughs
        bool heatwave = Trove.IsItemActive("Heatwave", 0);
        if (heatwave) Trove.AdjustStat("heatwave", 1);

        bool antimatter = Trove.IsItemActive("Antimatter", 0);
        if (antimatter) Trove.AdjustStat("antimatter", 1);

        bool vintage = Trove.IsItemActive("Vintage", 0);
        if (vintage) Trove.AdjustStat("vintage", 1);

        // Surprise you got the Hell and My Eyes achievements!  Lol.
        if (heatwave && antimatter && !vintage)
            Trove.SetStat("hell", 1);
        if (heatwave && antimatter && vintage)
            Trove.SetStat("my_eyes", 1);

        // Ad time
        if (Trove.IsItemActive("Ad_Free", 0))
            UIManager.SetState(UIState.GameOver);
        else {
            // Max guards against a negative stored count. The count cycles 1, 2, 3, 4, 0, and the
            // ad shows on 0, so every fifth game without Ad_Free shows it. Ad-free games leave the
            // count alone.
            int _adPlayCount = Mathf.Max(Trove.GetStat("ad_play_count"), 0);
            _adPlayCount = (_adPlayCount + 1) % 5;

            if (_adPlayCount == 0)
                UIManager.SetState(UIState.Advertisement);
            else
                UIManager.SetState(UIState.GameOver);

            Trove.SetStat("ad_play_count", _adPlayCount);   // Every 5th time, show the ad!
        }

        // HAHA MONEY
        Trove.AddCurrency(coinsEarned);

        // Make old regions dissolve from the bottom up
        foreach (RegionBarrier _barrier in regionBarriers)
            SpaceManager.PutRegionBarrier(_barrier);
        regionBarriers.Clear(); // Clear the list of old barriers
        
        // One row goes every 0.1 seconds, so 20 rows take about 2 seconds. The game handle stays
        // set until this finishes.
        for (int i = 0; i < rowList.Count; ++i) {
            rowList[i].Remove();
            yield return Wait.Time(0.1f);
        }
        rowList.Clear();

        // Remove any enemies
        RemoveAllEnemies();
        
        // Reset the game
        game = null;
    }

    private void RemoveAllEnemies () {
        foreach (Enemy _enemy in enemies) {
            if (_enemy != null && _enemy.gameObject != null)
                Destroy(_enemy.gameObject);
        }
        enemies.Clear();
    }

    private void SetNewRegion () {
        // Set the next subregion of the current reference region if it has one
        if (currentReferenceRegion.subregions.Count > 0 && !currentReferenceRegion.done) {
            // On the last subregion of a region without a boss, the region is marked done and the
            // call repeats. Because done is now true, the repeat skips this branch and picks a new
            // reference region, so the recursion is one level deep.
            if (currentSubregionIndex >= currentReferenceRegion.subregions.Count - 1 && !currentReferenceRegion.HasBoss()) {
                // We've finished this subregion cycle
                currentReferenceRegion.done = true;
                
                // Go to a new region
                SetNewRegion();
                return;
            }

            // The index starts at -1, so the first subregion is 0. With a boss present it wraps,
            // so 3 subregions go 0, 1, 2, 0 until EndCurrentRegion sets done.
            currentSubregionIndex = (currentSubregionIndex + 1) % currentReferenceRegion.subregions.Count;
            currentRegion = currentReferenceRegion.subregions[currentSubregionIndex];
            currentRegionRows = currentRegion.GetRandomRows();
            currentRegion.Reset();  // Used to reset dynamic spawning and mode manager

            return;
        }

        // No subregions - try to find a new reference region
        currentSubregionIndex = -1;     // Nullify the subregion since we're setting a new reference region

        float _totalWeight = 0f;
        foreach (Region _region in regionAvailableList) {
            // Don't follow a boss region with another boss region
            if (currentRegion != null && currentRegion.HasBoss() && _region.HasBoss()) continue;

            _totalWeight += _region.spawnRate;
        }

        // Random.Range with floats can return the maximum itself, so the test below uses <= to let
        // a roll equal to the total still pick the last eligible region. With weights 1 and 3, the
        // total is 4 and a roll of 2.5 picks the second region, which happens three times in four.
        float _weightedIndex = Random.Range(0f, _totalWeight);
        float _runningTotal = 0f;

        // This loop must skip exactly the regions the total skipped, or rolls near the top of the
        // range would match no region. If no region is eligible, nothing changes and
        // currentRegionRows stays at or below zero, so the next frame calls this again.
        foreach (Region _region in regionAvailableList) {
            // Don't follow a boss region with another boss region
            if (currentRegion != null && currentRegion.HasBoss() && _region.HasBoss()) continue;

            _runningTotal += _region.spawnRate;

            if (_weightedIndex <= _runningTotal) {
                // We've chosen the new reference region
                lastRegion = currentReferenceRegion;
                currentReferenceRegion = _region;

                // Set the first subregion for the reference region
                currentRegion = _region;
                currentRegionRows = currentRegion.GetRandomRows();
                currentRegion.Reset();

                // A fade starts only when the color actually changes, and replaces any fade still
                // running.
                if (mainCam.backgroundColor != currentReferenceRegion.regionBackground) {
                    if (backgroundColorRoutine != null) StopCoroutine(backgroundColorRoutine);
                    backgroundColorRoutine = StartCoroutine(ChangeBackgroundColor(currentReferenceRegion.regionBackground));
                }
                break;
            }
        }
    }

    private IEnumerator ChangeBackgroundColor (Color _newColor) {
        Color startColor = mainCam.backgroundColor;
        float timer = 0;
        float duration = 2f;

        while (timer < duration) {
            timer += Time.deltaTime;
            mainCam.backgroundColor = Color.Lerp(startColor, _newColor, timer / duration);
            yield return null;
        }

        mainCam.backgroundColor = _newColor;
        backgroundColorRoutine = null;
    }

    public static Region GetCurrentReferenceRegion() {
        // A null result also means no game coroutine is running, both in the menu and after the
        // end-of-game cleanup.
        if (Instance == null || Instance.currentReferenceRegion == null || Instance.game == null) return null;
        return Instance.currentReferenceRegion;
    }

    public static RowMode GetCurrentRegionMode() {
        if (Instance == null || Instance.currentRegion == null) return RowMode.Random;
        return Instance.currentRegion.mode;
    }

    public static void EndCurrentRegion() {
        if (Instance == null) return;
        Instance.currentRegionRows = 0;
        // Zero rows makes PlayGame call SetNewRegion before the next spawn. Setting done makes
        // that call skip any remaining subregions.
        Instance.currentReferenceRegion.done = true;
    }

    public static void RegionPassed(int _value) {
        if (Instance == null) return;

        Instance.numRegionsPassed += 1;
        int _lastCoins = Instance.coinsEarned;
        Instance.coinsEarned += _value;

        UIManager.UpdateScoreText(_lastCoins, Instance.coinsEarned);
        Trove.AdjustStat("regions_passed", 1);
    }

    public static void AddRegionBarrier(RegionBarrier _barrier) {
        if (Instance == null) return;
        Instance.regionBarriers.Add(_barrier);
    }

    public static void SpaceSteppedOn(string _spaceName) {
        if (Instance == null || Instance.spacesSteppedOn == null) return;

        int _oldAmount;
        // A name's first step stores 1, and each later step adds one.
        if (!Instance.spacesSteppedOn.TryGetValue(_spaceName, out _oldAmount))
            Instance.spacesSteppedOn.Add(_spaceName, 1);
        else
            Instance.spacesSteppedOn[_spaceName]++;
    }

    public static void RemoveRow (Row _row) {
        if (Instance == null) return;
        Instance.rowList.Remove(_row);
    }

    public static Row GetLastRow() {
        if (Instance == null) return null;
        return Instance.lastRow;
    }

    public static void AddEnemy(Enemy _enemy) {
        if (_enemy != null && Instance != null)
            Instance.enemies.Add(_enemy);
    }

    public static void RemoveEnemy (Enemy _enemy) {
        if (_enemy == null || Instance == null) return;

        // The enemy is removed from the list before its object is destroyed, so RemoveAllEnemies
        // never visits it again.
        Instance.enemies.Remove(_enemy);
        if (_enemy.gameObject != null)
            Destroy(_enemy.gameObject);
    }

    public static Material GetPlayerMaterial() {
        if (Instance == null || Instance.playerRenderer == null) return null;
        // Reading .material gives the renderer its own copy of the material. The result is null if
        // the ball has no MeshRenderer.
        return Instance.playerRenderer.material;
    }

    public static void BeginExitRoutine() {
        if (Instance == null) return;
        Instance.StartCoroutine(Instance.ExitingGame());
    }

    /// <summary>
    /// Data is saved before Application.Quit. The wait runs on this component, so disabling it
    /// stops the quit.
    /// </summary>
    private IEnumerator ExitingGame() {
        yield return Wait.Time(0.5f);
        Trove.SaveData();
        Application.Quit();
    }
}

[System.Serializable]
public class SpawnableSpace {
    public float spawnRate;
    public ItemData space;

    [Range(0, 19)]
    public int variation;

    public SpawnableSpace() { }

    // Gets the right object for our space type and variation
    public GameObject GetPrefab() {
        if (space == null || space.tierInfo == null || space.tierInfo.Count < 0 || variation > space.tierInfo.Count - 1)
            return null;

        return space.tierInfo[variation].spawnPrefab;
    }

    public string GetID() {
        // Variation 3 gives the item name followed by "-3".
        return space.itemName + "-" + variation;
    }
}

[System.Serializable]
public class SpawnableEnemy {
    public float spawnRate;
    public ItemData enemy;

    [Range(0, 2)]
    public int tier;

    public int spawnLimit = -1;

    public SpawnableEnemy() { }

    public GameObject GetPrefab() {
        // Range only limits the inspector, so tier is also checked against the actual tier list
        // here.
        if (enemy == null || enemy.tierInfo == null || tier < 0 || tier >= enemy.tierInfo.Count)
            return null;

        return enemy.tierInfo[tier].spawnPrefab;
    }
}
