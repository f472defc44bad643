using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stretch of rows with its own tiles, pattern and enemies. Regions are prefab assets used as they
/// are, never instantiated, so their run state (done, spawn counts, lanes) lives on the prefab and
/// GameManager clears it through Reset each time it enters one.
/// </summary>
public class Region : MonoBehaviour {
    public List<SpawnableSpace> spaces;
    public List<SpawnableEnemy> enemyList;
    public List<Region> subregions;
    public RowMode mode;
    public int minRows = 5;
    public int maxRows = 10;
    public int value;
    public float spawnRate = 1f;
    public Color regionBackground = Color.white;
    [HideInInspector] public bool done;

    // Run state
    private bool started;           // False until the region's first row, which places the boss and picks the lanes
    private int lane;               // Linear's tile, kept under MINIMUM_WIDTH so it exists in 3 and 4 wide rows
    private int zigzag;             // Zigzag's tile as half tiles from the row's middle (2 * index - (width - 1))
    private int zigzagStep;         // +1 or -1 half tile a row
    private Dictionary<SpawnableEnemy, int> spawnCounts = new Dictionary<SpawnableEnemy, int>();

    public int GetRandomRows() {
        return Random.Range(minRows, maxRows + 1);
    }

    public bool HasBoss() {
        foreach (SpawnableEnemy _spawnable in enemyList) {
            Enemy _enemy = GetEnemyPrefab(_spawnable);
            if (_enemy != null && _enemy.isBoss) return true;
        }
        return false;
    }

    public void Reset() {
        done = false;
        started = false;
        spawnCounts.Clear();
    }

    #region Spawning

    /// <summary>
    /// Builds row number _rowIndex, counts _rowIndex up and _rowsLeft down, and closes the region with
    /// a barrier on its last row. A subregion's barrier pays its reference region's value, since the
    /// subregions are parts of that one region.
    /// </summary>
    public Row SpawnRow(ref int _rowIndex, ref int _rowsLeft, bool _isSubregion) {
        Row _row = SpaceManager.GetRow();
        _row.gameObject.SetActive(true);
        _row.Setup(_rowIndex);

        bool _firstRow = !started;
        UpdateLanes(_row.width);
        started = true;

        for (int i = 0; i < _row.width; i++) {
            SpawnableSpace _spawnable = IsMarked(_rowIndex, i, _row.width) ? PickSpace() : spaces[0];
            Space _space = SpaceManager.Get(_spawnable.GetID());
            _space.gameObject.SetActive(true);
            _row.SetSpace(i, _space);
            _space.Setup(_spawnable, _row);
        }

        SpawnEnemies(_row, _firstRow);

        _rowIndex++;
        _rowsLeft--;

        if (_rowsLeft == 0) {
            Region _payer = _isSubregion ? GameManager.GetCurrentReferenceRegion() : null;
            if (_payer == null) _payer = this;

            RegionBarrier _barrier = SpaceManager.GetRegionBarrier();
            _barrier.gameObject.SetActive(true);
            _barrier.Setup(_row, _payer.value);
            GameManager.AddRegionBarrier(_barrier);
        }

        return _row;
    }

    /// <summary>
    /// Zigzag moves half a tile along the row each row, which is one hop, so its lane is a path the
    /// ball can follow even though widths alternate 3 and 4; it turns where it would leave the row.
    /// </summary>
    private void UpdateLanes(int _width) {
        if (!started) {
            lane = Random.Range(0, GameManager.MINIMUM_WIDTH);
            zigzag = 2 * Random.Range(0, _width) - (_width - 1);
            zigzagStep = Random.Range(0, 2) * 2 - 1;
            return;
        }

        int _next = zigzag + zigzagStep;
        if (_next > _width - 1 || _next < 1 - _width)
            zigzagStep = -zigzagStep;
        zigzag += zigzagStep;
    }

    /// <summary>
    /// Marked tiles take a weighted pick from every space; the others take the region's first space,
    /// its plain ground.
    /// </summary>
    private bool IsMarked(int _rowIndex, int _tile, int _width) {
        switch (mode) {
            case RowMode.Linear:
                return _tile == lane;
            case RowMode.LinearWithCorners:
                return _tile == lane || _tile == 0 || _tile == _width - 1;
            case RowMode.Checkerboard:
                return (_rowIndex + _tile) % 2 == 0;
            case RowMode.Center:
                return _tile >= (_width - 1) / 2 && _tile <= _width / 2;
            case RowMode.Nonedges:
                return _tile > 0 && _tile < _width - 1;
            case RowMode.Zigzag:
                return 2 * _tile - (_width - 1) == zigzag;
            default:
                return true;
        }
    }

    private SpawnableSpace PickSpace() {
        float _totalWeight = 0f;
        foreach (SpawnableSpace _spawnable in spaces)
            _totalWeight += _spawnable.spawnRate;

        float _weightedIndex = Random.Range(0f, _totalWeight);
        float _runningTotal = 0f;
        foreach (SpawnableSpace _spawnable in spaces) {
            _runningTotal += _spawnable.spawnRate;
            if (_weightedIndex <= _runningTotal) return _spawnable;
        }
        return spaces[spaces.Count - 1];
    }

    /// <summary>
    /// A boss comes once, with the region's first row, and places itself. Any other enemy comes with
    /// a chance of its spawnRate each row, up to its spawnLimit (-1: no limit), and only while the row
    /// has a free steppable tile, which most of them stand on.
    /// </summary>
    private void SpawnEnemies(Row _row, bool _firstRow) {
        foreach (SpawnableEnemy _spawnable in enemyList) {
            Enemy _prefab = GetEnemyPrefab(_spawnable);
            if (_prefab == null) continue;

            if (_prefab.isBoss) {
                if (!_firstRow) continue;
            } else {
                int _count;
                spawnCounts.TryGetValue(_spawnable, out _count);
                if (_spawnable.spawnLimit != -1 && _count >= _spawnable.spawnLimit) continue;
                if (Random.Range(0f, 1f) >= _spawnable.spawnRate || _row.GetRandomValidSpaceIndex() < 0) continue;
                spawnCounts[_spawnable] = _count + 1;
            }

            Enemy _enemy = Instantiate(_prefab);
            _enemy.Setup(_row, new EnemyInfo { name = _spawnable.enemy.itemName, tier = _spawnable.tier });
            GameManager.AddEnemy(_enemy);
        }
    }

    private static Enemy GetEnemyPrefab(SpawnableEnemy _spawnable) {
        GameObject _prefab = _spawnable.GetPrefab();
        return _prefab == null ? null : _prefab.GetComponent<Enemy>();
    }

    #endregion
}
