using UnityEngine;

/// <summary>
/// What an arrow does to an object it meets: Hit when it reaches it, Pass when it goes on through.
/// </summary>
public interface ArrowHit
{
    void Hit(Arrow arrow, RaycastHit2D hit);

    void Pass(Arrow arrow, RaycastHit2D hit);
}
