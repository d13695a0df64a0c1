/*
 * Bounces arrows off a mirror by reflecting their velocity about the hit normal, adding the
 * velocity of a moving body at the contact point; void arrows are ignored.
 */
using UnityEngine;

public class Mirror : MonoBehaviour, ArrowHit
{
    private void Start()
    {
    }

    public void Hit(Arrow arrow, RaycastHit2D hit)
    {
        if (arrow.type == "void")
        {
            return;
        }

        // A second mirror hit within 0.05 s of the previous one drops the arrow instead of
        // reflecting it again.
        if (Time.time - arrow.lastTimeHit < 0.05)
        {
            arrow.dropArrow();
        }
        else
        {
            GameControl.instance.PlayAudio("MetalHit");
            arrow.FixArrow(hit, -0.125f);

            var hittedRigidbody = hit.collider.GetComponentInParent<Rigidbody2D>();

            if (hittedRigidbody != null)
            {
                arrow.setSpeed(Vector3.Reflect(arrow.getSpeed(), hit.normal) + (Vector3)(hittedRigidbody.GetPointVelocity(hit.point)));
            }
            else
            {
                arrow.setSpeed(Vector3.Reflect(arrow.getSpeed(), hit.normal));
            }

        }

        // Recorded on both branches, so every hit, including one that drops the arrow, restarts
        // the 0.05 s window.
        arrow.lastTimeHit = Time.time;
    }
    public void Pass(Arrow arrow, RaycastHit2D hit)
    {
    }
}
