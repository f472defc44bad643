/*
 * A boss that fires projectiles from paired cannons aimed by its first child. Each cannon
 * direction fires on one side and its opposite on the other. Calls that fire a single side form a
 * volley, in which one randomly chosen shot is replaced by a PlayerProjectile set up with this
 * boss. A call firing both sides ends the volley. Damage only signals the animator, and
 * AnimationDeath routes to Death.
 */
using System.Collections.Generic;
using UnityEngine;

public class BursterBoss : Enemy {
    private Transform boss;
    private Animator anim;
    
    private bool inVolley;
    // Which cannons will have a random projectile
    private int goodShotIndex = -1;
    /// <summary>
    /// Counts single-side shots in the current volley, starting at 0 for the first.
    /// </summary>
    private int shotIndex = -1;

    public List<Vector3> cannonDirections;

    public Projectile projectile;
    public PlayerProjectile goodProjectile;

    private void Awake () {
        boss = transform.GetChild(0);
        anim = GetComponent<Animator>();
    }

    public override void Setup (Row _row, EnemyInfo _info) {
        info = _info;
        // Parenting to the boss holder at local zero puts the boss at the holder's spot, whatever
        // row is passed.
        transform.parent = GameManager.Instance.bossHolder;
        transform.localPosition = Vector3.zero;
    }

    public override void Damage () {
        if (anim != null) {
            anim.SetTrigger(AnimUtil.GetState("Damaged"));
        }
    }

    public void AnimationDeath () {
        Death(false);
    }

    public void FireCannonBothSides (int _cannon) {
        FireCannon(_cannon, true, true);
    }

    public void FireCannonSide1 (int _cannon) {
        FireCannon(_cannon, true, false);
    }

    public void FireCannonSide2 (int _cannon) {
        FireCannon(_cannon, false, true);
    }

    private void FireCannon (int _cannon, bool _first, bool _second) {
        // Out-of-range cannon numbers fire nothing and leave the volley state untouched.
        if (_cannon < 0 || _cannon >= cannonDirections.Count) {
            return;
        }

        if ((_first && !_second) || (_second && !_first)) {
            if (!inVolley) {
                inVolley = true;
                // Example: with goodShotIndex 3, the fourth single-side shot of this volley is the
                // good one, and a volley shorter than four shots has none.
                goodShotIndex = Random.Range(0, 7);
                shotIndex = -1;
            }

            shotIndex++;
        }
        else {
            // Firing both sides resets the volley, so both shots are ordinary projectiles.
            inVolley = false;
        }

        if (_first) {
            if (inVolley && goodShotIndex == shotIndex) {
                GameObject fire = Instantiate(goodProjectile.gameObject, null);
                // Cannon directions are rotated by the first child's yaw only, and shots start 0.9
                // units out from its centre.
                Vector3 dir = Quaternion.Euler(0, boss.rotation.eulerAngles.y, 0) * cannonDirections[_cannon].normalized;
                fire.transform.position = boss.position + 0.9f * dir;
                PlayerProjectile proj = fire.GetComponent<PlayerProjectile>();
                proj.Setup(dir, this);
            }
            else {
                GameObject fire = Instantiate(projectile.gameObject, null);
                Vector3 dir = Quaternion.Euler(0, boss.rotation.eulerAngles.y, 0) * cannonDirections[_cannon].normalized;
                fire.transform.position = boss.position + 0.9f * dir;
                Projectile proj = fire.GetComponent<Projectile>();
                proj.Setup(dir, info);
            }
        }

        if (_second) {
            if (inVolley && goodShotIndex == shotIndex) {
                GameObject fire = Instantiate(goodProjectile.gameObject, null);
                // The second side fires along the negated cannon direction.
                Vector3 dir = Quaternion.Euler(0, boss.rotation.eulerAngles.y, 0) * -cannonDirections[_cannon].normalized;
                fire.transform.position = boss.position + 0.9f * dir;
                PlayerProjectile proj = fire.GetComponent<PlayerProjectile>();
                proj.Setup(dir, this);
            }
            else {
                GameObject fire = Instantiate(projectile.gameObject, null);
                Vector3 dir = Quaternion.Euler(0, boss.rotation.eulerAngles.y, 0) * -cannonDirections[_cannon].normalized;
                fire.transform.position = boss.position + 0.9f * dir;
                Projectile proj = fire.GetComponent<Projectile>();
                proj.Setup(dir, info);
            }
        }
    }

    private void OnDrawGizmos () {
        if (boss != null) {
            foreach (Vector3 dirs in cannonDirections) {
                Vector3 dir = Quaternion.Euler(0, boss.rotation.eulerAngles.y, 0) * dirs.normalized;
                // Green rays show first-side aims and red rays the opposite side, each two units
                // long.
                Debug.DrawRay(boss.position, dir * 2, Color.green);
                Debug.DrawRay(boss.position, -dir * 2, Color.red);
            }
        }
    }
}
