/*
 * Places the boss at a fixed offset of (-1, 0, -1) from its parent on entering this state.
 */
using UnityEngine;

public class BouncerBossSecondaryAttackBehaviour : StateMachineBehaviour {
    override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.transform.localPosition = new Vector3(-1, 0, -1);
    }
}
