/*
 * Bumps the animator's Damage counter each time this state starts, keeps the boss half a unit
 * above its recorded space while the state runs, and clears that space on exit.
 */
using UnityEngine;

public class BouncerBossDamageBehaviour : StateMachineBehaviour {
    private BouncerBoss boss;

    override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        boss = animator.GetComponent<BouncerBoss>();
        animator.SetInteger(AnimUtil.GetState("Damage"), animator.GetInteger(AnimUtil.GetState("Damage")) + 1);
    }

    override public void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (boss != null && boss.currentSpace != null) {
            animator.transform.position = boss.currentSpace.transform.position + Vector3.up * 0.5f;
        }
    }

    override public void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Clearing currentSpace stops the damage and death states from snapping the boss back onto
        // that space.
        boss.currentSpace = null;
        boss = null;
    }
}
