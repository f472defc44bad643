/*
 * Drops onto a random inner space of a row after a random 0 to 2 second delay. On Impact it splits
 * into four BouncerTier2 enemies heading forward, right, back and left, then dies.
 */
using System.Collections;
using UnityEngine;

public class BouncerTier3 : Enemy {
    public BouncerTier2 spawnEnemy;

    public override void Setup (Row _spawnRow, EnemyInfo _info) {
        info = _info;

        // Integer Random.Range excludes its upper bound, so the index runs from 1 to width - 2 and
        // never picks an end space.
        transform.position = _spawnRow.GetSpace(Random.Range(1, _spawnRow.width - 1)).transform.position + Space.DOWN * 0.5f + Vector3.up * 0.5f;
        StartCoroutine(WaitForDrop());
    }
    
    private IEnumerator WaitForDrop () {
        yield return new WaitForSeconds(Random.Range(0.0f, 2.0f));

        Animator anim = GetComponentInChildren<Animator>();
        if (anim != null) {
            anim.SetTrigger(AnimUtil.GetState("Fall"));
        }
    }

    public void Impact () {
        for (int i = 0; i < 4; i++) {
            Vector3 pos = transform.position + Quaternion.Euler(0, 90 * i, 0) * (Space.UP * 0.5f);
            BouncerTier2 add = Instantiate(spawnEnemy.gameObject, pos, Quaternion.identity, null).GetComponent<BouncerTier2>();
            if (add != null) {
                // A null row makes Setup skip placement, which keeps the spawn position set here.
                add.Setup(null, new EnemyInfo { name = string.Empty, tier = -1 });
                add.SetDirection(Quaternion.Euler(0, 90 * i, 0) * Vector3.forward);
            }
        }
        Death(false);
    }
}
