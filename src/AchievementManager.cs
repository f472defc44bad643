/*
 * Keeps one scene-wide registry of Achievement objects, keyed by name and built at Awake from
 * every AchievementData under Resources/Achievements. Static helpers reach it through Instance:
 * CheckForCompletedAchievements reports newly met achievements, AchievementComplete re-evaluates
 * one, and GetAllAchievements returns a display order. The refreshAchievements flag is raised
 * after each completion check and cleared at the end of Start.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class AchievementManager : MonoBehaviour {

	public static AchievementManager Instance = null;
	public static bool refreshAchievements = false;

	Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

	#region Awake/Start

	public void Awake() {
		if(Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
		LoadAchievements();
	}
	private void Start() {
		CheckForCompletedAchievements();
		refreshAchievements = false;
	}

	#endregion

	void LoadAchievements() {
		foreach(AchievementData datum in Resources.LoadAll<AchievementData>("Achievements/")) {
			// Dictionary.Add throws on a repeated key, so each asset's achievementName must be
			// unique.
			achievements.Add(datum.achievementName, new Achievement(datum));
		}
	}

    public static List<Achievement> CheckForCompletedAchievements() {
        if (Instance == null || Instance.achievements == null) return null;
        var completedList = new List<Achievement>();
        var list = Instance.achievements.Values.ToArray();
        foreach (Achievement achievement in list) {
            // An achievement is returned at most once, and never if it was already met when it was
            // constructed.
            if (achievement.hasMetGoals) continue;
            if (achievement.UpdateGoalProgress()) {
                completedList.Add(achievement);
                achievement.hasMetGoals = true;
            }
        }
        refreshAchievements = true;
        return completedList;
    }
    public static bool AchievementComplete(AchievementData _data) {
		if(Instance == null || Instance.achievements == null) return false;
		Achievement achievement;
		if(!Instance.achievements.TryGetValue(_data.achievementName, out achievement)) {
			return false;
		}
		return achievement.UpdateGoalProgress();
	}
    public static List<Achievement> GetAllAchievements() {
        if (Instance == null || Instance.achievements == null || Instance.achievements.Count == 0) return null;
        // Groups by type, then puts achievements whose prerequisites pass before those that fail
        // (false sorts first), then orders by sortOrder.
        return Instance.achievements.Values.OrderBy(x => x.data.type)
            .ThenBy(x => !x.VerifyPrerequisites())
            .ThenBy(x => x.data.sortOrder)
            .ToList();
    }
	public static Achievement GetAchievement (string _achievementName) {
		if(Instance == null || Instance.achievements == null || Instance.achievements.Count == 0) return null;
		Achievement achievement;
		if(!Instance.achievements.TryGetValue(_achievementName, out achievement)) {
			return null;
		}
		return achievement;
	}

}
