/*
 * A bouncing enemy that hops along a row through a repeating list of column offsets. Setup places
 * it beyond the row's left space and picks one of four patterns, six steps for even-width rows and
 * two for odd. The animator behaviour then asks GetNextPosition for each landing point and calls
 * Warn to mark it. Once the row's left space is gone, Update drops the row and later hops land at
 * the current spot at ground level.
 */
using System.Collections.Generic;
using UnityEngine;

public class BouncerTier1 : Enemy {
    /// <summary>
    /// Each row lists column offsets from the row's left space, visited in order and then repeated.
    /// </summary>
    private static int[,] oddConfigs = new int[,] {
        { 0, 2 },
        { 2, 0 },
        { 1, 0 },
        { 1, 2 },
    };
    private static int[,] evenConfigs = new int[,] {
        { 0, 1, 2, 3, 2, 1 },
        { 0, 2, 1, 3, 1, 2 },
        { 3, 2, 1, 0, 1, 2 },
        { 3, 0, 2, 1, 2, 0 },
    };
    public bool invincible;

    public GameObject warningRingPrefab;
    private Animator warningRingAnim;

    private Row spawnRow;
    private List<int> config = new List<int>();
    private int index;

    public int bounceMin = 2;
    public int bounceMax = 3;

    public override void Setup (Row _spawnRow, EnemyInfo _info) {
        info = _info;
        spawnRow = _spawnRow;

        falling = false;

        // Even rows start two Space.LEFT steps past the left space, and odd rows two Space.RIGHT
        // steps from it.
        if (spawnRow.width % 2 == 0) {
            transform.position = spawnRow.GetLeft().transform.position + Space.LEFT * 2 + Vector3.up * 0.4f;
            int rand = Random.Range(0, 4);
            for (int i = 0; i < 6; i++) {
                config.Add(evenConfigs[rand, i]);
            }
        }
        else {
            transform.position = spawnRow.GetLeft().transform.position + Space.RIGHT * 2 + Vector3.up * 0.4f;
            int rand = Random.Range(0, 4);
            for (int i = 0; i < 2; i++) {
                config.Add(oddConfigs[rand, i]);
            }
        }

        warningRingAnim = Instantiate(warningRingPrefab, null).GetComponent<Animator>();
    }

    private void Update () {
        if (spawnRow != null && spawnRow.GetLeft() == null) {
            spawnRow = null;
        }
    }

    public void Warn (Vector3 _position) {
        if (warningRingAnim != null) {
            warningRingAnim.transform.position = _position + Vector3.down * 0.1f;
            warningRingAnim.SetTrigger(AnimUtil.GetState("Warn"));
        }
    }

    public override void Death (bool _fall = false) {
        // While invincible, every death, including falls, is ignored.
        if (!invincible) {
            base.Death(_fall);
        }
    }

    public Vector3 GetNextPosition () {
        if (spawnRow == null) {
            return new Vector3(transform.position.x, 0, transform.position.z);
        }

        Space left = spawnRow.GetLeft();
        if (left == null) {
            Death(true);
            return transform.position;
        }

        // Example: with pattern {0, 2, 1, 3, 1, 2} and index 5, the target is two Space.RIGHT
        // steps from the left space, and index wraps to 0.
        Vector3 retVal = left.transform.position + Space.RIGHT * config[index] + Vector3.up * 0.4f;
        index++;
        index %= config.Count;
        return retVal;
    }

    private void OnTriggerEnter (Collider _col) {
        if (_col.tag == "Player") {
            KillPlayer(false);
        }
    }
}
