/*
 * Asset for one achievement: its text, its sort keys, the stat goals to reach, and the items and
 * other achievements that must be done first.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Achievement", menuName = "Achievement")]
public class AchievementData : ScriptableObject {

	public string achievementName = "Achievement";
	[TextArea]
	public string achievementDescription = "N/A";
	public bool hidden;

	public bool isSeconds;

	public AchievementType type;
	public int sortOrder;

	public List<AchievementInfo> goals;
	public List<Prerequisite> prerequisites;
	public List<AchievementPrerequisite> achievementPrerequisites;

}
[System.Serializable]
public class AchievementPrerequisite {

	public AchievementData achievement;

}
