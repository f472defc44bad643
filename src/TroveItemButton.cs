using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Script for an automatically handeled and customizable button
/// for a Trove item.
/// </summary>
[RequireComponent(typeof(Button))]
public class TroveItemButton : MonoBehaviour
{
    /// <summary>
    /// The button.
    /// </summary>
    private Button button;

    /// <summary>
    /// The animator for the button.
    /// </summary>
    private Animator anim;

    /// <summary>
    /// The price text.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI priceText;
    /// <summary>
    /// The tier text.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI tierText;
    /// <summary>
    /// The button's state.
    /// </summary>
    private TroveButtonState currentState;
    
    //The name and tier of item.
    private string itemName = string.Empty;
    private int tier = 0;

    /// <summary>
    /// Applied to the price text in LateUpdate, and only when it changes, so an Animator can drive
    /// it.
    /// </summary>
    [Range(0,1)]
    public float textAlpha = 1f;
    private float currentAlpha = 1f;

    //Getup the Awake function.
    private void Awake()
    {
        button = GetComponent<Button>();
        anim = GetComponent<Animator>();
    }

    //Setup routine to configure a Trove Button with an Item.
    public void Setup(TroveItem _item, int _tier)
    {
        itemName = _item.itemData.itemName;
        tier = _tier;

        // State is worked out from _tier, while the click handlers read the stored itemName and
        // tier.
        SetState(DetermineState(_item, _tier), _item);
        anim.SetTrigger(AnimUtil.GetState("Start"));

        //Non-tiered items shouldn't display text.
        if(_item.itemData.numTiers == 1)
        {
            // Only single-tier items have their tier text cleared.
            tierText.text = string.Empty;
        }
    }
	
    void LateUpdate()
    {
        if(currentAlpha != textAlpha)
        {
            Color c = priceText.color;
            c.a = textAlpha;
            priceText.color = c;
            currentAlpha = textAlpha;
        }
    }

    public static TroveButtonState DetermineState(TroveItem _item, int _tier)
    {
        if(_item == null)
        {
            return TroveButtonState.Locked;
        }

        // Prerequisites are checked first, so an item that fails them shows Locked even when
        // unlocked. A null item is also Locked.
        if(!_item.VerifyPrerequisites(_tier))
        {
            return TroveButtonState.Locked;
        }
        else if (!_item.CheckUnlocked(_tier))
        {
            return TroveButtonState.Available;
        }
        else if (_item.CheckActive(_tier))
        {
            return TroveButtonState.Active;
        }
        else
        {
            return TroveButtonState.Unactive;
        }
    }

    //Sets the state of the button.
    public void SetState(TroveButtonState _state, TroveItem _item)
    {
        currentState = _state;

        if(anim == null)
        {
            // Fetched again in case SetState runs before Awake, with the button Awake would fetch.
            anim = GetComponent<Animator>();
            button = GetComponent<Button>();
        }

        // The enum's numeric values must match the animator's State values.
        anim.SetInteger(AnimUtil.GetState("State"), (int)currentState);

        // Clearing first leaves exactly one click handler per state. Otherwise repeated SetState
        // calls would stack them.
        button.onClick.RemoveAllListeners();

        switch (currentState)
        {
            case TroveButtonState.Locked:
                button.onClick.AddListener(() => { Deny(); });
                break;
            case TroveButtonState.Available:
                if(_item.itemData.isPremium)
                {
                    // Premium cost is in hundredths and formatted as current-culture currency,
                    // e.g. 199 gives 1.99. The store product id is the prefix plus the lowercased
                    // item name.
                    priceText.text = (_item.GetCost(tier)/100f).ToString("C");
                    button.onClick.AddListener(() => { PurchaseManager.BuyProduct(PurchaseManager.PRODUCT_PREFIX + _item.itemData.itemName.ToLower()); });
                }
                else
                {
                    // Example: 12500 gives "12,500" (culture-dependent) over "Coins".
                    priceText.text = _item.GetCost(tier).ToString("n0")+"\nCoins";
                    button.onClick.AddListener(() => { ConfirmPurchaseAttempt(); });
                }
                break;
            case TroveButtonState.Active:
                button.onClick.AddListener(() => { AttemptActivate(false); });
                break;
            case TroveButtonState.Unactive:
                button.onClick.AddListener(() => { AttemptActivate(true); });
                break;
        }
    }

    public void Deny()
    {
        anim.SetTrigger(AnimUtil.GetState("Deny"));
        AudioManager.RequestSound("Menu Sound Denied");
    }

    //Pull up a UI Message to confirm the user wants to buy the item.
    public void ConfirmPurchaseAttempt()
    {
        AudioManager.RequestSound("Menu Sound Dong");

        // Coins are checked again at click time, since the balance may have changed since the
        // state was set.
        if(Trove.GetCurrency() < Trove.GetItemCost(itemName, tier))
        {
            UIManager.DisplayMessage(false, "Not enough coins!", null, null);
        }
        else
        {
            string message = "Are you sure you'd like to purchase this item?\n\n" +
                        "Available:  "+Trove.GetCurrency().ToString("n0")+"\n"+
                        "Cost:  "+Trove.GetItemCost(itemName, tier).ToString("n0");

            // Unlock runs only if the player confirms.
            UIManager.DisplayMessage(true, message, () => { AttemptUnlock(); } , null);
        }
    }

    //Attempt to unlock the item.
    public void AttemptUnlock()
    {
        if(Trove.UnlockItem(itemName, tier))
        {
            //If the transaction was successful, go ahead and activate the item.
            AudioManager.RequestSound("Menu Sound Up");
            
            // The item is activated only after a successful unlock.
            Trove.ActivateItem(itemName, tier, true);
        }
    }

    public void AttemptActivate(bool _active)
    {
        // A sound plays only when ActivateItem reports success.
        if(Trove.ActivateItem(itemName, tier, _active))
        {
            //If the transaction was successful, go ahead and activate the item.
            if (_active)
            {
                AudioManager.RequestSound("Menu Sound Up");
            }
            else
            {
                AudioManager.RequestSound("Menu Sound Down");
            }
        }
    }
}
