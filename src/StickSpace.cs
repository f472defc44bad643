/*
 * A goo-covered space. Each setup gives it a random quarter turn and restores the goo. Stepping on
 * it adds one to the player's stick amount, and a move attempt shrinks the goo away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StickSpace : Space
{
    Vector3 originalGooScale;
    Transform goo;

    public override void AdvancedSetup()
    {
        // Caches the first child and its starting scale on the first setup, so later setups can
        // restore that scale.
        if (goo == null)
        {
            goo = transform.GetChild(0);
            originalGooScale = goo.localScale;
        }

        transform.rotation = Quaternion.Euler(Vector3.up * Random.Range(0, 4) * 90);
        goo.gameObject.SetActive(true);
        goo.localScale = originalGooScale;
    }

    public override void SteppedOn(PlayerController _pc)
    {
        _pc.AddStickAmount(1);
    }

    public void PlayerAttemptedMove()
    {
        StartCoroutine(FadeGoo());
    }

    IEnumerator FadeGoo()
    {
        float timer = 0.25f;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            // The scale falls linearly from full size to zero over 0.25 seconds, and then the goo
            // is hidden.
            goo.localScale = originalGooScale * (timer / 0.25f);
            yield return null;
        }

        goo.transform.gameObject.SetActive(false);
    }
}
