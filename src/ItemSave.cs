using System.Collections.Generic;

/// <summary>
/// The saved state of one item, matched to its ItemData by itemName so the save outlives changes
/// to the asset list; itemTiers follows the item's tier indices.
/// </summary>
[System.Serializable]
public class ItemSave {
	public string itemName;
	public List<ItemTierSave> itemTiers = new List<ItemTierSave>();
}

/// <summary>
/// Unlocked is bought for good; active is the player's switch, which only counts once unlocked.
/// </summary>
[System.Serializable]
public class ItemTierSave {
	public bool unlocked;
	public bool active;
}
