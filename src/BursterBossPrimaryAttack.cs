/*
 * Places the boss on the last row's centre, left or right space when the attack state starts, and
 * keeps it pinned there. Entries alternate through the AttackNum integer: an entry at 0 sets a
 * random Option trigger and stores 1, and the next sets AttackLeft or AttackRight and stores 0.
 */
using UnityEngine;

public class BursterBossPrimaryAttack : StateMachineBehaviour {
    private Space space;

    override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Row lastRow = GameManager.GetLastRow();

        // On odd-width rows, 75% of the time the boss takes the centre tile; otherwise it takes the
        // left or right end.
        if (lastRow.width % 2 == 1 && Random.Range(0.0f, 1.0f) > 0.25f) {
            // Integer division picks the middle, for example index 2 of a width-5 row.
            space = lastRow.GetSpace(lastRow.width / 2);
        }
        else {
            // Each end has an even chance, and even-width rows always come here.
            switch (Random.Range(0, 2)) {
                case 0:
                    space = lastRow.GetLeft();
                    animator.transform.position = space.transform.position + Vector3.up * 0.5f;
                    break;
                case 1:
                    space = lastRow.GetRight();
                    animator.transform.position = space.transform.position + Vector3.up * 0.5f;
                    break;
            }
        }

        // Applies to every branch, including the centre tile.
        animator.transform.position = space.transform.position + Vector3.up * 0.5f;

        // Clearing leftover Option triggers first keeps one set by an earlier state from also
        // firing.
        animator.ResetTrigger(AnimUtil.GetState("Option1"));
        animator.ResetTrigger(AnimUtil.GetState("Option2"));

        int num = animator.GetInteger(AnimUtil.GetState("AttackNum"));
        if (num == 0) {
            float rand = Random.Range(0.0f, 1.0f);
            if (rand < 0.5f) {
                animator.SetTrigger(AnimUtil.GetState("Option1"));
            }
            else {
                animator.SetTrigger(AnimUtil.GetState("Option2"));
            }

            animator.SetInteger(AnimUtil.GetState("AttackNum"), 1);
        }
        else {
            float rand = Random.Range(0.0f, 1.0f);
            if (rand < 0.5f) {
                animator.SetTrigger(AnimUtil.GetState("AttackLeft"));
            }
            else {
                animator.SetTrigger(AnimUtil.GetState("AttackRight"));
            }

            animator.SetInteger(AnimUtil.GetState("AttackNum"), 0);
        }
    }

    override public void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Each frame the position is forced back onto the chosen space.
        if (space != null) {
            Vector3 pos = space.transform.position + Vector3.up * 0.5f;
            animator.transform.position = pos;
        }
    }

    override public void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        base.OnStateExit(animator, stateInfo, layerIndex);
    }
}
