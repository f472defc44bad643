/*
 * Pairs an item's saved per-tier state (unlocked and active flags) with its static data. Unlocking
 * requires every lower tier and each listed cross-item prerequisite, and every change refreshes
 * the trove menu. Tier bounds come from itemSave.itemTiers for state checks and from
 * itemData.tierInfo for costs.
 */
using UnityEngine;

public class TroveItem {
    public ItemSave itemSave {get; private set;}
    public ItemData itemData {get; private set;}

    public TroveItem(ItemSave _itemSave, ItemData _itemData) {
        itemSave = _itemSave;
        itemData = _itemData;
    }

    /// <summary>
    /// Returns false without changing anything when the tier is out of range or its prerequisites
    /// fail. Otherwise the newly unlocked tier is switched on as well.
    /// </summary>
    public bool Unlock(int _tier) {
        if (_tier < 0 || _tier >= itemSave.itemTiers.Count) {
            return false;
        }
        if (!VerifyPrerequisites(_tier)) {
            return false;
        }
        itemSave.itemTiers[_tier].unlocked = true;
        itemSave.itemTiers[_tier].active = true; // Also make sure it is active!
        UIManager.UpdateTroveMenu();
        return true;
    }

    /// <summary>
    /// Only unlocked tiers can be toggled, so a false result means out of range or still locked.
    /// </summary>
    public bool Activate(int _tier, bool _active) {
        if (_tier < 0 || _tier >= itemSave.itemTiers.Count) {
            return false;
        }
        if (!CheckUnlocked(_tier)) {
            return false;
        }
        itemSave.itemTiers[_tier].active = _active;
        UIManager.UpdateTroveMenu();
        return true;
    }

    /// <summary>
    /// Tier 0 checks only the item prerequisites, while tier 2 also needs tiers 0 and 1 unlocked.
    /// </summary>
    public bool VerifyPrerequisites(int _tier = 0) {
        if (itemSave == null || itemData == null) {
            return false;
        }
        // Prev tiers
        for (int i = 0; i < _tier; i++) {
            if (!itemSave.itemTiers[i].unlocked) {
                return false;
            }
        }
        // Item pre-reqs
        foreach (Prerequisite prereq in itemData.prerequisites) {
            if (!Trove.IsItemUnlocked(prereq)) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Get cost of specific tier
    /// </summary>
    /// <param name="_tier">The tier you want to lookup</param>
    public int GetCost(int _tier = 0) {
        // Missing data or an out-of-range tier gives int.MaxValue rather than throwing.
        if (itemData == null || _tier < 0 || _tier >= itemData.tierInfo.Count) {
            return int.MaxValue;
        }
        return itemData.tierInfo[_tier].cost;
    }

    /// <summary>
    /// Get cost of unlocking every tier
    /// </summary>
    public int GetTotalCost() {
        if (itemData == null) {
            return int.MaxValue;
        }
        int total = 0;
        foreach (TierInformation tier in itemData.tierInfo) {
            total += tier.cost;
        }
        return total;
    }

    /// <summary>
    /// Gives the highest tier that is both unlocked and active. Gaps count: if tiers 0 and 2 are on
    /// and tier 1 is off, the result is 2. With none on it gives 0, the same as only tier 0.
    /// </summary>
    public int GetMaxTier() {
        if (itemSave == null) {
            return 0;
        }
        int max = 0;
        for (int i = 0; i < itemSave.itemTiers.Count; i++) {
            if (itemSave.itemTiers[i].unlocked && itemSave.itemTiers[i].active) {
                max = i;
            }
        }
        return max;
    }

    public bool CheckUnlocked(int _tier = 0) {
        if (itemSave == null || _tier < 0 || _tier >= itemSave.itemTiers.Count) {
            return false;
        }
        return itemSave.itemTiers[_tier].unlocked;
    }

    public bool CheckActive(int _tier = 0) {
        if (itemSave == null || _tier < 0 || _tier >= itemSave.itemTiers.Count) {
            return false;
        }
        return itemSave.itemTiers[_tier].active;
    }
}
