using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One entry of the achievement list: name, description, progress on each goal, and a mark for
/// complete or locked.
/// </summary>
[RequireComponent(typeof(LayoutElement))]
public class AchievementUI : MonoBehaviour
{
    /// <summary>
    /// Stands in for the name and description of a hidden achievement, so it shows that something
    /// is there without giving it away.
    /// </summary>
    const string HIDDEN_TEXT = "???";

    // Components
    [SerializeField] TextMeshProUGUI nameText = null;
    [SerializeField] TextMeshProUGUI descriptionText = null;
    [SerializeField] TextMeshProUGUI progressText = null;
    [SerializeField] GameObject completeMark = null;
    [SerializeField] GameObject lockedMark = null;
    LayoutElement layout = null;

    // Vars
    Achievement achievement;

    void Awake()
    {
        layout = GetComponent<LayoutElement>();
    }

    public void Setup(Achievement _achievement, float _height)
    {
        achievement = _achievement;

        // Scale is forced to 1, like TroveHeader, so the size comes only from the layout values.
        transform.localScale = Vector3.one;
        layout.minHeight = _height;
        layout.preferredHeight = _height;

        UpdateUI();
    }

    /// <summary>
    /// Does nothing until Setup has given it an achievement.
    /// </summary>
    public void UpdateUI()
    {
        if (achievement == null)
        {
            return;
        }

        // Refreshes the progress numbers only. Its result is not stored in hasMetGoals: that is
        // AchievementManager's to set, when it reports the completion to the player.
        achievement.UpdateGoalProgress();
        bool complete = achievement.hasMetGoals;
        bool hidden = achievement.data.hidden && !complete;

        nameText.text = hidden ? HIDDEN_TEXT : achievement.Name;
        descriptionText.text = hidden ? HIDDEN_TEXT : achievement.Description;

        string progress = string.Empty;
        for (int i = 0; i < achievement.data.goals.Count; ++i)
        {
            int goal = achievement.data.goals[i].goal;
            // Capped so a stat that kept counting past the goal doesn't read as more than done.
            int current = Mathf.Min(achievement.GetGoalProgress(i), goal);
            progress += (i > 0 ? "\n" : string.Empty) + FormatValue(current) + " / " + FormatValue(goal);
        }
        progressText.text = progress;

        completeMark.SetActive(complete);
        lockedMark.SetActive(!achievement.VerifyPrerequisites());
    }

    /// <summary>
    /// TimeString gives an empty string for zero seconds, which would leave that side of the
    /// progress blank.
    /// </summary>
    string FormatValue(int _value)
    {
        if (!achievement.data.isSeconds)
        {
            return _value.ToString();
        }

        string time = TimeString.GetFormattedString(_value);
        return time == string.Empty ? "0s" : time;
    }
}
