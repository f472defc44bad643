/*
 * One item tier's spawn prefab, cost and icon frames.
 */
using UnityEngine;

[System.Serializable]
public class TierInformation {

	public GameObject spawnPrefab;
	public int cost;
	public Texture[] iconFrames;

}
