/*
 * Wraps one AchievementData asset with live progress. Each goal's value is read from Trove stats
 * and compared with its target, and the item and achievement prerequisites are folded into one met
 * or unmet result. The constructor runs this check once, and later callers refresh it through
 * UpdateGoalProgress and read the cached values by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class Achievement {

	public AchievementData data { get; private set; }

	public string Name { get {
		if(data == null) {
			return "--NAME ERROR--";
		}
		return data.achievementName;
	} }
	public string Description { get {
		if(data == null) {
			return "--DESCRIPTION ERROR--";
		}
		return data.achievementDescription;
	} }
	/// <summary>
	/// Set by the constructor and by AchievementManager once goals are met; UpdateGoalProgress only
	/// returns its result and leaves this field alone.
	/// </summary>
	public bool hasMetGoals;

	List<int> goalProgress;

	#region Constructors

	public Achievement(AchievementData _achievementData) {
		data = _achievementData;
		hasMetGoals = UpdateGoalProgress();
	}

	#endregion

	public bool VerifyPrerequisites () {
		if(data == null) {
			return false;
		}
		foreach(Prerequisite prerequisite in data.prerequisites) {
			if(!Trove.IsItemUnlocked(prerequisite)) {
				return false;
			}
		}
		foreach(AchievementPrerequisite prerequisite in data.achievementPrerequisites) {
			if(!AchievementManager.AchievementComplete(prerequisite.achievement)) {
				return false;
			}
		}
		return true;
	}
	public bool UpdateGoalProgress() {
		if(goalProgress == null) {
			goalProgress = new List<int>();
		}
		bool hasMetGoals = true;
		for(int i = 0; i < data.goals.Count; i++) {
			// Grows the list one slot per goal so its indexes match data.goals; slots are never
			// removed.
			if(i + 1 > goalProgress.Count) {
				goalProgress.Add(0);
			}
			goalProgress[i] = GetGoalProgress(data.goals[i]);
			if(goalProgress[i] < data.goals[i].goal) {
				hasMetGoals = false;
			}
		}
		if(!VerifyPrerequisites()) {
			hasMetGoals = false;
		}
		return hasMetGoals;
	}
	public int GetGoalProgress(int _goalIndex) {
		if(_goalIndex + 1 > goalProgress.Count) {
			return -1;
		}
		return goalProgress[_goalIndex];
	}
	public static int GetGoalProgress(AchievementInfo _info) {
		// A null or empty item name reads a global stat; otherwise the stat belongs to that item
		// and tier.
		if(_info.itemName == null || _info.itemName == string.Empty) {
			return Trove.GetStat(_info.stat);
		}
		return Trove.GetStat(_info.itemName, _info.tier, _info.stat);
	}

}
