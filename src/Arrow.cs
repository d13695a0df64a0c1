using UnityEngine;

/// <summary>
/// A shot arrow: it flies under Physics2D.gravity with its tip along its course, and each frame
/// traces the segment it flew to find what it meets.
/// </summary>
public class Arrow : MonoBehaviour
{
    /// <summary>
    /// Arrows in flight; the level fails only when none is left.
    /// </summary>
    public static int arrows;

    public string type;
    public float lastTimeHit = -1f;

    private Vector3 speed;
    private Vector3 path;
    private bool flip;
    private bool flying;
    private bool dropped;

    /// <summary>
    /// The launch that Player's guide points preview: transform.right times force times 0.0198.
    /// </summary>
    public void Shot(bool flip, float force)
    {
        this.flip = flip;
        speed = transform.right * force * 0.0198f;
        path = transform.position;
        flying = true;
        arrows++;
    }

    void Update()
    {
        if (!flying && !dropped)
            return;

        float dt = Time.deltaTime;
        Vector3 gravity = Physics2D.gravity;
        transform.position += speed * dt + gravity * dt * dt * 0.5f;
        speed += gravity * dt;
        // A flipped arrow's sprite is mirrored, so its tip points half a turn the other way.
        transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(speed.y, speed.x) * Mathf.Rad2Deg + (flip ? 180f : 0f));

        if (flying)
            Trace();

        if (Camera.main.WorldToScreenPoint(transform.position).y < 0)
            DestroyArrow();
    }

    /// <summary>
    /// Meets the colliders on the segment flown since the last frame, nearest first, until the
    /// arrow stops or its course changes.
    /// </summary>
    private void Trace()
    {
        Vector3 from = path;
        Vector3 end = transform.position;
        Vector3 course = end - from;
        path = end;

        foreach (RaycastHit2D hit in Physics2D.RaycastAll(from, course, course.magnitude))
        {
            Vector3 before = speed;
            bool unchanged = true;
            Objective objective = hit.collider.GetComponent<Objective>();

            if (objective != null)
            {
                objective.Trigger();
                FixArrow(hit.transform, false, hit, true);

                bool complete = true;
                foreach (Objective o in FindObjectsOfType<Objective>())
                    complete = complete && o.trigged;
                if (complete)
                    GameControl.instance.OpenCompleteMenu();
            }
            else
            {
                ArrowHit[] targets = hit.collider.GetComponents<ArrowHit>();
                foreach (ArrowHit target in targets)
                    target.Hit(this, hit);
                unchanged = flying && speed == before && path == end;
                if (unchanged)
                {
                    foreach (ArrowHit target in targets)
                        target.Pass(this, hit);
                }
            }

            if (!unchanged || !flying)
                return;
        }
    }

    /// <summary>
    /// After a jump (Portal), the next segment starts where the arrow now is.
    /// </summary>
    public void addPath()
    {
        path = transform.position;
    }

    public Vector3 getSpeed()
    {
        return speed;
    }

    public void setSpeed(Vector3 speed)
    {
        this.speed = speed;
    }

    /// <summary>
    /// Sticks the arrow in the target at the hit point, sunk 0.125 past it, or with its tip on the
    /// target's centre.
    /// </summary>
    public void FixArrow(Transform target, bool sink, RaycastHit2D hit, bool center = false)
    {
        transform.position = center ? target.position : (Vector3)hit.point + speed.normalized * (sink ? 0.125f : 0f);
        transform.SetParent(target);
        Stop();
        dropped = false;
    }

    /// <summary>
    /// Puts the arrow at the hit point moved by offset along its course; it flies on from there.
    /// </summary>
    public void FixArrow(RaycastHit2D hit, float offset)
    {
        transform.position = (Vector3)hit.point + speed.normalized * offset;
        addPath();
    }

    /// <summary>
    /// The arrow bounces off: it hits nothing more, falls and is gone after two seconds.
    /// </summary>
    public void dropArrow()
    {
        Stop();
        dropped = true;
        Destroy(gameObject, 2f);
    }

    public void DestroyArrow()
    {
        Stop();
        Destroy(gameObject);
    }

    private void Stop()
    {
        if (!flying)
            return;

        flying = false;
        arrows--;

        foreach (Effect effect in GetComponentsInChildren<Effect>())
            effect.destroy();
    }
}
