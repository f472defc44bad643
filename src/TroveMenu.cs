/*
 * Drives a tabbed shop screen with enemy, skin, bonus and ad-free submenus, each on its own
 * Canvas. ShowMenu and HideMenu run fade coroutines; the first ShowMenu also builds the scrolling
 * item rows from Trove data, yielding between rows, and keeps them in itemUIList so later opens
 * and UpdateItemUIs can refresh them. The tab buttons switch submenus through SetMenu(Menu), which
 * cross-fades a middle panel, while SetMenu(string) only records a tab for the next ShowMenu to
 * apply. animateRoutine and refreshRoutine track the running coroutines, so one show or hide runs
 * at a time and one tab switch runs at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class TroveMenu : UIMenu            
{
    #region Vars--------------------

    /// <summary>
    /// Sets item row height to a fifth of the screen height: on a 1920 px tall screen each row is
    /// 384 px.
    /// </summary>
    private const int NUM_ITEMS_ON_SCREEN = 5;
    
    [Header("Prefabs")]
    [SerializeField] TroveHeader titlePrefab                = null;
    [SerializeField] TroveHeader headerPrefab               = null;
    [SerializeField] TroveMenuItemUI itemUIPrefab           = null;

    [Header("Enemy Submenu")]
    [SerializeField] Canvas enemyCanvas                     = null;
    [SerializeField] Transform enemyUIParent                = null;
    [SerializeField] ScrollRect enemyScrollRect             = null;
    [SerializeField] Animator enemyIcon                     = null;

    [Header("Skin Submenu")]
    [SerializeField] Canvas skinCanvas                      = null;
    [SerializeField] Transform skinUIParent                 = null;
    [SerializeField] ScrollRect skinScrollRect              = null;
    [SerializeField] Animator skinIcon                      = null;

    [Header("Bonus Submenu")]
    [SerializeField] Canvas bonusCanvas                     = null;
    [SerializeField] Transform bonusUIParent                = null;
    [SerializeField] ScrollRect bonusScrollRect             = null;
    [SerializeField] Animator bonusIcon                     = null;

    [Header("Ad-Free Submenu")]
    [SerializeField] Canvas adFreeCanvas                    = null;
    [SerializeField] GameObject adFreePanel                 = null;
    [SerializeField] Animator adFreeIcon                    = null;
    [SerializeField] GameObject withAdsPanel                = null;
    [SerializeField] GameObject noAdsPanel                  = null;

    [Header("Other")]
    [SerializeField] FadeUIItem fadePanel                   = null;
    [SerializeField] FadeUIItem fadePanelMiddle             = null;
    [SerializeField] Button backButton                      = null;
    [SerializeField] TextMeshProUGUI coinsText              = null;
    [SerializeField] TextMeshProUGUI cprText                = null;
    [SerializeField] Button cprInfoButton                   = null;

    /// <summary>
    /// Stays null until AnimateMenuIn first builds the rows; UpdateItemUIs and AnimateMenuIn both
    /// use null to mean "not built yet".
    /// </summary>
    List<TroveMenuItemUI> itemUIList                        = null;
    /// <summary>
    /// Holds whichever show or hide coroutine is running, so a new ShowMenu or HideMenu can stop it
    /// before starting its own.
    /// </summary>
    Coroutine animateRoutine                                = null;
    Canvas canvas                                           = null;
    /// <summary>
    /// None only before the first open; AnimateMenuIn changes it to Enemy, and after that it names
    /// the visible tab.
    /// </summary>
    Menu currentMenu                                        = Menu.None;
    /// <summary>
    /// Non-null while a tab cross-fade runs; SetMenu(Menu) ignores presses until RefreshMenu clears
    /// it.
    /// </summary>
    Coroutine refreshRoutine                                = null;

    enum Menu { None, Enemy, Skin, Bonus, AdFree}   
    #endregion

    #region Set Up Menu--------------

    void Awake()
    {
        // The menu's own Canvas must sit on this GameObject; showing and hiding the whole menu
        // toggles it.
        canvas = GetComponent<Canvas>();
    }
    #endregion

    #region Show / Hide Menu--------------

    /// <summary>
    /// Stopping the running coroutine first keeps a half-finished fade-in from re-enabling the
    /// buttons after the fade-out begins.
    /// </summary>
    public override void HideMenu()
    {    
        if (animateRoutine != null)
        {
            StopCoroutine(animateRoutine);
        }
        animateRoutine = StartCoroutine(AnimateMenuOut());
    }

    /// <summary>
    /// Buttons are locked at once so nothing can be pressed while the screen fades to cover.
    /// </summary>
    IEnumerator AnimateMenuOut()
    {
        backButton.interactable = false;
        cprInfoButton.interactable = false;
        fadePanel.Fade(true, 0.5f);

        // Canvases are switched off only after the 0.5 s fade has covered them, so nothing
        // vanishes visibly.
        yield return Wait.Time(0.5f);
        
        enemyCanvas.enabled = false;
        skinCanvas.enabled = false;
        bonusCanvas.enabled = false;
        adFreeCanvas.enabled = false;
        canvas.enabled = false;

        animateRoutine = null;
        
    }

    /// <summary>
    /// The root canvas is enabled before the coroutine starts so the fade-in has something to
    /// reveal.
    /// </summary>
    public override void ShowMenu()
    {
        if (animateRoutine != null)
        {
            StopCoroutine(animateRoutine);
        }
        canvas.enabled = true;
        animateRoutine = StartCoroutine(AnimateMenuIn());
    }

    /// <summary>
    /// Builds the rows on first use, selects the current tab's canvas and icon, refreshes the coin
    /// and CPR texts, then fades the cover panel away and unlocks the buttons.
    /// </summary>
    IEnumerator AnimateMenuIn()
    { 
        //Analytics
        AnalyticsUtil.TroveOpened();

        // Sizes scale with the screen: at 1920 px the top spacer is 192 px, titles 384 px, rows
        // 384 px, and the bottom spacer (three times the top) 576 px.
        if (itemUIList == null)
        {
            float bufferHeight = Screen.height * 0.1f;
            float headerHeight = Screen.height * 0.2f;
            float itemUIHeight = Screen.height / (float)NUM_ITEMS_ON_SCREEN;

            itemUIList = new List<TroveMenuItemUI>();
            List<TroveItem> troveItemList = Trove.GetTroveItems();

            // Each yield spreads instantiation over frames, one row per frame, rather than
            // building every row in one frame.
            yield return null;

            //make enemy menu
            TroveHeader buffer = Instantiate(headerPrefab.gameObject, enemyUIParent).GetComponent<TroveHeader>();
            buffer.Setup(string.Empty, bufferHeight);

            TroveHeader header = Instantiate(titlePrefab.gameObject, enemyUIParent).GetComponent<TroveHeader>();
            header.Setup("Enemies", headerHeight, true);
            foreach (TroveItem i in troveItemList)
            {
                // Enemy and boss items appear only when GetTotalCost is above zero; skins and
                // effects below are listed with no cost filter.
                if (i.itemData.itemType == ItemType.Enemy && i.GetTotalCost() > 0)
                {
                    TroveMenuItemUI itemUI = Instantiate(itemUIPrefab.gameObject, enemyUIParent).GetComponent<TroveMenuItemUI>();
                    itemUI.Setup(i, itemUIHeight);
                    itemUIList.Add(itemUI);

                    yield return null;
                }
            }  
            
            header = Instantiate(titlePrefab.gameObject, enemyUIParent).GetComponent<TroveHeader>();
            header.Setup("Bosses", headerHeight, true);
            foreach (TroveItem i in troveItemList)
            {
                if (i.itemData.itemType == ItemType.Boss && i.GetTotalCost() > 0)
                {
                    TroveMenuItemUI itemUI = Instantiate(itemUIPrefab.gameObject, enemyUIParent).GetComponent<TroveMenuItemUI>();
                    itemUI.Setup(i, itemUIHeight);
                    itemUIList.Add(itemUI);

                    yield return null;
                }
            }

            // A taller closing spacer leaves empty room below the last row in each list.
            buffer = Instantiate(headerPrefab.gameObject, enemyUIParent).GetComponent<TroveHeader>();
            buffer.Setup(string.Empty, bufferHeight * 3);

            //make skin menu
            buffer = Instantiate(headerPrefab.gameObject, skinUIParent).GetComponent<TroveHeader>();
            buffer.Setup(string.Empty, bufferHeight);

            header = Instantiate(titlePrefab.gameObject, skinUIParent).GetComponent<TroveHeader>();
            header.Setup("Balls", headerHeight, true);
            foreach (TroveItem i in troveItemList)
            {
                if (i.itemData.itemType == ItemType.Skin)
                {                 

                    TroveMenuItemUI itemUI = Instantiate(itemUIPrefab.gameObject, skinUIParent).GetComponent<TroveMenuItemUI>();
                    itemUI.Setup(i, itemUIHeight);                
                    itemUIList.Add(itemUI);                   

                    yield return null;
                }
            }  
            
            buffer = Instantiate(headerPrefab.gameObject, skinUIParent).GetComponent<TroveHeader>();
            buffer.Setup(string.Empty, bufferHeight * 3);

            //make bonus menu
            buffer = Instantiate(headerPrefab.gameObject, bonusUIParent).GetComponent<TroveHeader>();
            buffer.Setup(string.Empty, bufferHeight);

            header = Instantiate(titlePrefab.gameObject, bonusUIParent).GetComponent<TroveHeader>();
            header.Setup("Effects", headerHeight, true);
            foreach (TroveItem i in troveItemList)
            {
                if (i.itemData.itemType == ItemType.Effect)
                {
                  

                    TroveMenuItemUI itemUI = Instantiate(itemUIPrefab.gameObject, bonusUIParent).GetComponent<TroveMenuItemUI>();
                    itemUI.Setup(i, itemUIHeight);                
                    itemUIList.Add(itemUI);

                    yield return null;
                }
            }

            buffer = Instantiate(headerPrefab.gameObject, bonusUIParent).GetComponent<TroveHeader>();
            buffer.Setup(string.Empty, bufferHeight * 3);

            //enable canvas if needed
            if (currentMenu == Menu.None)
            {
                enemyCanvas.enabled = true;
                enemyIcon.SetBool(AnimUtil.GetState("Active"), true);

                skinCanvas.enabled = false;
                bonusCanvas.enabled = false;
                adFreeCanvas.enabled = false;
            }
            yield return null;

            // A normalizedPosition of (1, 1) puts the scroll view at its top; the extra frame
            // before it lets the new rows enter the layout first.
            enemyScrollRect.normalizedPosition = Vector2.one;
            skinScrollRect.normalizedPosition = Vector2.one;
            bonusScrollRect.normalizedPosition = Vector2.one;
        }

        //update menu
        if (currentMenu == Menu.None)
        {
            currentMenu = Menu.Enemy;           
        }
        else
        {
            //set current menu
            enemyIcon.SetBool(AnimUtil.GetState("Active"), false);
            skinIcon.SetBool(AnimUtil.GetState("Active"), false);
            bonusIcon.SetBool(AnimUtil.GetState("Active"), false);
            adFreeIcon.SetBool(AnimUtil.GetState("Active"), false);

            switch(currentMenu)
            {
                case Menu.Enemy:
                    enemyCanvas.enabled = true;
                    enemyIcon.SetBool(AnimUtil.GetState("Active"), true);
                    break;
                case Menu.Skin:
                    skinCanvas.enabled = true;
                    skinIcon.SetBool(AnimUtil.GetState("Active"), true);
                    break;
                case Menu.Bonus:
                    bonusCanvas.enabled = true;
                    bonusIcon.SetBool(AnimUtil.GetState("Active"), true);
                    break;
                case Menu.AdFree:
                    adFreeCanvas.enabled = true;
                    adFreeIcon.SetBool(AnimUtil.GetState("Active"), true);

                    //update selection box if needed
                    if (Trove.IsItemActive("Ad_Free"))
                    {
                        withAdsPanel.SetActive(false);
                        noAdsPanel.SetActive(true);                       
                    }
                    else
                    {
                        withAdsPanel.SetActive(true);
                        noAdsPanel.SetActive(false);
                    
                    }
                    break;            
            }
        }

        //update ui elements
        coinsText.text = "Coins:  " + Trove.GetCurrency().ToString("n0");
        GameManager.UpdateAvailableRegions();
        cprText.text = "CPR:  " + GameManager.GetCPR().ToString("n0");

        // This waits 0.5 s before the cover panel starts fading out, which gives HideMenu's 0.5 s
        // fade, if it was running, time to finish.
        yield return Wait.Time(0.5f);

        fadePanel.Fade(false, 0.5f);
        backButton.interactable = true;
        cprInfoButton.interactable = true;

       
        animateRoutine = null;
    }
    #endregion

    #region Update UI
    /// <summary>
    /// Does nothing until the rows exist; after that it refreshes the coin and CPR texts in the
    /// same order as AnimateMenuIn, then tells each row to update itself.
    /// </summary>
    public void UpdateItemUIs()
    {
        if (itemUIList == null)
        {
            return;
        }
        coinsText.text = "Coins:  " + Trove.GetCurrency().ToString("n0");
        GameManager.UpdateAvailableRegions();
        cprText.text = "CPR:  " + GameManager.GetCPR().ToString("n0");
        foreach (TroveMenuItemUI ui in itemUIList)
        {
            ui.UpdateUI();
        }
    }
    #endregion

    #region Switch Submenu----------
    /// <summary>
    /// Matches the name exactly against the enum names, e.g. "Skin" or "AdFree"; an unmatched name
    /// leaves the tab unchanged. Only the field is set, so the change shows on the next ShowMenu.
    /// </summary>
    public void SetMenu(string _menuName)
    {
        foreach (Menu m in Enum.GetValues(typeof(Menu)))
        {
            if (m.ToString() == _menuName)
            {
                currentMenu = m;
                return;
            }
        }      
    }

    /// <summary>
    /// Pressing the tab already shown, or any tab during a cross-fade, is ignored and plays no
    /// sound.
    /// </summary>
    void SetMenu(Menu _menu)
    {
        if (currentMenu == _menu || refreshRoutine != null)
        {
            return;
        }

        AudioManager.RequestSound("Menu Sound Pop");
        refreshRoutine = StartCoroutine(RefreshMenu(_menu));
    }

    /// <summary>
    /// Icons switch at once, while the canvas swap happens behind the middle fade panel after 0.5
    /// s, then the panel fades back out.
    /// </summary>
    IEnumerator RefreshMenu(Menu _menu)
    {
        //update last menu icon
        switch (currentMenu)
        {
            case Menu.Enemy:
                enemyIcon.SetBool("Active", false);
                break;
            case Menu.Skin:
                skinIcon.SetBool("Active", false);
                break;
            case Menu.Bonus:
                bonusIcon.SetBool("Active", false);
                break;
            case Menu.AdFree:
                adFreeIcon.SetBool("Active", false);
                break;
        }

        //update current menu
        currentMenu = _menu;

        //update new menu icon
        switch (currentMenu)
        {
            case Menu.Enemy:
                enemyIcon.SetBool("Active", true);
                break;
            case Menu.Skin:
                skinIcon.SetBool("Active", true);
                break;
            case Menu.Bonus:
                bonusIcon.SetBool("Active", true);
                break;
            case Menu.AdFree:
                adFreeIcon.SetBool("Active", true);
                break;
        }

        //turn off current canvas
        fadePanelMiddle.Fade(true, 0.5f);
        yield return Wait.Time(0.5f);
        enemyCanvas.enabled = false;
        skinCanvas.enabled = false;
        bonusCanvas.enabled = false;
        adFreeCanvas.enabled = false;

        //turn on new canvas
        switch (currentMenu)
        {
            // Each list tab reopens scrolled back to its top.
            case Menu.Enemy:
                enemyCanvas.enabled = true;
                enemyScrollRect.normalizedPosition = Vector2.one;             
                break;
            case Menu.Skin:
                skinCanvas.enabled = true;
                skinScrollRect.normalizedPosition = Vector2.one;               
                break;
            case Menu.Bonus:
                bonusCanvas.enabled = true;
                bonusScrollRect.normalizedPosition = Vector2.one;               
                break;
            case Menu.AdFree:
                adFreeCanvas.enabled = true;

                //update selection box if needed
                if (Trove.IsItemActive("Ad_Free"))
                {
                    withAdsPanel.SetActive(false);
                    noAdsPanel.SetActive(true);
                }
                else
                {
                    withAdsPanel.SetActive(true);
                    noAdsPanel.SetActive(false);
                }

                break;
        }
        fadePanelMiddle.Fade(false, 0.5f);

        // Clearing this lets SetMenu(Menu) accept the next tab press.
        refreshRoutine = null;
    }
    #endregion

    #region Ads Menu
    /// <summary>
    /// Starts a new fade-and-swap every call; no routine field tracks it, so calls are not blocked
    /// by a running switch.
    /// </summary>
    public void RefreshAdsMenu()
    {
        StartCoroutine(AdsMenuRefresh());
    }

    /// <summary>
    /// Swaps the ad panels behind the middle fade panel so a change in "Ad_Free" status shows
    /// without a visible jump.
    /// </summary>
    IEnumerator AdsMenuRefresh()
    {
        fadePanelMiddle.Fade(true, 0.5f);
        yield return Wait.Time(0.5f);

        //update selection box if needed
        if (Trove.IsItemActive("Ad_Free"))
        {
            withAdsPanel.SetActive(false);
            noAdsPanel.SetActive(true);
        }
        else
        {
            withAdsPanel.SetActive(true);
            noAdsPanel.SetActive(false);
        }

        fadePanelMiddle.Fade(false, 0.5f);
    }
    #endregion

    #region Button Functions
    /// <summary>
    /// Only asks UIManager to switch to the Menu state after playing the back sound.
    /// </summary>
    public void BackButtonPressed()
    {
        AudioManager.RequestSound("Menu Sound Back");

        UIManager.SetState(UIState.Menu);      
    }

    public void EnemyButtonPressed()
    {
        SetMenu(Menu.Enemy);
    }

    public void SkinButtonPressed()
    {
        SetMenu(Menu.Skin);
    }

    public void BonusButtonPressed()
    {
        SetMenu(Menu.Bonus);
    }

    public void AdFreeButtonPressed()
    {
        SetMenu(Menu.AdFree);
    }

    /// <summary>
    /// The product id is PRODUCT_PREFIX followed by "ad_free"; this method only starts the purchase
    /// and does not update the panels.
    /// </summary>
    public void PurchaseAdFree()
    {
        AudioManager.RequestSound("Menu Sound Button");
        PurchaseManager.BuyProduct(PurchaseManager.PRODUCT_PREFIX + "ad_free");
    }

    /// <summary>
    /// Opens a message that explains Coins Per Region, the figure shown in cprText.
    /// </summary>
    public void CPRInfoButtonPressed()
    {
        AudioManager.RequestSound("Menu Sound Button");
        UIManager.DisplayMessage(false, "Coins Per Region (CPR) is the average bonus amount you'll earn in regions with enemies. You can increase CPR by buying more challenging Enemies!");
    }
    #endregion
}
