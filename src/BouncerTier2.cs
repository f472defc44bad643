/*
 * A bouncing enemy whose hops change compass direction. Setup either enters it from beside a row
 * or, given a null row, keeps the position its caller set. The animator behaviour asks
 * GetDirection for each hop offset. oldRand holds the last heading as quarter turns about up,
 * where 0 is right, 1 back, 2 left and 3 forward.
 */
using UnityEngine;

public class BouncerTier2 : Enemy {
    public bool invincible;

    public GameObject warningRingPrefab;
    private Animator warningRingAnim;

    private int bounceCount;
    private int oldRand;
    private Vector3 direction;

    public int bounceMin = 2;
    public int bounceMax = 3;

    public override void Setup (Row _spawnRow, EnemyInfo _info) {
        if (_spawnRow != null) {
            info = _info;

            falling = false;

            float random = Random.Range(0.0f, 1.0f);

            if (random <= 0.5f) {
                transform.position = _spawnRow.GetLeft().transform.position + new Vector3(0.0f, 0.4f, 5.0f);
                direction = Vector3.back * 5;
                oldRand = 1;
            }
            else {
                transform.position = _spawnRow.GetRight().transform.position + new Vector3(5.0f, 0.4f, 0.0f);
                direction = Vector3.left * 5;
                oldRand = 2;
            }
        }

        warningRingAnim = Instantiate(warningRingPrefab, null).GetComponent<Animator>();
    }

    public void SetDirection (Vector3 _direction) {
        direction = _direction;
    }

    public void Warn (Vector3 _position) {
        RaycastHit hit;
        // The ring is shown only when a space lies within one unit below the landing spot.
        if (Physics.Raycast(_position, Vector3.down, out hit, 1, GameManager.Instance.SpaceMask)) {
            if (warningRingAnim != null) {
                warningRingAnim.transform.position = _position + Vector3.down * 0.1f;
                warningRingAnim.SetTrigger(AnimUtil.GetState("Warn"));
            }
        }
    }

    public override void Death (bool _fall = false) {
        if (!invincible) {
            base.Death(_fall);
        }
    }

    public Vector3 GetDirection () {
        bounceCount++;
        if (bounceCount == 1) {
            return direction;
        }

        // From back (1) the second hop goes right or back, and from left (2) it goes left or
        // forward. For any other oldRand, such as 0 after a null-row Setup, rand stays -1 and the
        // hop goes forward.
        if (bounceCount == 2) {
            float rand = -1;
            if (oldRand == 1) {
                rand = Random.Range(0, 2);
            }
            else if (oldRand == 2) {
                rand = Random.Range(2, 4);
            }
            oldRand = Mathf.RoundToInt(rand);

            // Hop length is a whole number from bounceMin to bounceMax inclusive, which is 2 or 3
            // by default.
            direction = Quaternion.Euler(rand * 90 * Vector3.up) * (Vector3.right * Random.Range(bounceMin, bounceMax + 1));
            return direction;
        }

        float random = Random.Range(0, 4);
        // Rejects the reverse of the last heading, for example back (1) after forward (3).
        while (random == oldRand + 2 || random == oldRand - 2) {
            random = Random.Range(0, 4);
        }

        oldRand = Mathf.RoundToInt(random);

        direction = Quaternion.Euler(random * 90 * Vector3.up) * (Vector3.right * Random.Range(bounceMin, bounceMax + 1));

        return direction;
    }

    private void OnTriggerEnter (Collider _col) {
        if (_col.tag == "Player") {
            KillPlayer(false);
        }
    }
}
