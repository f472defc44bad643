/*
 * Makes a space blink on a repeating cycle. AdvancedSetup starts a coroutine that drives the
 * material's alpha from a sine wave. During the second half of each period, the coroutine marks
 * the space unsteppable and kills a player standing on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlinkSpace : Space
{
    public bool randomStart;
    public float period = 3;
    float magnifier = 100; // prevents the glow from happening for too long, and rounds it up to make a more seamless on and off

    // Start the routine
    public override void AdvancedSetup()
    {
        StartCoroutine(Fade());
        steppable = true;
    }

    IEnumerator Fade()
    {
        MeshRenderer mr = gameObject.GetComponent<MeshRenderer>();
        // Works on a new copy of the material switched to transparent mode, so the alpha changes
        // affect only this space.
        Material tempMat = new Material(mr.material);
        StandardShaderUtils.ChangeRenderMode(tempMat, StandardShaderUtils.BlendMode.Transparent);
        mr.material = tempMat;

        // Half a period sets the phase at the boundary, so the space ghosts on the first frame.
        // With randomStart, it can begin anywhere in the cycle.
        float timer = period / 2;
        if (randomStart)
            timer = Random.Range(0, period);

        Color tempColor = mr.material.color;

        while (true)
        {
            timer = (timer + Time.deltaTime) % period;

            // With magnifier 100, the clamp makes alpha close to a square wave. For example, with
            // period 3, a timer of 0.75 gives sin 1 and alpha 1. Any timer past 1.5 gives a
            // negative sine clamped to -1.
            float fade = Mathf.Clamp(magnifier * Mathf.Sin(2 * Mathf.PI * timer / period), -1, 1);
            tempColor.a = fade;
            mr.material.color = tempColor;

            if (timer > 0.5f * period) // Ghosted
            {
                steppable = false;

                // The check runs on every ghosted frame, so stepping on the space at any point in
                // that half is fatal.
                if (GameManager.Instance.player.currentSpace == this) // Kill player if on space
                {
                    Trove.AdjustStat("Blink", 0, "times_died_to");
                    GameManager.Instance.player.Death(true);
                }
            }
            else
            {
                steppable = true;
            }
            yield return null;
        }
    }
}
