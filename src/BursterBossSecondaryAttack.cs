/*
 * On entering the secondary attack, recentres the boss on its parent and picks the next branch by
 * setting Option1 or Option2 with equal odds.
 */
using UnityEngine;

public class BursterBossSecondaryAttack : StateMachineBehaviour {
    override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.transform.localPosition = Vector3.zero;
        float rand = Random.Range(0.0f, 1.0f);
        if (rand < 0.5f) {
            animator.SetTrigger(AnimUtil.GetState("Option1"));
        }
        else {
            animator.SetTrigger(AnimUtil.GetState("Option2"));
        }
    }
}
