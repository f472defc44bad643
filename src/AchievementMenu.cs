/*
 * Drives the achievement screen, which has three tabs (General, Enemy, Misc), each with its own
 * canvas, scroll list and icon animator. ShowMenu turns on the root canvas and runs AnimateMenuIn.
 * That routine builds the rows on first use, or rebuilds them when
 * AchievementManager.refreshAchievements is set, and otherwise only refreshes the existing rows;
 * it then shows the remembered tab and fades in. HideMenu fades out and turns off every canvas.
 * Show and hide share animateRoutine, so starting one stops the other, while tab buttons go
 * through SetMenu, which allows one cross-fading RefreshMenu at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementMenu : UIMenu
{
    /// <summary>
    /// Each row is given a sixth of the screen height, so on a 1080-pixel-high screen every row is
    /// 180 pixels.
    /// </summary>
    private const int NUM_ITEMS_ON_SCREEN = 6;

    private enum Menu { General, Enemy, Misc}

    [Header("Prefabs")]
    [SerializeField] private TroveHeader titlePrefab;
    [SerializeField] private TroveHeader headerPrefab;
    [SerializeField] private AchievementUI achievementUIPrefab;

    [Header("General Submenu")]
    [SerializeField] private Canvas generalCanvas;
    [SerializeField] private Transform generalUIParent;
    [SerializeField] private ScrollRect generalScrollRect;
    [SerializeField] private Animator generalIcon;

    [Header("Enemy Submenu")]
    [SerializeField] private Canvas enemyCanvas;
    [SerializeField] private Transform enemyUIParent;
    [SerializeField] private ScrollRect enemyScrollRect;
    [SerializeField] private Animator enemyIcon;

    [Header("Misc. Submenu")]
    [SerializeField] private Canvas miscCanvas;
    [SerializeField] private Transform miscUIParent;
    [SerializeField] private ScrollRect miscScrollRect;
    [SerializeField] private Animator miscIcon;

    [Header("Other")]
    [SerializeField] private FadeUIItem fadePanel;
    [SerializeField] private FadeUIItem fadePanelMiddle;
    [SerializeField] private Button backButton;
    
    /// <summary>
    /// Holds every row across all three tabs. It is null until the first show, and a rebuild clears
    /// it rather than replacing it.
    /// </summary>
    private List<AchievementUI> achievementUIList;

    /// <summary>
    /// Shared by the show and hide routines, and set back to null when either one finishes, so each
    /// entry point can stop whichever routine is still running.
    /// </summary>
    Coroutine animateRoutine;
    Canvas canvas;
    /// <summary>
    /// Starts as General, the first enum value, so the first show opens the General tab.
    /// </summary>
    Menu currentMenu;
    /// <summary>
    /// Non-null while a tab switch is fading; SetMenu refuses new switches until it clears.
    /// </summary>
    Coroutine refreshRoutine;

    private void Awake ()
    {
        // The root canvas is cached here because ShowMenu and AnimateMenuOut toggle it directly.
        canvas = GetComponent<Canvas>();
    }

    public override void HideMenu()
    {
        // Stops a half-finished show before the fade-out starts, so the two routines never toggle
        // the canvases in the same frames.
        if (animateRoutine != null)
        {
            StopCoroutine(animateRoutine);
        }
        animateRoutine = StartCoroutine(AnimateMenuOut());
    }

    IEnumerator AnimateMenuOut()
    {
        // The back button stays disabled until the next AnimateMenuIn finishes.
        backButton.interactable = false;
        fadePanel.Fade(true, 0.5f);

        yield return Wait.Time(0.5f);

        // The canvases are turned off only after the 0.5 second fade has covered them.
        generalCanvas.enabled = false;
        enemyCanvas.enabled = false;
        miscCanvas.enabled = false;
        canvas.enabled = false;
        animateRoutine = null;
    }

    public override void ShowMenu()
    {
        if (animateRoutine != null)
        {
            StopCoroutine(animateRoutine);
        }
        // The root canvas is enabled at once, so the row building and fade-in that follow happen
        // on a visible canvas.
        canvas.enabled = true;
        animateRoutine = StartCoroutine(AnimateMenuIn());
    }

    IEnumerator AnimateMenuIn()
    {
        AnalyticsUtil.AchievementsOpened();

        // Rebuilds when no rows exist yet or when the manager has flagged the achievements as
        // changed.
        if (achievementUIList == null || AchievementManager.refreshAchievements)
        {
            if (achievementUIList != null)
            {
                // Destroy takes effect at the end of the frame, and the single-frame yield after
                // fetching the achievements lets the old children go before the new ones are
                // added.
                foreach (Transform child in generalUIParent)
                {
                    Destroy(child.gameObject);
                }

                foreach (Transform child in enemyUIParent)
                {
                    Destroy(child.gameObject);
                }

                foreach (Transform child in miscUIParent)
                {
                    Destroy(child.gameObject);
                }

                achievementUIList.Clear();
            }
            else
            {
                achievementUIList = new List<AchievementUI>();
            }

            // For a 1080-pixel screen this gives a 108-pixel top spacer, a 216-pixel title and
            // 180-pixel rows; the closing spacer is three spacers, or 324 pixels.
            float bufferHeight = Screen.height * 0.1f;
            float headerHeight = Screen.height * 0.2f;
            float achievementUIHeight = Screen.height / (float)NUM_ITEMS_ON_SCREEN;

            List<Achievement> achievements = AchievementManager.GetAllAchievements();
            yield return null;

            if (achievements != null)
            {
                // General
                TroveHeader buffer = Instantiate(headerPrefab.gameObject, generalUIParent).GetComponent<TroveHeader>();
                buffer.Setup(string.Empty, bufferHeight, false);

                TroveHeader header = Instantiate(titlePrefab.gameObject, generalUIParent).GetComponent<TroveHeader>();
                header.Setup("General Achievements", headerHeight, true);

                // Each tab scans the whole list and keeps only its own type. The yield after each
                // row spreads instantiation over frames, one row per frame.
                foreach (Achievement achievement in achievements)
                {
                    if (achievement.data.type == AchievementType.General)
                    {
                        AchievementUI achievementUI = Instantiate(achievementUIPrefab, generalUIParent);
                        achievementUI.Setup(achievement, achievementUIHeight);
                        achievementUIList.Add(achievementUI);
                        yield return null;
                    }
                }

                // A taller spacer closes the list.
                buffer = Instantiate(headerPrefab.gameObject, generalUIParent).GetComponent<TroveHeader>();
                buffer.Setup(string.Empty, bufferHeight * 3.0f, false);

                // Enemy
                buffer = Instantiate(headerPrefab.gameObject, enemyUIParent).GetComponent<TroveHeader>();
                buffer.Setup(string.Empty, bufferHeight, false);

                header = Instantiate(titlePrefab.gameObject, enemyUIParent).GetComponent<TroveHeader>();
                header.Setup("Enemy Achievements", headerHeight, true);

                foreach (Achievement achievement in achievements)
                {
                    if (achievement.data.type == AchievementType.Enemy)
                    {
                        AchievementUI achievementUI = Instantiate(achievementUIPrefab, enemyUIParent);
                        achievementUI.Setup(achievement, achievementUIHeight);
                        achievementUIList.Add(achievementUI);
                        yield return null;
                    }
                }

                buffer = Instantiate(headerPrefab.gameObject, enemyUIParent).GetComponent<TroveHeader>();
                buffer.Setup(string.Empty, bufferHeight * 3.0f, false);

                // Misc
                buffer = Instantiate(headerPrefab.gameObject, miscUIParent).GetComponent<TroveHeader>();
                buffer.Setup(string.Empty, bufferHeight, false);

                header = Instantiate(titlePrefab.gameObject, miscUIParent).GetComponent<TroveHeader>();
                header.Setup("Misc. Achievements", headerHeight, true);

                foreach (Achievement achievement in achievements)
                {
                    if (achievement.data.type == AchievementType.Misc)
                    {
                        AchievementUI achievementUI = Instantiate(achievementUIPrefab, miscUIParent);
                        achievementUI.Setup(achievement, achievementUIHeight);
                        achievementUIList.Add(achievementUI);
                        yield return null;
                    }
                }

                buffer = Instantiate(headerPrefab.gameObject, miscUIParent).GetComponent<TroveHeader>();
                buffer.Setup(string.Empty, bufferHeight * 3.0f, false);

                // One more frame passes before the scroll positions are reset.
                yield return null;

                // A normalized position of (1,1) places each list at its top.
                generalScrollRect.normalizedPosition = Vector2.one;
                enemyScrollRect.normalizedPosition = Vector2.one;
                miscScrollRect.normalizedPosition = Vector2.one;
                // The flag is cleared only when the manager returned a list. If it returned null,
                // the flag stays set and the next show tries again.
                AchievementManager.refreshAchievements = false;
            }
        }
        else
        {
            // When nothing needs rebuilding, the existing rows only redraw their state.
            UpdateAchievementUIs();
        }

        // Shows the tab chosen last time, whether or not the rows were rebuilt.
        switch (currentMenu)
        {
            case Menu.General:
                generalCanvas.enabled = true;
                generalIcon.SetBool(AnimUtil.GetState("Active"), true);
                break;
            case Menu.Enemy:
                enemyCanvas.enabled = true;
                enemyIcon.SetBool(AnimUtil.GetState("Active"), true);
                break;
            case Menu.Misc:
                miscCanvas.enabled = true;
                miscIcon.SetBool(AnimUtil.GetState("Active"), true);
                break;
        }

        // The fade panel lifts after a further half second, and only then is the back button
        // usable again.
        yield return Wait.Time(0.5f);
        fadePanel.Fade(false, 0.5f);
        backButton.interactable = true;
        animateRoutine = null;
    }

    /// <summary>
    /// Public so the rows can be refreshed from elsewhere; it does nothing before the first build.
    /// </summary>
    public void UpdateAchievementUIs ()
    {
        if (achievementUIList == null)
        {
            return;
        }

        foreach (AchievementUI achievementUI in achievementUIList)
        {
            achievementUI.UpdateUI();
        }
    }

    private void SetMenu (Menu _menu)
    {
        // Clicking the active tab, or clicking during a running switch, is ignored, so a click
        // also plays no sound.
        if (currentMenu == _menu || refreshRoutine != null)
        {
            return;
        }

        AudioManager.RequestSound("Menu Sound Pop");
        refreshRoutine = StartCoroutine(RefreshMenu(_menu));
    }

    IEnumerator RefreshMenu(Menu _menu)
    {
        // Icons swap at once: the old tab's icon goes inactive and the new one's goes active. The
        // content swap waits until the middle fade has covered it.
        switch(currentMenu)
        {
            case Menu.General:
                generalIcon.SetBool(AnimUtil.GetState("Active"), false);
                break;
            case Menu.Enemy:
                enemyIcon.SetBool(AnimUtil.GetState("Active"), false);
                break;
            case Menu.Misc:
                miscIcon.SetBool(AnimUtil.GetState("Active"), false);
                break;
        }

        // currentMenu changes before the fade, so the later switch picks the new tab's canvas.
        currentMenu = _menu;
        switch (currentMenu)
        {
            case Menu.General:
                generalIcon.SetBool(AnimUtil.GetState("Active"), true);
                break;
            case Menu.Enemy:
                enemyIcon.SetBool(AnimUtil.GetState("Active"), true);
                break;
            case Menu.Misc:
                miscIcon.SetBool(AnimUtil.GetState("Active"), true);
                break;
        }

        fadePanelMiddle.Fade(true, 0.5f);
        yield return Wait.Time(0.5f);

        // All three canvases go off first, so exactly one is on after the switch below.
        generalCanvas.enabled = false;
        enemyCanvas.enabled = false;
        miscCanvas.enabled = false;
        switch (currentMenu)
        {
            case Menu.General:
                generalCanvas.enabled = true;
                generalScrollRect.normalizedPosition = Vector2.one;
                break;
            case Menu.Enemy:
                enemyCanvas.enabled = true;
                enemyScrollRect.normalizedPosition = Vector2.one;
                break;
            case Menu.Misc:
                miscCanvas.enabled = true;
                miscScrollRect.normalizedPosition = Vector2.one;
                break;
        }

        // Clearing refreshRoutine at the end lets the next tab click through.
        fadePanelMiddle.Fade(false, 0.5f);
        refreshRoutine = null;
    }

    public void BackButtonPressed()
    {
        AudioManager.RequestSound("Menu Sound Back");
        // Leaving is handled by switching the UI state back to the main menu.
        UIManager.SetState(UIState.Menu);
    }

    /// <summary>
    /// The three tab buttons differ only in the tab they pass to SetMenu.
    /// </summary>
    public void GeneralButtonPressed ()
    {
        SetMenu(Menu.General);
    }

    public void EnemyButtonPressed()
    {
        SetMenu(Menu.Enemy);
    }

    public void MiscButtonPressed()
    {
        SetMenu(Menu.Misc);
    }
}
