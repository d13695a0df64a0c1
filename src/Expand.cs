/*
 * While active, shows the Image and grows the scale by 0.1 per frame until an axis passes 1, then
 * snaps it to 1 and stops.
 */
using UnityEngine;
using UnityEngine.UI;

public class Expand : MonoBehaviour
{
    public bool active;

    void Update ()
    {
        if (active)
        {
            GetComponent<Image>().enabled = true;
            if (this.transform.localScale != new Vector3(1f, 1f, 1f))
            {
                if (this.transform.localScale.x > 1f || this.transform.localScale.y > 1f || this.transform.localScale.z > 1f)
                {
                    this.transform.localScale = new Vector3(1f, 1f, 1f);
                    active = false;
                }

                // The overshoot check runs before the step. A scale that lands just under 1
                // therefore takes one more step and is snapped back the next frame, while exactly
                // 1 stops at once.
                if (active)
                    this.transform.localScale = new Vector3(this.transform.localScale.x + 0.1f, this.transform.localScale.y + 0.1f, this.transform.localScale.z + 0.1f);
            }
            else
            {
                active = false;
            }
        }
    }
}
