/*
 * Handles arrow hits on a trigger target: void arrows are ignored, the key sound plays only while
 * the trigger is still inactive, and the arrow is pinned in place.
 */
using UnityEngine;

public class Key : Trigger, ArrowHit
{
    public void Hit(Arrow arrow, RaycastHit2D hit)
    {
        if (arrow.type == "void")
        {
            return;
        }
        if (!active)
        {
            GameControl.instance.PlayAudio("Key");
        }
        base.Hit(arrow, hit);
        gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites\\Targets\\alvo gatilho ligado");
        arrow.FixArrow(transform, false, hit, true);
    }
}
