/*
 * On entering the attack state the boss jumps onto the player's current space and records it as
 * its currentSpace, which the damage and death states then follow.
 */
using UnityEngine;

public class BouncerBossPrimaryAttackBehaviour : StateMachineBehaviour {
    private Space space;

    override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        space = GameManager.Instance.player.currentSpace;
        if (space != null) {
            animator.transform.position = space.transform.position + Vector3.up * 0.5f;
            BouncerBoss boss = animator.GetComponent<BouncerBoss>();
            if (boss != null) {
                boss.currentSpace = space;
            }
        }
        else {
            Debug.LogError("Space is null!");
        }
    }

    override public void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (space != null) {
            animator.transform.position = space.transform.position + Vector3.up * 0.5f;
        }
        else {
            // If the player had no space at entry, this retries each frame until one appears, and
            // the boss's currentSpace is not set on this path.
            space = GameManager.Instance.player.currentSpace;
        }
    }
}
