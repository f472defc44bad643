using System.Collections;
using UnityEngine;

/// <summary>
/// The ball. A tap hops it one row along +Z (left half of the screen) or +X (right half); on landing
/// it takes the Space below as its own, and dies by falling when there is none to stand on.
/// </summary>
public class PlayerController : MonoBehaviour {
    private const float GROUND_CHECK_DISTANCE = 2f;
    private const float FALL_TIME = 0.75f;
    private const float DEATH_TRAUMA = 0.5f;

    public float hopTime = 0.25f;
    public float hopHeight = 0.6f;

    [HideInInspector] public Space currentSpace;
    [HideInInspector] public bool travelling;
    [HideInInspector] public Vector3 lastTravelDirection = Vector3.forward;

    private int stickAmount = 0;
    private bool dead = false;
    private Coroutine hopRoutine;
    private Coroutine fallRoutine;

    #region Input

    void Update () {
        // Taps count only while a run is going and the ball stands still; a tap mid-air is dropped,
        // not queued.
        if (GameManager.Instance.gameOver || travelling || !Input.GetMouseButtonDown(0))
            return;

        InputInfo input = new InputInfo();
        input.left = Input.mousePosition.x < Screen.width / 2;
        input.right = !input.left;

        // Goo eats whole taps: each one wears it down instead of moving the ball.
        if (stickAmount > 0) {
            stickAmount--;
            StickSpace stickSpace = currentSpace as StickSpace;
            if (stickSpace != null)
                stickSpace.PlayerAttemptedMove();
            return;
        }

        // The board only starts moving once the player has made the first hop.
        GameManager.Instance.gameRunning = true;
        Hop(input.left ? Vector3.forward : Vector3.right);
    }

    public void AddStickAmount(int _amount) {
        stickAmount += _amount;
    }

    #endregion

    #region Movement

    /// <summary>
    /// Called by tiles from SteppedOn, which runs after travelling is cleared, so a push or slip
    /// chains into the next hop from the tile just landed on.
    /// </summary>
    public void ForceMove(Vector3 _direction) {
        if (dead) return;
        Hop(_direction);
    }

    /// <summary>
    /// The offset can span several tiles, but lastTravelDirection stays one step long so a slip
    /// after the launch moves a single tile.
    /// </summary>
    public void ForceLaunch(Vector3 _offset) {
        if (dead) return;
        Hop(_offset);
    }

    private void Hop(Vector3 _offset) {
        hopRoutine = StartCoroutine(Hopping(_offset));
    }

    private IEnumerator Hopping(Vector3 _offset) {
        // Leaving the tile at once means its removal or a blink during the hop no longer kills.
        currentSpace = null;
        travelling = true;
        lastTravelDirection = _offset.normalized;

        Vector3 startPosition = transform.position;
        Vector3 endPosition = startPosition + _offset;
        float timer = 0f;
        while (timer < hopTime) {
            timer += Time.deltaTime;
            float t = Mathf.Clamp01(timer / hopTime);
            // Half a sine wave: the ball leaves and lands at its standing height, hopHeight above it
            // halfway through.
            transform.position = Vector3.Lerp(startPosition, endPosition, t) + Vector3.up * (hopHeight * Mathf.Sin(Mathf.PI * t));
            yield return null;
        }
        transform.position = endPosition;

        // Cleared before landing: SteppedOn may start the next hop, and a death on landing must not
        // stop the routine that is running it.
        hopRoutine = null;
        travelling = false;
        Land();
    }

    /// <summary>
    /// The ray starts at the ball's centre, above the tile's box, since the engine misses a box
    /// that a ray starts inside.
    /// </summary>
    private void Land() {
        RaycastHit hit;
        Space space = null;
        if (Physics.Raycast(transform.position, Vector3.down, out hit, GROUND_CHECK_DISTANCE, GameManager.Instance.SpaceMask))
            space = hit.collider.GetComponent<Space>();

        if (space == null || !space.steppable) {
            Death(true);
            return;
        }

        currentSpace = space;
        GameManager.SpaceSteppedOn(space.GetName());
        // Rumble shakes along X for 0 and along Z otherwise, so the tile sways the way the ball came.
        space.Rumble(lastTravelDirection.x != 0f ? 0 : 1);
        space.SteppedOn(this);
    }

    #endregion

    #region Death

    /// <summary>
    /// Enemies, hazards and tiles can all report the same death; only the first one counts.
    /// </summary>
    public void Death(bool _fall = false) {
        if (dead) return;
        dead = true;
        GameManager.Instance.gameOver = true;

        if (hopRoutine != null) {
            StopCoroutine(hopRoutine);
            hopRoutine = null;
        }
        travelling = false;
        // A blink tile checks every frame whether the ball is on it and counts a death each time.
        currentSpace = null;

        if (_fall)
            fallRoutine = StartCoroutine(Falling());
        else
            Burst();

        CameraManager.AddTrauma(DEATH_TRAUMA);
    }

    /// <summary>
    /// The particles take the ball's material so the burst looks like the ball that was lost.
    /// </summary>
    private void Burst() {
        GameObject effect = Instantiate(GameManager.Instance.spaceDestroyEffect, transform.position, Quaternion.identity);
        ParticleSystemRenderer psr = effect.GetComponent<ParticleSystemRenderer>();
        Material playerMaterial = GameManager.GetPlayerMaterial();
        if (psr != null && playerMaterial != null)
            psr.material = playerMaterial;
        Destroy(effect, 2f);

        // Only the ball is hidden; GameManager replaces child 0 with a new ball for the next run.
        if (transform.childCount > 0)
            transform.GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>
    /// Sinks one unit and fades out over FALL_TIME, the same as a falling tile.
    /// </summary>
    private IEnumerator Falling() {
        MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
        Color[] colors = new Color[renderers.Length];
        for (int i = 0; i < renderers.Length; i++) {
            // The standard shader ignores alpha until the material is switched to a fading mode.
            StandardShaderUtils.ChangeRenderMode(renderers[i].material, StandardShaderUtils.BlendMode.Fade);
            colors[i] = renderers[i].material.color;
        }

        Vector3 startPosition = transform.position;
        Vector3 finalPosition = startPosition + Vector3.down;
        float timer = 0f;
        while (timer < FALL_TIME) {
            timer += Time.deltaTime;
            float t = Mathf.Clamp01(timer / FALL_TIME);
            transform.position = Vector3.Lerp(startPosition, finalPosition, t);
            for (int i = 0; i < renderers.Length; i++) {
                Color color = colors[i];
                color.a = colors[i].a * (1f - t);
                renderers[i].material.color = color;
            }
            yield return null;
        }
        fallRoutine = null;
    }

    #endregion

    /// <summary>
    /// Called by GameManager before each run; it then places the ball and gives it a fresh model,
    /// so only the controller's own state is cleared here.
    /// </summary>
    public void Reset() {
        if (hopRoutine != null) StopCoroutine(hopRoutine);
        if (fallRoutine != null) StopCoroutine(fallRoutine);
        hopRoutine = null;
        fallRoutine = null;

        currentSpace = null;
        travelling = false;
        stickAmount = 0;
        dead = false;
        lastTravelDirection = Vector3.forward;
    }
}
