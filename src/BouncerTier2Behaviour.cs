/*
 * Runs one hop of a BouncerTier2 per entry into this state, landing at the current position plus
 * the next GetDirection offset. The first sixth of normalized time holds at the start, and the
 * next four sixths follow a sine arc two units high. The rest holds on the landing point, where
 * the bouncer dies unless a steppable space lies beneath.
 */
using UnityEngine;

public class BouncerTier2Behaviour : StateMachineBehaviour {
    private const float WAIT_TIME = 1.0f / 6.0f;
    private const float BOUNCE_HEIGHT = 2.0f;

    private BouncerTier2 bouncer;
    private Vector3 startPos;
    private Vector3 endPos;
    private bool warned;

    override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        bouncer = animator.GetComponent<BouncerTier2>();

        if (bouncer != null) {
            startPos = animator.transform.position;
            // GetDirection advances the bouncer's bounce count, so one call per hop keeps its
            // first, second and later hop rules in step.
            endPos = startPos + bouncer.GetDirection();
        }
    }

    override public void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (bouncer == null || bouncer.falling) {
            return;
        }

        // Play an animation that lasts "WAIT_TIME"

        if (stateInfo.normalizedTime < WAIT_TIME) {
            animator.transform.position = startPos;
            warned = false;
        }

        // Lerp to the next position
        else if (stateInfo.normalizedTime >= WAIT_TIME && stateInfo.normalizedTime < (5.0f / 6.0f)) {
            if (!warned) {
                // Warn runs on the first frame of the arc only, because warned is cleared during
                // the hold phase.
                bouncer.Warn(endPos);
                warned = true;
            }

            float time = stateInfo.normalizedTime - WAIT_TIME;
            Vector3 pos = Vector3.Lerp(startPos, endPos, time / (5.0f / 6.0f - WAIT_TIME));
            // Height is 0 at both ends of the arc; for example, a quarter of the way it is 2 *
            // sin(pi * 0.25), about 1.41.
            float height = BOUNCE_HEIGHT * Mathf.Sin(Mathf.PI * (time / (5.0f / 6.0f - WAIT_TIME)));
            animator.transform.position = pos + Vector3.up * height;
        }

        // Stop moving for a little bit

        else if (stateInfo.normalizedTime >= (5.0f / 6.0f)) {
            animator.transform.position = endPos;

            RaycastHit hit;
            if (Physics.Raycast(animator.transform.position, Vector3.down, out hit, 1, GameManager.Instance.SpaceMask)) {
                Space sp = hit.collider.gameObject.GetComponent<Space>();
                if (sp == null || !sp.steppable) {
                    animator.GetComponent<BouncerTier2>().Death(false);
                }
            }
            else {
                animator.GetComponent<BouncerTier2>().Death(false);
            }
        }
    }
}
