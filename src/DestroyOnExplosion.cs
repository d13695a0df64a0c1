/*
 * Removes an object caught in a blast. With an explosion prefab set, the object is replaced by
 * that prefab; without one, a copy is thrown away as a short-lived wreck.
 */
using UnityEngine;

public class DestroyOnExplosion : MonoBehaviour
{
    public GameObject explosion;

	void Start()
    {
	}

    public void explode(Vector3 vector)
    {
        if (explosion == null)
        {
            // The copy keeps only its Renderers and Transforms and gets Wreck and a Rigidbody2D.
            // It is launched along the offset from the blast times 4, so an object 0.5 to the
            // right flies off at speed 2, and it is removed after 2 s.
            GameObject wreck = Instantiate(gameObject);
            Component[] components = wreck.GetComponentsInChildren<Component>();

            foreach (Component component in components)
            {
                if (!(component is Renderer) && !(component is Transform))
                    Destroy(component);
            }

            wreck.AddComponent<Wreck>();
           
            Rigidbody2D rigidbody = wreck.AddComponent<Rigidbody2D>();

            rigidbody.velocity = vector * 4;
            rigidbody.angularVelocity = Random.value * 100;

            Destroy(wreck, 2);
            Destroy(gameObject);
        }
        else
        {
            GameObject expl = Instantiate(explosion);

            expl.transform.position = transform.position;
            Destroy(gameObject);
        }
    }
}
