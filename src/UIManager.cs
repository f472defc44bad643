/*
 * Scene-wide UI controller reached through static methods. Awake keeps the first instance and
 * destroys any later one. SetState hides the menu of the current state and shows the menu of the
 * new one. The other helpers pass fades, score animation, Trove refreshes and messages to the
 * serialized menus. Every static method returns quietly when no instance exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIManager : MonoBehaviour
{
    // Components
    [SerializeField]
    FadeUIItem fadePanel = null;
    [SerializeField]
    MainMenu mainMenu = null;
    [SerializeField]
    TroveMenu troveMenu = null;
    [SerializeField]
    SettingsMenu settingsMenu = null;
    [SerializeField]
    PlayingMenu playingMenu = null;
    [SerializeField]
    GameOverMenu gameOverMenu = null;
    [SerializeField]
    AchievementMenu achievementMenu = null;
    [SerializeField]
    AdvertisementMenu advertisementMenu = null;
    [SerializeField]
    MessageMenu messageMenu = null;

    // Properties
    public static UIManager Instance { get; private set; }
    /// <summary>
    /// The current UI state, which Awake sets to None until the first SetState call.
    /// </summary>
    public static UIState State { get; private set; }

    void Awake()
    {
        // A second manager destroys its own GameObject and leaves Instance and State untouched.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            State = UIState.None;
        }
    }

    public static void SetState(UIState _state)
    {
        // Asking for the current state again does nothing, so a menu is never hidden and then
        // shown again.
        if (State == _state || Instance == null)
        {
            return;
        }

        // Hides the outgoing menu first. The None state has no case, so leaving it hides nothing.
        switch (State)
        {
            case UIState.Menu:
                Instance.mainMenu.HideMenu();
                break;
            case UIState.Trove:
                Instance.troveMenu.HideMenu();
                break;
            case UIState.Settings:
                Instance.settingsMenu.HideMenu();
                break;
            case UIState.Playing:
                Instance.playingMenu.HideMenu();
                break;
            case UIState.GameOver:
                Instance.gameOverMenu.HideMenu();
                break;
            case UIState.Achievements:
                Instance.achievementMenu.HideMenu();
                break;
            case UIState.Advertisement:
                Instance.advertisementMenu.HideMenu();
                break;
        }

        // Switching to None shows no menu, so the screen is left with only what the hide step
        // kept.
        switch (_state)
        {
            case UIState.Menu:
                Instance.mainMenu.ShowMenu();
                break;
            case UIState.Trove:
                Instance.troveMenu.ShowMenu();
                break;
            case UIState.Settings:
                Instance.settingsMenu.ShowMenu();
                break;
            case UIState.Playing:
                Instance.playingMenu.ShowMenu();
                break;
            case UIState.GameOver:
                Instance.gameOverMenu.ShowMenu();
                break;
            case UIState.Achievements:
                Instance.achievementMenu.ShowMenu();
                break;
            case UIState.Advertisement:
                Instance.advertisementMenu.ShowMenu();
                break;
        }

        // State is recorded only after both switches have run.
        State = _state;
    }

    public static void FadePanel(bool _in, float _time = 1)
    {
        if (Instance == null || Instance.fadePanel == null)
        {
            return;
        }

        if (_in)
        {
            Instance.fadePanel.Fade(true, _time);
        }
        else
        {
            Instance.fadePanel.Fade(false, _time);
        }
    }

    /// <summary>
    /// Passes both the old and the new score so the playing menu can animate between them. Nothing
    /// happens if that menu is not assigned.
    /// </summary>
    public static void UpdateScoreText(int _oldScore, int _newScore)
    {
        if (Instance == null || Instance.playingMenu == null)
        {
            return;
        }

        Instance.playingMenu.AnimateScoreText(_oldScore, _newScore);
    }

    public static void UpdateTroveMenu()
    {
        // Trove refreshes run only while Trove is the current state, and RefreshAdsMenu below
        // follows the same rule.
        if (Instance == null || State != UIState.Trove)
        {
            return;
        }

        Instance.troveMenu.UpdateItemUIs();
    }

    public static void RefreshAdsMenu()
    {
        if (Instance == null || State != UIState.Trove)
        {
            return;
        }

        Instance.troveMenu.RefreshAdsMenu();
    }

    public static void JumpToAdFreeMenu()
    {
        if (Instance == null)
        {
            return;
        }

        // Picks the AdFree submenu, then switches to Trove. If Trove is already the state,
        // SetState returns early and only the submenu changes.
        Instance.troveMenu.SetMenu("AdFree");
        SetState(UIState.Trove);
    }

    public static void DisplayMessage(bool _isConfirmation, string _message, UnityAction _action = null, UnityAction _denyAction = null)
    {
        if (Instance == null)
        {
            return;
        }

        // The message menu is shown without changing State, and SetState has no case for it, so
        // switching states never hides it.
        Instance.messageMenu.SetMessage(_isConfirmation, _message, _action, _denyAction);
        Instance.messageMenu.ShowMenu();
    }

    public void OpenStorePage()
    {
        // Opens a store page through the platform's URL handler.
        Application.OpenURL("market://details?id=com.ZallaVan.");
    }
}
