/*
 * Asset for one unlockable item: its name, type and premium flag, per-tier prefab, cost and icons,
 * and required items.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New ItemData", menuName = "Item Data", order = 2)]
public class ItemData : ScriptableObject {

	public string itemName;
	public ItemType itemType;
	public bool isPremium;

	public int numTiers;
	public List<TierInformation> tierInfo = new List<TierInformation>();
	public List<Prerequisite> prerequisites = new List<Prerequisite>();

}
