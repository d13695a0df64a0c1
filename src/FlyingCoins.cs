/*
 * Pulses an Image once when another script sets active. It grows the scale by 0.1 per frame to 2,
 * shrinks it by 0.1 per frame to 1, then clears active and waits for the next pulse.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlyingCoins : MonoBehaviour {
    public bool active;
    public bool expand;

    void Start()
    {
        active = false;
        expand = true;
    }

    void Update ()
    {
        if (active)
        {
            GetComponent<Image>().enabled = true;

            if (expand)
            {
                if (this.transform.localScale != new Vector3(2f, 2f, 2f))
                {
                    // Any axis above 2 snaps the scale to 2 and flips to shrinking; the expand
                    // check stops that frame from adding another step.
                    if (this.transform.localScale.x > 2f || this.transform.localScale.y > 2f || this.transform.localScale.z > 2f)
                    {
                        this.transform.localScale = new Vector3(2f, 2f, 2f);
                        expand = false;
                    }

                    if (expand)
                        this.transform.localScale = new Vector3(this.transform.localScale.x + 0.1f, this.transform.localScale.y + 0.1f, this.transform.localScale.z + 0.1f);
                }
                else
                {
                    // A scale that is already exactly 2 flips straight to shrinking.
                    expand = false;
                }
            }
            else
            {
                if (this.transform.localScale != new Vector3(1f, 1f, 1f))
                {
                    // Below 1 the scale snaps to 1, expand is restored for the next pulse and the
                    // pulse stops. Starting from scale 1, a full pulse takes about ten frames up
                    // and ten down.
                    if (this.transform.localScale.x < 1f || this.transform.localScale.y < 1f || this.transform.localScale.z < 1f)
                    {
                        this.transform.localScale = new Vector3(1f, 1f, 1f);
                        expand = true;
                        active = false;
                    }

                    if (active)
                        this.transform.localScale = new Vector3(this.transform.localScale.x - 0.1f, this.transform.localScale.y - 0.1f, this.transform.localScale.z - 0.1f);
                }
                else
                {
                    expand = true;
                    active = false;
                }
            }
        }
    }
}
