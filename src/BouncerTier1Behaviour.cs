/*
 * Drives one hop of a BouncerTier1 each time the animator enters this state. It holds still for
 * the first sixth of normalized time and arcs to the GetNextPosition target over the next four
 * sixths. It then sits on the target and dies if no steppable space lies under it. Nothing is
 * moved while the bouncer is falling.
 */
using UnityEngine;

public class BouncerTier1Behaviour : StateMachineBehaviour {
    private const float WAIT_TIME = 1.0f / 6.0f;
    private const float BOUNCE_HEIGHT = 2.0f;

    private BouncerTier1 bouncer;
    private Vector3 startPos;
    private Vector3 endPos;
    private bool warned;

    override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        bouncer = animator.GetComponent<BouncerTier1>();

        if (bouncer != null) {
            startPos = animator.transform.position;
            endPos = bouncer.GetNextPosition();
        }
    }

    override public void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (bouncer == null || bouncer.falling) {
            return;
        }

        // Play an animation that lasts "WAIT_TIME"

        if (stateInfo.normalizedTime < WAIT_TIME) {
            animator.transform.position = startPos;
            // Resetting warned here lets the warning ring fire once per hop.
            warned = false;
        }

        // Lerp to the next position
        else if (stateInfo.normalizedTime >= WAIT_TIME && stateInfo.normalizedTime < (5.0f / 6.0f)) {
            if (!warned) {
                bouncer.Warn(endPos);
                warned = true;
            }

            float time = stateInfo.normalizedTime - WAIT_TIME;
            // The arc fraction runs from 0 to 1 across the middle phase: at normalizedTime 0.5 it
            // is (0.5 - 1/6) / (4/6) = 0.5, which gives the peak height 2 from sin(pi/2).
            Vector3 pos = Vector3.Lerp(startPos, endPos, time / (5.0f / 6.0f - WAIT_TIME));
            float height = BOUNCE_HEIGHT * Mathf.Sin(Mathf.PI * (time / (5.0f / 6.0f - WAIT_TIME)));
            animator.transform.position = pos + Vector3.up * height;
        }

        // Stop moving for a little bit

        else if (stateInfo.normalizedTime >= (5.0f / 6.0f)) {
            animator.transform.position = endPos;

            RaycastHit hit;
            // The ray reaches one unit down on the space layer, and either a miss or a
            // non-steppable space kills the bouncer.
            if (Physics.Raycast(animator.transform.position, Vector3.down, out hit, 1, GameManager.Instance.SpaceMask)) {
                Space sp = hit.collider.gameObject.GetComponent<Space>();
                if (sp == null || !sp.steppable) {
                    animator.GetComponent<BouncerTier1>().Death(false);
                }
            }
            else {
                animator.GetComponent<BouncerTier1>().Death(false);
            }
        }
    }
}
