/*
 * While the death state plays, the boss stays pinned half a unit above the space in its
 * currentSpace, and nothing moves it when that space is unset.
 */
using UnityEngine;

public class BouncerBossDeathBehaviour : StateMachineBehaviour {
    private BouncerBoss boss;
    
    override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        boss = animator.GetComponent<BouncerBoss>();
    }

    override public void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (boss != null && boss.currentSpace != null) {
            animator.transform.position = boss.currentSpace.transform.position + Vector3.up * 0.5f;
        }
    }
}
