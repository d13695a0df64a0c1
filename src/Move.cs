/*
 * Moves an object back and forth along Dir between Minlimit and Maxlimit, measured in the parent's
 * space, but only while the game is unpaused and every key of the inherited Mechanism is active.
 * With noBody set, Update moves the transform directly. Otherwise Start ensures there is a
 * Rigidbody2D, adding a kinematic, gravity-free one if none exists, and FixedUpdate moves it
 * through MovePosition.
 */
using UnityEngine;

public class Move : Mechanism
{
    public Vector2 Dir = Vector2.up;

    private Vector3 MovingDirection;

    public float Maxlimit = 4;
    public float Minlimit = -1;

    public float MovementSpeed = 1;
    private float sign;
    public bool noBody = false;

    void Start()
    {
        MovingDirection = Dir;
        sign = 1f;
        if (noBody)
            return;
        Rigidbody2D rg = GetComponent<Rigidbody2D>();
        if (rg == null)
        {
            rg = gameObject.AddComponent<Rigidbody2D>();
            rg.bodyType = RigidbodyType2D.Kinematic;
            rg.gravityScale = 0;
        }
    }

    void Update()
    {
        if (!noBody) return;
        if (!GameControl.paused && isActive())
        {
            float step = Time.deltaTime * MovementSpeed * sign;
            // Position along Dir; this equals the distance travelled only when Dir has unit
            // length.
            float len = Vector3.Dot(gameObject.transform.localPosition, Dir);
            if (len + step >= Maxlimit)
            {
                sign = -sign;
                // Reflects the overshoot off the limit: with Maxlimit 4, len 3.9 and step 0.3, the
                // new step is -0.1 and the object ends at 3.8, as far below 4 as 4.2 would have
                // been above it.
                step = 2 * Maxlimit - 2 * len - step;
            }
            else if (len + step <= Minlimit)
            {
                sign = -sign;
                step = 2 * Minlimit - 2 * len - step;
            }
            // Moves along Dir in the parent's space, where the limits are measured.
            transform.localPosition += MovingDirection * step;
        }
    }

    void FixedUpdate()
    {
        if (noBody) return;
        Rigidbody2D rg = GetComponent<Rigidbody2D>();
        if (!GameControl.paused && isActive())
        {
            float step = Time.fixedDeltaTime * MovementSpeed * sign;
            float len = Vector3.Dot(gameObject.transform.localPosition, Dir);
            if (len + step >= Maxlimit)
            {
                sign = -sign;
                step = 2 * Maxlimit - 2 * len - step;
            }
            else if (len + step <= Minlimit)
            {
                sign = -sign;
                step = 2 * Minlimit - 2 * len - step;
            }
            // MovePosition works in world space, so the local direction passes through the
            // parent's TransformVector, which also applies the parent's rotation and scale.
            rg.MovePosition(rg.position + (Vector2)(transform.parent == null ? MovingDirection : transform.parent.TransformVector(MovingDirection)) * step);
        }
    }
}
