/*
 * Base component for a board tile. Awake snapshots each child renderer's material, colour and the
 * tile's local scale, and Setup restores them whenever a pooled tile is reused, then grows it in
 * and calls the subclass hook. Rumble shakes the tile sideways, and StartBobbing dips it and
 * spreads the dip to neighbouring tiles found by raycasts. RemoveSpace detaches the tile from its
 * row, can kill the player standing on it, then either Destroy (particle burst) or Fall (sink and
 * fade). Both of those end by handing the tile back to SpaceManager under spawnInfo's ID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class Space : MonoBehaviour {
    protected const string COLOR_PROP = "_Color";
    private const float fallTime = 0.75f;
    private const float spawnTime = 0.5f;
    public bool hasEnemy;
    
    /// <summary>
    /// Diagonal unit steps on the XZ plane; LEFT and RIGHT are opposites, as are DOWN and UP.
    /// </summary>
    public static Vector3 LEFT = new Vector3(-1f, 0f, 1f);
    public static Vector3 RIGHT = new Vector3(1f, 0f, -1f);
    public static Vector3 DOWN = new Vector3(-1f, 0f, -1f);
    public static Vector3 UP = new Vector3(1f, 0f, 1f);

    private Row row;
    private MeshRenderer[] mrs;
    private Material[] originalMats;
    private Color[] originalColors;
    protected Vector3 originalScale;

    public SpawnableSpace spawnInfo;

    public bool steppable = true;

    /// <summary>
    /// Serves as both the remaining shake time in seconds and the amplitude factor; Rumbling counts
    /// it down and repeated Rumble calls can raise it.
    /// </summary>
    private float rumbleCooldown = 1f;
    private Coroutine rumbleRoutine;
    private Coroutine bobRoutine;

    private void Awake() {
        mrs = gameObject.GetComponentsInChildren<MeshRenderer>();
        if (mrs != null) {
            originalMats = new Material[mrs.Length];
            originalColors = new Color[mrs.Length];
            for (int i = 0; i < mrs.Length; i++) {
                // Copies are kept so later edits to the live materials, such as Fall's fade, leave
                // the snapshot untouched.
                originalMats[i] = new Material(mrs[i].material);
                originalColors[i] = originalMats[i].color;
            }
        }
        originalScale = transform.localScale;
    }

    /// <summary>
    /// Readies a pooled tile for reuse: fresh copies of the snapshot replace each material, which
    /// undoes Fall's Fade mode and zero alpha. AdvancedSetup runs last, so material changes it
    /// makes are not overwritten here.
    /// </summary>
    public void Setup(SpawnableSpace _spawnInfo, Row _row) {
        spawnInfo = _spawnInfo;
        row = _row;
        steppable = true;
        hasEnemy = false;
        if (bobRoutine != null) {
            StopCoroutine(bobRoutine);
            bobRoutine = null;
        }
        if (mrs != null) {
            for (int i = 0; i < mrs.Length; i++) {
                mrs[i].material = new Material(originalMats[i]);
                mrs[i].material.color = originalColors[i];
            }
        }
        StartAddAnimation();
        AdvancedSetup();
    }

    public virtual void AdvancedSetup() {}

    public string GetName() {
        if (spawnInfo == null) {
            return string.Empty;
        }
        return spawnInfo.space.itemName;
    }

    public void StartAddAnimation() {
        StartCoroutine(AddAnimation());
    }

    private IEnumerator AddAnimation() {
        float timer = 0f;
        while (timer < spawnTime) {
            timer += Time.deltaTime;
            transform.localScale = Vector3.Lerp(Vector3.zero, originalScale, timer / spawnTime);
            yield return null;
        }
        transform.localScale = originalScale;
    }

    public virtual void SteppedOn(PlayerController _pc) {

    }

    /// <summary>
    /// A _direction of -1 picks a random axis, 0 shakes along X and any other value along Z. While
    /// bobbing the call is ignored; while already rumbling only the remaining time is raised, so
    /// two coroutines never fight over position.
    /// </summary>
    public void Rumble(int _direction = -1, float _amount = 1f) {
        if (bobRoutine != null) {
            return;
        }
        if (rumbleRoutine != null) {
            rumbleCooldown = Mathf.Max(rumbleCooldown, _amount);
            return;
        }
        rumbleRoutine = StartCoroutine(Rumbling(_direction, _amount));
    }

    private IEnumerator Rumbling(int _direction, float _amount) {
        rumbleCooldown = _amount;
        float shakeMax = 0.1f;
        float frequency = 20f;
        Vector3 origPos = transform.position;
        Vector3 shakeAxis = (_direction == -1 ? Random.Range(0, 2) : _direction) == 0 ? Vector3.right : Vector3.forward;
        float timer = 0f;
        while (rumbleCooldown > 0f) {
            timer += Time.deltaTime;
            // The offset shrinks linearly with the remaining time: _amount 1 starts at 0.1 units
            // and swings at 20 radians per second, about 3.2 shakes a second.
            transform.position = origPos + rumbleCooldown * shakeAxis * shakeMax * Mathf.Sin(timer * frequency);
            rumbleCooldown -= Time.deltaTime;
            yield return null;
        }
        transform.position = origPos;
        rumbleRoutine = null;
    }

    public void StartBobbing(int _spread) {
        // A tile with no parent has already been detached by Fall or Destroy, so it does not bob.
        if (bobRoutine != null || _spread == 0 || transform.parent == null) {
            return;
        }
        bobRoutine = StartCoroutine(Bobbing(_spread));
    }

    private IEnumerator Bobbing(int _spread) {
        float bobAmount = 0.25f;
        float bobTime = 0.5f;
        float timer = bobTime;
        Vector3 startPos = transform.position;
        bool neighboursBobbed = false;
        while (timer > 0f) {
            timer -= Time.deltaTime;

            // Neighbours are triggered once, after 20% of the bob (timer under 0.4s). Rays of
            // length 1 go along +X, -Z, -X and +Z, and each hit gets _spread - 1. So
            // StartBobbing(3) reaches tiles two steps away, and tiles already bobbing ignore the
            // repeat call, which stops the wave from bouncing back.
            if (!neighboursBobbed && timer < 0.8f * bobTime) {
                for (int i = 0; i < 4; i++) {
                    Vector3 dir = Quaternion.Euler(Vector3.up * i * 90f) * Vector3.right;
                    RaycastHit[] hits = Physics.RaycastAll(startPos, dir, 1f);
                    foreach (RaycastHit hit in hits) {
                        Space space = hit.collider.GetComponent<Space>();
                        if (space != null && space != this) {
                            space.StartBobbing(_spread - 1);
                        }
                    }
                }
                neighboursBobbed = true;
            }
            // The offset is 0 at the start, -0.5 at timer 0.25 and 0 again at the end, so the tile
            // dips half a unit and returns.
            transform.position = startPos + Vector3.up * (bobAmount * Mathf.Cos(2 * Mathf.PI * (timer / bobTime)) - bobAmount);

            yield return null;
        }
        transform.position = startPos;
        bobRoutine = null;
    }

    /// <summary>
    /// _removedByRow skips calling back into the row. Death receives true when the tile falls and
    /// false when it is destroyed. An inactive tile cannot start a coroutine, so it neither falls
    /// nor returns to the pool here.
    /// </summary>
    public virtual void RemoveSpace(bool _destroyed = false, bool _removedByRow = false) {
        if (row != null && !_removedByRow) {
            row.RemoveSpace(this);
        }
        steppable = false;

        if (GameManager.Instance.player.currentSpace == this && !GameManager.Instance.player.travelling) {
            GameManager.Instance.player.Death(!_destroyed);
        }
        if (_destroyed) {
            Destroy();
        } else if (gameObject.activeSelf) {
            StartCoroutine(Fall());
        }
    }

    public void Destroy() {
        transform.parent = null;

        // Spawn destruction effect
        GameObject destroyEffect = Instantiate(GameManager.Instance.spaceDestroyEffect);
        destroyEffect.transform.position = transform.position;
        ParticleSystemRenderer psr = destroyEffect.GetComponent<ParticleSystemRenderer>();
        if (psr != null) {
            MeshRenderer mr = gameObject.GetComponent<MeshRenderer>();
            if (mr != null) {
                psr.material = mr.material;
            }
        }
        Destroy(destroyEffect, 2f);

        SpaceManager.Put(this, spawnInfo.GetID());
    }

    /// <summary>
    /// Sets each material to Fade so alpha changes show. Over 0.75s the tile sinks one unit and its
    /// alpha drops linearly to zero: at 0.375s it is half a unit down at half its starting alpha. A
    /// tile with no renderers is destroyed outright instead of being pooled.
    /// </summary>
    public IEnumerator Fall() {
        if (bobRoutine != null) {
            StopCoroutine(bobRoutine);
        }
        transform.parent = null;
        if (mrs == null || mrs.Length == 0) {
            Destroy(gameObject);
            yield break;
        }
        float[] tempAlphas = new float[mrs.Length];
        Color[] tempColors = new Color[mrs.Length];
        for (int i = 0; i < mrs.Length; i++) {
            StandardShaderUtils.ChangeRenderMode(mrs[i].material, StandardShaderUtils.BlendMode.Fade);
            tempColors[i] = mrs[i].material.color;
            tempAlphas[i] = tempColors[i].a;
        }

        float timer = fallTime;
        Vector3 startPosition = transform.position;
        Vector3 finalPosition = transform.position + Vector3.down;
        while (timer > 0f) {
            timer -= Time.deltaTime;
            transform.position = Vector3.Lerp(startPosition, finalPosition, (fallTime - timer) / fallTime);
            float alpha = timer / fallTime;
            for (int i = 0; i < mrs.Length; i++) {
                tempColors[i].a = Mathf.Lerp(tempAlphas[i], 0f, 1f - alpha);
                mrs[i].material.color = tempColors[i];
            }

            yield return null;
        }
        for (int i = 0; i < mrs.Length; i++) {
            tempColors[i].a = 0f;
            mrs[i].material.color = tempColors[i];
        }

        SpaceManager.Put(this, spawnInfo.GetID());
    }
}
