/*
 * A space that, once stepped on, wobbles about a randomly chosen horizontal axis for shakeTime
 * seconds and then removes itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FallSpace : Space
{
    const float SHAKE_ROTATION = 5.0f;
    const float SHAKE_FREQUENCY = 15.0f;
    public float shakeTime = 1.0f;

    public override void SteppedOn(PlayerController _pc)
    {
        StartCoroutine(ShakeAndFall());
    }

    IEnumerator ShakeAndFall()
    {
        Vector3 rotateAxis = Random.Range(0, 2) == 0 ? Vector3.right : Vector3.forward;
        float timer = shakeTime;

        while (timer > 0)
        {
            timer -= Time.deltaTime;
            // The tilt is 5·sin(timer·15) degrees, so it swings within ±5 degrees at about 2.4
            // cycles per second.
            transform.rotation = Quaternion.Euler(rotateAxis * (SHAKE_ROTATION * Mathf.Sin(timer * SHAKE_FREQUENCY)));
            yield return null;
        }

        RemoveSpace();
    }
}
