/*
 * Crushers share a static timer and trigger through one "master" instance, so they all strike
 * together. The master is the first crusher to find the master slot empty in Setup or LateUpdate.
 * Every 2 seconds of its LateUpdate it picks a random 90-degree rotation and raises `go`. Each
 * crusher's Update then fires its "Go" animation, until the master clears `go` again in its next
 * LateUpdate.
 */
using UnityEngine;

public class CrusherTier1 : Enemy
{
    public static Quaternion rotation;

    public static bool go = false;

    public static float timer = 0f;

    public static CrusherTier1 master = null;

    Animator anim;

    public void Awake()
    {
        anim = GetComponent<Animator>();
    }

    public override void Setup(Row _spawnRow, EnemyInfo _info)
    {
        info = _info;

        if (master == null) master = this;

        // The crusher spawns on a random column from 0 to width−1, raised 0.55 above the space.
        transform.position = _spawnRow.GetSpace(Random.Range(0, _spawnRow.width)).transform.position + Vector3.up * 0.55f;
    }

    void Update()
    {
        // Crush
        if (go)
        {
            anim.SetTrigger(AnimUtil.GetState("Go"));
        }
    }

    void LateUpdate()
    {
        if (master == null) master = this;

        if (master == this)
        {
            // Clearing `go` before checking the timer keeps it true for only one cycle. That cycle
            // runs from this LateUpdate through the next frame's Updates.
            go = false;

            timer += Time.deltaTime;

            if (timer > 2f)
            {
                rotation = Quaternion.Euler(Vector3.up * Random.Range(0, 4) * 90f);
                go = true;

                timer = 0f;
            }
        }
    }

    /// <summary>
    /// A ray cast 2 units down from the first child must hit a steppable Space. Otherwise the
    /// crusher dies by falling and the method returns false.
    /// </summary>
    public override bool CheckSpace()
    {
        RaycastHit hit;

        if (Physics.Raycast(transform.GetChild(0).position, Vector3.down, out hit, 2f, GameManager.Instance.SpaceMask))
        {
            Space space = hit.collider.GetComponent<Space>();

            if (space == null)
            {
                Death(true);
                return false;
            }

            if (!space.steppable)
            {
                Death(true);
                return false;
            }
        }
        else
        {
            Death(true);
            return false;
        }

        return true;
    }

    public override void Death(bool _fall = false)
    {
        // Freeing the slot lets another crusher claim it on its next LateUpdate. The static timer
        // keeps its count when this happens.
        if (master == this) master = null;

        anim.speed = 0f;

        base.Death(_fall);
    }

    void OnTriggerEnter(Collider _col)
    {
        if (_col.tag == "Player")
        {
            KillPlayer(false);
        }
    }
}
