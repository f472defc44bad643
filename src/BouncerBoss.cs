/*
 * Drives a boss enemy whose animator state follows the current subregion index and whose damage
 * reaction plays at most once every three seconds. Public methods spawn four bouncers at quarter
 * turns and end the region, place a death effect at the first child's position, and finish death.
 */
using UnityEngine;

public class BouncerBoss : Enemy
{
    public BouncerTier2 spawnEnemy;
    public GameObject deathStartEffect;
    public AudioClip jumpSound;
    public AudioClip landingSound;

    [HideInInspector]
    public Space currentSpace;

    Animator anim;
    /// <summary>
    /// Starts at 3 so the first Damage call reacts at once; Update then counts it back up to 3.
    /// </summary>
    float timeSinceLastDamage = 3;

    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    public override void Setup(Row _spawnRow, EnemyInfo _info)
    {
        info = _info;

        transform.parent = GameManager.Instance.bossHolder;
        transform.localPosition = Vector3.zero;
    }

    void Update()
    {
        anim.SetInteger (AnimUtil.GetState("State"), GameManager.Instance.currentSubregionIndex);

        if (timeSinceLastDamage < 3)
        {
            timeSinceLastDamage += Time.deltaTime;
        }
    }

    public override void Damage()
    {
        // Hits during the three-second window are dropped, not queued.
        if (anim != null && timeSinceLastDamage >= 3)
        {
            timeSinceLastDamage = 0;
            anim.SetTrigger (AnimUtil.GetState("Damaged"));
        }
    }

    public void StartDeath()
    {
        GameObject go = Instantiate(deathStartEffect, transform);
        // Needs at least one child transform, since GetChild(0) throws otherwise.
        go.transform.position = transform.GetChild(0).position;
    }

    public void SpawnEnemies()
    {
        // Spawn 4 bouncers
        for (int i = 0; i < 4; ++i)
        {
            Vector3 offset = transform.position + Quaternion.Euler(0f, 90f * i, 0) * (Space.UP * 0.5f);
            GameObject go = Instantiate(spawnEnemy.gameObject, offset, Quaternion.identity);
            BouncerTier2 bouncer = go.GetComponent<BouncerTier2>();
            if (bouncer != null)
            {
                bouncer.SetDirection(Quaternion.Euler(0f, 90f * i, 0) * Vector3.forward);
            }
        }

        // The region ends in the same call, right after spawning.
        GameManager.EndCurrentRegion();
    }

    public void AnimationDeath()
    {
        Death(false);
    }
}
