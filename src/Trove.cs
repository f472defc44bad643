using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton for the player's progress: items, coins and stats. Everything is saved as one JSON
/// string in PlayerPrefs, so a save is written or read whole. Static calls give neutral values
/// while there is no instance.
/// </summary>
public class Trove : MonoBehaviour {

	public static Trove Instance { get; private set; }

	/// <summary>
	/// Its value is the tier that boss stats are kept under, as Enemy.Death records them.
	/// </summary>
	public enum StatType { BOSS }

	const string SAVE_KEY = "Trove";

	List<TroveItem> items = new List<TroveItem>();
	Dictionary<string, int> stats = new Dictionary<string, int>();
	int currency;

	/// <summary>
	/// JsonUtility can't write a dictionary, so the stats are saved as a list of entries.
	/// </summary>
	[System.Serializable]
	class SaveFile {
		public int currency;
		public List<StatEntry> stats = new List<StatEntry>();
		public List<ItemSave> items = new List<ItemSave>();
	}

	[System.Serializable]
	class StatEntry {
		public string key;
		public int value;
	}

	#region Awake/Save

	/// <summary>
	/// Only the first instance survives; later copies destroy themselves before loading anything.
	/// </summary>
	private void Awake() {
		if(Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
		LoadData();
	}

	/// <summary>
	/// Saved items are matched by name; an item new to the save, or one that has gained tiers,
	/// gets its missing tiers locked, except free ones, which start unlocked and active.
	/// </summary>
	void LoadData() {
		SaveFile save = PlayerPrefs.HasKey(SAVE_KEY) ? JsonUtility.FromJson<SaveFile>(PlayerPrefs.GetString(SAVE_KEY)) : new SaveFile();
		currency = save.currency;
		foreach(StatEntry entry in save.stats) {
			stats[entry.key] = entry.value;
		}
		foreach(ItemData data in Resources.LoadAll<ItemData>("Items/")) {
			ItemSave itemSave = save.items.Find(x => x.itemName == data.itemName) ?? new ItemSave { itemName = data.itemName };
			TroveItem item = new TroveItem(itemSave, data);
			for(int i = itemSave.itemTiers.Count; i < data.numTiers; i++) {
				bool free = item.GetCost(i) == 0;
				itemSave.itemTiers.Add(new ItemTierSave { unlocked = free, active = free });
			}
			items.Add(item);
		}
	}

	/// <summary>
	/// PlayerPrefs.Save writes at once, so progress survives the app being killed after this call.
	/// </summary>
	public static void SaveData() {
		if(Instance == null) {
			return;
		}
		SaveFile save = new SaveFile { currency = Instance.currency };
		foreach(KeyValuePair<string, int> stat in Instance.stats) {
			save.stats.Add(new StatEntry { key = stat.Key, value = stat.Value });
		}
		foreach(TroveItem item in Instance.items) {
			save.items.Add(item.itemSave);
		}
		PlayerPrefs.SetString(SAVE_KEY, JsonUtility.ToJson(save));
		PlayerPrefs.Save();
	}

	#endregion

	#region Stats

	/// <summary>
	/// A stat never set reads 0, so counters need no set-up.
	/// </summary>
	public static int GetStat(string _stat) {
		int value;
		if(Instance == null || !Instance.stats.TryGetValue(_stat, out value)) {
			return 0;
		}
		return value;
	}

	public static void SetStat(string _stat, int _value) {
		if(Instance == null) {
			return;
		}
		Instance.stats[_stat] = _value;
	}

	public static void AdjustStat(string _stat, int _amount) {
		SetStat(_stat, GetStat(_stat) + _amount);
	}

	/// <summary>
	/// Item stats share the global table under a key that names the item and tier; tier -1 is a
	/// key like any other.
	/// </summary>
	public static int GetStat(string _itemName, int _tier, string _stat) {
		return GetStat(StatKey(_itemName, _tier, _stat));
	}

	public static void AdjustStat(string _itemName, int _tier, string _stat, int _amount = 1) {
		AdjustStat(StatKey(_itemName, _tier, _stat), _amount);
	}

	static string StatKey(string _itemName, int _tier, string _stat) {
		return _itemName + ":" + _tier + ":" + _stat;
	}

	#endregion

	#region Currency

	public static void AddCurrency(int _amount) {
		if(Instance == null) {
			return;
		}
		Instance.currency += _amount;
	}

	public static int GetCurrency() {
		return (Instance == null) ? 0 : Instance.currency;
	}

	/// <summary>
	/// An unknown item costs int.MaxValue, as TroveItem.GetCost prices an unknown tier, so it is
	/// never affordable.
	/// </summary>
	public static int GetItemCost(string _itemName, int _tier) {
		if(Instance == null) {
			return 0;
		}
		TroveItem item = GetItem(_itemName);
		return (item == null) ? int.MaxValue : item.GetCost(_tier);
	}

	#endregion

	#region Items

	public static List<TroveItem> GetTroveItems() {
		return (Instance == null) ? null : Instance.items;
	}

	static TroveItem GetItem(string _itemName) {
		return (Instance == null) ? null : Instance.items.Find(x => x.itemData.itemName == _itemName);
	}

	/// <summary>
	/// Premium items are paid for in the store (PurchaseManager), so they take no coins; others are
	/// charged only once TroveItem.Unlock has accepted the tier.
	/// </summary>
	public static bool UnlockItem(string _itemName, int _tier = 0) {
		TroveItem item = GetItem(_itemName);
		if(item == null || item.CheckUnlocked(_tier)) {
			return false;
		}
		bool premium = item.itemData.isPremium;
		int cost = item.GetCost(_tier);
		if((!premium && Instance.currency < cost) || !item.Unlock(_tier)) {
			return false;
		}
		if(!premium) {
			Instance.currency -= cost;
			AnalyticsUtil.ItemPurchased(item.itemData);
		}
		return true;
	}

	public static bool ActivateItem(string _itemName, int _tier, bool _active) {
		TroveItem item = GetItem(_itemName);
		return item != null && item.Activate(_tier, _active);
	}

	/// <summary>
	/// A tier switched on but not unlocked doesn't count.
	/// </summary>
	public static bool IsItemActive(string _itemName, int _tier = 0) {
		TroveItem item = GetItem(_itemName);
		return item != null && item.CheckUnlocked(_tier) && item.CheckActive(_tier);
	}

	/// <summary>
	/// A prerequisite without an item asks for nothing, so it is met.
	/// </summary>
	public static bool IsItemUnlocked(Prerequisite _prereq) {
		if(Instance == null) {
			return false;
		}
		if(_prereq.item == null) {
			return true;
		}
		TroveItem item = GetItem(_prereq.item.itemName);
		return item != null && item.CheckUnlocked(_prereq.tier);
	}

	/// <summary>
	/// A region opens only once every enemy it or any of its subregions can spawn is active at the
	/// tier listed, so buying enemies opens regions. A region with no enemies is always open.
	/// </summary>
	public static bool CheckRegionAvailability(Region _region) {
		if(Instance == null) {
			return false;
		}
		foreach(SpawnableEnemy spawnable in _region.enemyList) {
			if(spawnable.enemy != null && !IsItemActive(spawnable.enemy.itemName, spawnable.tier)) {
				return false;
			}
		}
		foreach(Region subregion in _region.subregions) {
			if(!CheckRegionAvailability(subregion)) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Picks the skin first, then one of its active tiers, so each active skin is equally likely
	/// whatever its number of tiers. Null when no skin is active; GameManager then uses its default
	/// ball.
	/// </summary>
	public static GameObject GetRandomBallPrefab() {
		if(Instance == null) {
			return null;
		}
		List<List<GameObject>> skins = new List<List<GameObject>>();
		foreach(TroveItem item in Instance.items) {
			if(item.itemData.itemType != ItemType.Skin) {
				continue;
			}
			List<GameObject> tiers = new List<GameObject>();
			for(int i = 0; i < item.itemData.tierInfo.Count; i++) {
				if(item.CheckUnlocked(i) && item.CheckActive(i)) {
					tiers.Add(item.itemData.tierInfo[i].spawnPrefab);
				}
			}
			if(tiers.Count > 0) {
				skins.Add(tiers);
			}
		}
		if(skins.Count == 0) {
			return null;
		}
		List<GameObject> skin = skins[Random.Range(0, skins.Count)];
		return skin[Random.Range(0, skin.Count)];
	}

	#endregion
}
