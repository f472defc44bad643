/*
 * A space whose material fades in and out on a sine cycle while the space stays steppable.
 * AdvancedSetup switches the material to fade mode once and restarts the fade coroutine.
 * RemoveSpace stops that coroutine before the base removal runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GhostSpace : Space
{
    public bool randomStart;
    public float period = 3;
    public float magnifier = 2; // prevents the glow from happening for too long, and rounds it up to make a more seamless on and off
    MeshRenderer mr;
    Coroutine fadeRoutine;

    public override void AdvancedSetup()
    {
        // The renderer lookup and the blend mode change happen only on the first setup, because
        // the same object may be set up again.
        if (mr == null)
        {
            mr = gameObject.GetComponent<MeshRenderer>();
            StandardShaderUtils.ChangeRenderMode(mr.material, StandardShaderUtils.BlendMode.Fade);
        }

        if (fadeRoutine != null)
        {
            // Stopping the previous routine keeps two loops from writing the alpha at the same
            // time.
            StopCoroutine(fadeRoutine);
        }

        fadeRoutine = StartCoroutine(Fade());
    }

    IEnumerator Fade()
    {
        float timer = 0;
        if (randomStart)
        {
            timer = Random.Range(0, period);
        }

        Color tempColor = mr.material.color;

        // The loop ends by itself as soon as the space stops being steppable.
        while (steppable)
        {
            timer = (timer + Time.deltaTime) % period;
            // Magnifier 2 flattens the peaks. Alpha stays at 1 while the sine is at least 0.5,
            // which is one third of each period.
            float fade = Mathf.Clamp(magnifier * Mathf.Sin(2 * Mathf.PI * timer / period), -1, 1);
            tempColor.a = fade;
            mr.material.color = tempColor;

            yield return null;
        }
    }

    public override void RemoveSpace(bool _destroyed = false, bool _removedByRow = false)
    {
        if (fadeRoutine != null)
        {
            StopCoroutine(fadeRoutine);
        }

        base.RemoveSpace(_destroyed, _removedByRow);
    }
}
