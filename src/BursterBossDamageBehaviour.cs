/*
 * Counts hits in the animator's Damage integer on each entry and, for the first two, randomly sets
 * Option1 or Option2. From the third hit on, both triggers are cleared instead.
 */
using UnityEngine;

public class BursterBossDamageBehaviour : StateMachineBehaviour {
    override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.SetInteger(AnimUtil.GetState("Damage"), animator.GetInteger(AnimUtil.GetState("Damage")) + 1);
        int dmg = animator.GetInteger(AnimUtil.GetState("Damage"));
        if (dmg < 3) {
            float rand = Random.Range(0.0f, 1.0f);
            if (rand < 0.5f) {
                animator.SetTrigger(AnimUtil.GetState("Option1"));
            }
            else {
                animator.SetTrigger(AnimUtil.GetState("Option2"));
            }
        }
        else {
            // Clearing them keeps an earlier pending choice from firing.
            animator.ResetTrigger(AnimUtil.GetState("Option1"));
            animator.ResetTrigger(AnimUtil.GetState("Option2"));
        }
    }
}
