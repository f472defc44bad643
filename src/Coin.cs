/*
 * A collectible coin. The first trigger entry by an object tagged Player plays Collected, adds
 * earnings to the game's coin total and animates the score text. Reset rearms the coin.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    bool collected;
    Animator anim;
    public int earnings = 50;

    void Awake()
    {
        // The Animator may be on a parent or may be absent, so every use below checks for null.
        anim = GetComponentInParent<Animator>();
    }

    public void Reset()
    {
        collected = false;

        if (anim != null)
        {
            // Clears the opposite trigger first, so a pending trigger cannot fire after the
            // switch.
            anim.ResetTrigger(AnimUtil.GetState("Collected"));
            anim.SetTrigger(AnimUtil.GetState("Reset"));
        }
    }

    void OnTriggerEnter(Collider _col)
    {
        if (_col.tag == "Player" && !collected)
        {
            if (anim != null)
            {
                anim.ResetTrigger(AnimUtil.GetState("Reset"));
                anim.SetTrigger(AnimUtil.GetState("Collected"));
            }
            collected = true;

            int oldScore = GameManager.Instance.coinsEarned;
            GameManager.Instance.coinsEarned += earnings;
            UIManager.UpdateScoreText(oldScore, GameManager.Instance.coinsEarned);
        }
    }
}
