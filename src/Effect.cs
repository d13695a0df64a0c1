/*
 * Ends a particle effect gently. destroy stops emission on every child ParticleSystem, and
 * LateUpdate removes the object only when none of them has a live particle left.
 */
using UnityEngine;

public class Effect : MonoBehaviour
{
    public bool need_destroy;

    ParticleSystem[] ps;

	public void destroy()
    {
        if (ps == null)
            ps = GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem p in ps)
        {
            ParticleSystem.EmissionModule em = p.emission;

            em.enabled = false;
        }

        need_destroy = true;
    }

    void LateUpdate()
    {
        // The systems are looked up lazily here and in destroy, so either one can run first.
        if (ps == null)
            ps = GetComponentsInChildren<ParticleSystem>();

        if (need_destroy)
        {
            foreach (ParticleSystem p in ps)
            {
                if (p.particleCount > 0)
                    return;
            }

            Destroy(gameObject);
        }
    }
}
