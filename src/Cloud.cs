/*
 * Drifts a cloud left by a fixed step each frame, and respawns it at x = 10 with a new speed and
 * height once it passes x = -10.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    private float speed;
  
    void Start()
    {
        Position();

        // Start then scatters x over -10 to 10, so clouds don't all begin at the right edge.
        transform.position = new Vector3(Random.Range(-10f, 10f), transform.position.y, transform.position.z);
    }

    void Update()
    {
        transform.Translate(new Vector3(speed, 0, 0));

        if (transform.position.x < -10)
            Position();
    }

    private void Position()
    {
        speed = Random.Range(-0.005f, -0.01f);

        // The integer overload of Range gives a depth of 0 to 4.
        transform.position = new Vector3(10, Random.Range(0f, 4f), Random.Range(0, 5));
    }
}
