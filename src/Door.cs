/*
 * Swings a door 90 degrees about z (-90 when invert is set) once its mechanism reports active or
 * IsOpen is set. Arrows other than void stick to it.
 */
using UnityEngine;

public class Door : Mechanism, ArrowHit
{
    public bool invert;
    public bool IsOpen;
    public float speed = 2f;

    public void Hit(Arrow arrow, RaycastHit2D hit)
    {
        if (arrow.type == "void")
            return;

        arrow.FixArrow(transform, false, hit);
    }

    public void Pass(Arrow arrow, RaycastHit2D hit)
    {

    }

    Quaternion r0;
    Quaternion r1;

    float t;

    void Start()
    {
        r0 = transform.rotation;
        r1 = r0 * Quaternion.AngleAxis(invert ? -90 : 90, Vector3.forward);
    }

    void Update()
    {
        // IsOpen latches, and t is never reset, so the door stays at r1. With speed 2 the swing
        // takes half a second.
        IsOpen = IsOpen || isActive();

        if (IsOpen)
        {
            t += Time.deltaTime * speed;
            transform.rotation = Quaternion.Lerp(r0, r1, t);

            if (t > 1)
            {
                IsOpen = false;
                t = 1;
            }
        }
    }

}
