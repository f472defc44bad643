/*
 * Singleton that owns the object pools for rows, region barriers and each tier of every space
 * item. Its static Get and Put methods return null or do nothing when no instance exists. Put
 * methods deactivate the object before pooling it, and space Put also reparents the tile under the
 * manager. Space IDs must match the "itemName-tier" keys built in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpaceManager : MonoBehaviour {
    public static SpaceManager Instance {get; private set;}
    public GameObject rowPrefab;
    private GameObjectPool<Row> rowPool;
    public GameObject regionBarrierPrefab;
    private GameObjectPool<RegionBarrier> regionBarrierPool;
    private Dictionary<string, GameObjectPool<Space>> spacePools = new Dictionary<string, GameObjectPool<Space>>();

    private void Awake() {
        // A second manager destroys itself and the first one stays.
        if (Instance != null && Instance != this) {
            Destroy(gameObject);
        } else {
            Instance = this;
            rowPool = new GameObjectPool<Row>(rowPrefab);
            regionBarrierPool = new GameObjectPool<RegionBarrier>(regionBarrierPrefab);

            // Create pools for all spaces
            Object[] spaceData = Resources.LoadAll("Items/Spaces/", typeof(ItemData));
            foreach (Object data in spaceData) {
                ItemData itemData = (ItemData)data;
                for (int j = 0; j < itemData.numTiers; j++) {
                    spacePools.Add(itemData.itemName + "-" + j, new GameObjectPool<Space>(itemData.tierInfo[j].spawnPrefab));
                }
            }
        }
    }

    public static Row GetRow() {
        if (Instance == null || Instance.rowPool == null) {
            return null;
        }
        return Instance.rowPool.Get();
    }

    public static void PutRow(Row _row) {
        if (Instance == null || Instance.rowPool == null) {
            return;
        }
        _row.gameObject.SetActive(false);
        Instance.rowPool.Put(_row);
    }

    public static RegionBarrier GetRegionBarrier() {
        if (Instance == null || Instance.regionBarrierPool == null) {
            return null;
        }
        return Instance.regionBarrierPool.Get();
    }

    public static void PutRegionBarrier(RegionBarrier _barrier) {
        if (Instance == null || Instance.regionBarrierPool == null) {
            return;
        }
        _barrier.gameObject.SetActive(false);
        Instance.regionBarrierPool.Put(_barrier);
    }

    /// <summary>
    /// Returns null for a null or unknown ID instead of throwing.
    /// </summary>
    public static Space Get(string _id) {
        if (Instance == null || Instance.spacePools == null || _id == null) {
            return null;
        }
        GameObjectPool<Space> pool;
        if (!Instance.spacePools.TryGetValue(_id, out pool)) {
            return null;
        }
        return pool.Get();
    }

    public static void Put(Space _space, string _id) {
        if (Instance == null || _space == null || _id == null) {
            return;
        }
        GameObjectPool<Space> pool;
        // For an unknown ID the tile is left as it is: still active and under its current parent.
        if (!Instance.spacePools.TryGetValue(_id, out pool)) {
            Debug.Log("No pool exists for that type of space!");
            return;
        }
        // Keeps idle tiles grouped under the manager rather than under a row they may have left.
        _space.transform.parent = Instance.transform;
        _space.gameObject.SetActive(false);
        pool.Put(_space);
    }
}
