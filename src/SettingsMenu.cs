/*
 * Runs the settings screen. Awake wires the music and sound sliders to AudioManager and restores
 * the saved score-display choice from PlayerPrefs, showing it on the three score buttons'
 * animators. ShowMenu and HideMenu fade the panel in or out with coroutines, and animateRoutine
 * ensures only one fade runs at a time. The chosen ScoreDisplay is kept in a static property so
 * other code can read it without a menu reference.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenu : UIMenu
{
    [SerializeField] private Slider musicVolumeSlider;
    [SerializeField] private Slider soundVolumeSlider;
    [SerializeField] private Button backButton;
    [SerializeField] private FadeUIItem fadePanel;
    [SerializeField] private Button ScoreTopButton;
    [SerializeField] private Button ScoreBottomButton;
    [SerializeField] private Button ScoreOffButton;
    private Animator ScoreTopAnimator;
    private Animator ScoreBottomAnimator;
    private Animator ScoreOffAnimator;

    /// <summary>
    /// Non-null while a fade is running. ShowMenu and HideMenu return early then, so a call made
    /// mid-fade is dropped, not queued.
    /// </summary>
    private Coroutine animateRoutine;
    private Canvas canvas;

    public static ScoreDisplay scoreDisplay { get; private set; }

    private void Awake()
    {
        canvas = GetComponent<Canvas>();
        if (musicVolumeSlider != null)
        {
            // The lambda ignores the slider's value argument because the handler reads
            // slider.value itself.
            musicVolumeSlider.onValueChanged.AddListener((float a) => { OnMusicVolumeChange(); });
        }

        if (soundVolumeSlider != null)
        {
            soundVolumeSlider.onValueChanged.AddListener((float a) => { OnSoundVolumeChange(); });
        }

        // Unlike the sliders, the three score buttons are not null-checked, so each must be
        // assigned and have an Animator in its children.
        ScoreTopAnimator = ScoreTopButton.GetComponentInChildren<Animator>();
        ScoreBottomAnimator = ScoreBottomButton.GetComponentInChildren<Animator>();
        ScoreOffAnimator = ScoreOffButton.GetComponentInChildren<Animator>();

        if(PlayerPrefs.HasKey("ScoreDisplay"))
        {
            // The stored int is cast directly. A value matching none of Off, Top or Bottom leaves
            // all three animators at State 0.
            scoreDisplay = (ScoreDisplay)PlayerPrefs.GetInt("ScoreDisplay");
        }
        else
        {
            scoreDisplay = ScoreDisplay.Off;
        }

        // State is set on each animator before Init is triggered, and at most one animator gets
        // State 1.
        ScoreOffAnimator.SetInteger(AnimUtil.GetState("State"), (scoreDisplay == ScoreDisplay.Off) ? 1 : 0);
        ScoreTopAnimator.SetInteger(AnimUtil.GetState("State"), (scoreDisplay == ScoreDisplay.Top) ? 1 : 0);
        ScoreBottomAnimator.SetInteger(AnimUtil.GetState("State"), (scoreDisplay == ScoreDisplay.Bottom) ? 1 : 0);

        ScoreOffAnimator.SetTrigger(AnimUtil.GetState("Init"));
        ScoreTopAnimator.SetTrigger(AnimUtil.GetState("Init"));
        ScoreBottomAnimator.SetTrigger(AnimUtil.GetState("Init"));
    }

    public override void HideMenu()
    {
        if (animateRoutine != null)
        {
            return;
        }

        animateRoutine = StartCoroutine(AnimateMenuOut());
    }

    private IEnumerator AnimateMenuOut()
    {
        backButton.interactable = false;
        // The back button is disabled first so it can't be pressed during the fade. The canvas is
        // turned off only after the 0.5 second wait.
        fadePanel.Fade(true, 0.5f, -1f);
        yield return Wait.Time(0.5f);
        canvas.enabled = false;
        animateRoutine = null;
    }

    public override void ShowMenu()
    {
        if (animateRoutine != null)
        {
            return;
        }

        // The canvas is enabled before the coroutine starts, so the sliders are visible while they
        // are refreshed.
        canvas.enabled = true;
        animateRoutine = StartCoroutine(AnimateMenuIn());
    }

    private IEnumerator AnimateMenuIn()
    {
        if (musicVolumeSlider != null)
        {
            // Setting value fires onValueChanged when it differs, which writes that volume back
            // through AudioManager.
            musicVolumeSlider.value = AudioManager.GetMusicVolume();
        }

        if (soundVolumeSlider != null)
        {
            soundVolumeSlider.value = AudioManager.GetSoundVolume();
        }

        yield return Wait.Time(0.5f);
        fadePanel.Fade(false, 0.5f, -1f);
        backButton.interactable = true;
        animateRoutine = null;
    }

    private void OnMusicVolumeChange()
    {
        AudioManager.AdjustMusicVolume(musicVolumeSlider.value);
    }

    private void OnSoundVolumeChange()
    {
        AudioManager.AdjustSoundVolume(soundVolumeSlider.value);
    }

    public void ScoreDisplayButtonPressed(int _selection)
    {
        // Picking the option already selected returns before the sound, so repeat presses stay
        // silent.
        if((int)scoreDisplay == _selection)
        {
            return;
        }

        AudioManager.RequestSound("Menu Sound Pop");

        // The first switch clears the old selection's animator and the second lights the new one.
        switch(scoreDisplay)
        {
            case ScoreDisplay.Off:
                ScoreOffAnimator.SetInteger(AnimUtil.GetState("State"), 0);
                break;
            case ScoreDisplay.Top:
                ScoreTopAnimator.SetInteger(AnimUtil.GetState("State"), 0);
                break;
            case ScoreDisplay.Bottom:
                ScoreBottomAnimator.SetInteger(AnimUtil.GetState("State"), 0);
                break;
        }

        scoreDisplay = (ScoreDisplay)_selection;

        switch (scoreDisplay)
        {
            case ScoreDisplay.Off:
                ScoreOffAnimator.SetInteger(AnimUtil.GetState("State"), 1);
                break;
            case ScoreDisplay.Top:
                ScoreTopAnimator.SetInteger(AnimUtil.GetState("State"), 1);
                break;
            case ScoreDisplay.Bottom:
                ScoreBottomAnimator.SetInteger(AnimUtil.GetState("State"), 1);
                break;
        }

        // Saved on each change, so the next Awake restores this choice.
        PlayerPrefs.SetInt("ScoreDisplay", (int)scoreDisplay);
    }

    public void BackButtonPressed()
    {
        AudioManager.RequestSound("Menu Sound Back");
        UIManager.SetState(UIState.Menu);
    }
}
