/*
 * Pops a window into view. Activate sets the scale to zero and shows the parent Canvas. Update
 * then grows the window by 0.1 per frame to about 1.2, shrinks it by 0.1 per frame back to 1, and
 * clears active. Desactivate hides the Canvas and restores the scale at once. The parent must
 * carry a Canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExpandWindow : MonoBehaviour {
    private bool active;
    private bool desactivate;
    private bool expand;

    void Start()
    {
        active = false;
        desactivate = false;
        expand = true;
    }

    /// <summary>
    /// From scale 0, the grow phase takes about a dozen frames before the scale passes 1.2.
    /// </summary>
    public void Activate()
    {
        transform.localScale = new Vector3(0f, 0f, 0f);
        transform.parent.GetComponent<Canvas>().enabled = true;
        active = true;
        desactivate = false;
    }

    public void Desactivate()
    {
        transform.localScale = new Vector3(1f, 1f, 1f);
        transform.parent.GetComponent<Canvas>().enabled = false;
        active = false;
        desactivate = true;
    }

    void Update()
    {
        if (active)
        {
            GetComponent<Image>().enabled = true;

            if (expand)
            {
                if (this.transform.localScale != new Vector3(1.2f, 1.2f, 1.2f))
                {
                    // Passing 1.2 on any axis snaps the scale to 1.2 and switches to the shrink
                    // phase on the next frame.
                    if (this.transform.localScale.x > 1.2f || this.transform.localScale.y > 1.2f || this.transform.localScale.z > 1.2f)
                    {
                        this.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                        expand = false;
                    }

                    if (active)
                        this.transform.localScale = new Vector3(this.transform.localScale.x + 0.1f, this.transform.localScale.y + 0.1f, this.transform.localScale.z + 0.1f);
                }
                else
                {
                    expand = false;
                }
            }
            else
            {
                if (this.transform.localScale != new Vector3(1f, 1f, 1f))
                {
                    // Dropping below 1 snaps the scale to 1 and resets expand, so the next
                    // Activate starts by growing again.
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
