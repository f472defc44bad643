/*
 * A boss enemy that sits at the zero local position under the game manager's boss holder and drops
 * projectiles onto spaces of the last row. It plays a damage animation when hit and spawns an
 * effect at a chosen segment. AnimationDeath records a defeat stat, hides the boss, plays the
 * death effect and camera shake, and removes it from the game manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChomperBoss : Enemy
{
    public List<Transform> segments;

    public GameObject segmentDeathEffect;

    public PlayerProjectile projectilePrefab;

    Animator anim;

    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    /// <summary>
    /// The spawn row is ignored because the boss's position comes only from the boss holder.
    /// </summary>
    public override void Setup(Row _spawnRow, EnemyInfo _info)
    {
        info = _info;
        transform.parent = GameManager.Instance.bossHolder;
        transform.localPosition = Vector3.zero;
    }

    public void SpawnProjectile(float _direction)
    {
        Row lastRow = GameManager.GetLastRow();

        Space space = null;

        // Random.Range with ints excludes the max, so on an even-width row a negative direction
        // picks column 1–3 and any other picks 0–2. On an odd width these become 1–2 and 0–1.
        if (_direction < 0f)
        {
            space = lastRow.GetSpace(lastRow.width % 2 == 0 ? Random.Range(1, 4) : Random.Range(1, 3));
        }
        else
        {
            space = lastRow.GetSpace(lastRow.width % 2 == 0 ? Random.Range(0, 3) : Random.Range(0, 2));
        }

        PlayerProjectile instance = Instantiate(projectilePrefab, space.transform);

        Vector3 pos = space.transform.position;

        // The y is reset before adding 0.7, so the projectile's height does not depend on the
        // space's own height.
        pos.y = 0f;
        pos += Vector3.up * 0.7f;

        instance.transform.position = pos;
        instance.transform.localScale = new Vector3(0.55f, 1f, 0.55f);

        instance.Setup(Vector3.zero, this);
    }

    public override void Damage()
    {
        if (anim != null)
        {
            anim.SetTrigger(AnimUtil.GetState("Damaged"));
        }
    }

    public void SegmentDeath(int _segment)
    {
        // Out-of-range segment indexes are ignored without spawning anything.
        if (_segment < 0 || _segment >= segments.Count) return;

        // The effect has no parent, so it is not hidden when the boss is deactivated.
        GameObject effect = Instantiate(segmentDeathEffect, null);

        effect.transform.position = segments[_segment].position;
    }

    public void AnimationDeath()
    {
        Trove.AdjustStat(info.name, (int)Trove.StatType.BOSS, "times_defeated", 1);

        gameObject.SetActive(false);

        if (deathEffect != null)
        {
            GameObject effect = Instantiate(deathEffect);

            // The death effect is placed at the first child, not at the root transform.
            effect.transform.position = transform.GetChild(0).position;

            Destroy(effect, 1.1f);
        }

        CameraManager.AddTrauma(deathTrauma);

        GameManager.RemoveEnemy(this);
    }
}
