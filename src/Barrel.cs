/*
 * Makes a barrel that arrows stick into and that fire arrows blow up. Each blast spawns an
 * explosion effect under the level and removes the barrel. It then reaches every
 * DestroyOnExplosion within radius, so nearby objects are knocked away and nearby barrels go off
 * in turn.
 */
using UnityEngine;

public class Barrel : MonoBehaviour, ArrowHit
{
    public float radius = 1;

    public void Hit(Arrow arrow, RaycastHit2D hit)
    {
        // Void arrows leave both the barrel and the arrow as they are.
        if (arrow.type == "void")
            return;

        if (arrow.type == "fire")
        {
            arrow.DestroyArrow();
            explode();
        }
        else
        {
            arrow.FixArrow(transform, false, hit);
        }
    }

    public void Pass(Arrow arrow, RaycastHit2D hit)
    {

    }

    private void explode()
    {
        GameControl.instance.PlayAudio("explosao");

        GameObject explosion = Instantiate(Resources.Load<GameObject>("Prefabs/Explosion"), GameControl.instance.getLevel());

        explosion.transform.position = transform.position;
        Destroy(gameObject);

        // The barrel's own Destroy is deferred to the end of the frame, so transform.position
        // still holds the blast centre for this distance test.
        foreach (DestroyOnExplosion destroy in FindObjectsOfType<DestroyOnExplosion>())
        {
            if (Vector3.Distance(destroy.transform.position, transform.position) < radius)
            {
                Barrel b = destroy.GetComponent<Barrel>();

                if (b != null)
                {
                    // Other barrels go off 0.5 s later through Invoke by name, so a row of barrels
                    // blows up one after another instead of in a single frame.
                    b.Invoke("explode", 0.5f);
                }
                else
                    destroy.explode(destroy.transform.position - transform.position);
            }
        }
    }
}
