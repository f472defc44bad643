/// <summary>
/// Serializable record pairing an item name with the highest tier unlocked for it.
/// </summary>
[System.Serializable]
public class UnlockedItem {

    public string itemName;
    public int maxTierUnlocked;

    #region Constructor

    public UnlockedItem(string _itemName, int _maxTierUnlocked) {
        itemName = _itemName;
        maxTierUnlocked = _maxTierUnlocked;
    }

    #endregion

}
