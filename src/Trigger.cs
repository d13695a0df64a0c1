using UnityEngine;

/// <summary>
/// A target that turns active when an arrow hits it. It registers under its GameObject's name,
/// the name that a Mechanism lists in its keys.
/// </summary>
public class Trigger : MonoBehaviour
{
    public bool active;

    void Start()
    {
        GameControl.instance.triggers[gameObject.name] = this;
    }

    public void Hit(Arrow arrow, RaycastHit2D hit)
    {
        active = true;
    }

    public void Pass(Arrow arrow, RaycastHit2D hit)
    {
    }
}
