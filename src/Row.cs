using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One diagonal row of tiles, pooled by SpaceManager. It owns the board geometry of a row, so Region
/// and RegionBarrier place things through it, and it drops itself once the camera rig has passed it.
/// </summary>
public class Row : MonoBehaviour {
    [HideInInspector] public int width;

    /// <summary>
    /// A slot is emptied when its tile leaves, so enemies holding the row see the gap (GetLeft()
    /// turns null once tile 0 is gone).
    /// </summary>
    private Space[] spaces;

    #region Setup

    /// <summary>
    /// Row n stands at Space.UP * n / 2 and is 3 or 4 tiles wide by turns, which puts every tile on
    /// whole x and z, one hop from the tiles of the rows beside it.
    /// </summary>
    public void Setup(int _rowNumber) {
        width = GameManager.MINIMUM_WIDTH + _rowNumber % 2;
        spaces = new Space[width];
        transform.position = Space.UP * (_rowNumber / 2f);
    }

    public Vector3 GetSpaceOffset(int _index) {
        return Space.RIGHT * (_index - (width - 1) / 2f);
    }

    /// <summary>
    /// Parents the tile so the row's hierarchy holds its board; Space.Fall and Space.Destroy detach it
    /// again before it goes back to its pool.
    /// </summary>
    public void SetSpace(int _index, Space _space) {
        spaces[_index] = _space;
        _space.transform.parent = transform;
        _space.transform.position = transform.position + GetSpaceOffset(_index);
    }

    #endregion

    #region Queries

    public Space GetSpace(int _index) {
        if (_index < 0 || _index >= spaces.Length) return null;
        return spaces[_index];
    }

    public Space GetLeft() {
        return GetSpace(0);
    }

    public Space GetRight() {
        return GetSpace(width - 1);
    }

    /// <summary>
    /// Returns -1 when no tile is there, steppable and free of enemies; GetSpace(-1) is null, so
    /// Region only spawns tile-bound enemies after checking for -1.
    /// </summary>
    public int GetRandomValidSpaceIndex() {
        List<int> _valid = new List<int>();
        for (int i = 0; i < spaces.Length; i++) {
            if (spaces[i] != null && spaces[i].steppable && !spaces[i].hasEnemy)
                _valid.Add(i);
        }
        return _valid.Count == 0 ? -1 : _valid[Random.Range(0, _valid.Count)];
    }

    #endregion

    #region Removal

    void Update() {
        // Rows only fall while a run goes on; after game over GameManager removes them itself.
        GameManager _gm = GameManager.Instance;
        if (_gm == null || !_gm.gameRunning || _gm.gameOver) return;

        if (Vector3.Dot(_gm.cameraRig.transform.position - transform.position, Space.UP) > 0f) {
            GameManager.RemoveRow(this);
            Remove();
        }
    }

    /// <summary>
    /// Called by a tile that leaves on its own (a fall or a burst), so the row stops handing it out.
    /// </summary>
    public void RemoveSpace(Space _space) {
        int _index = System.Array.IndexOf(spaces, _space);
        if (_index >= 0) spaces[_index] = null;
    }

    /// <summary>
    /// Leaves GameManager.rowList alone: its game-over loop walks that list by index while calling
    /// this. Slots are emptied first so anything still holding the row sees it bare.
    /// </summary>
    public void Remove() {
        for (int i = 0; i < spaces.Length; i++) {
            Space _space = spaces[i];
            spaces[i] = null;
            if (_space != null) _space.RemoveSpace(false, true);
        }
        SpaceManager.PutRow(this);
    }

    #endregion
}
