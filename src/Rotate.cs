/*
 * Spins the object about z by speed while the game is unpaused and the mechanism is active. With
 * noBody set, Update rotates the transform; otherwise FixedUpdate sets the angular velocity of a
 * Rigidbody2D, and Start adds a kinematic, gravity-free one if none exists.
 */
using UnityEngine;

public class Rotate : Mechanism {

	public bool noBody;
	public float speed = 1.0f;
	void Start () {
		if (noBody) {
			return;
		}
		Rigidbody2D body = GetComponent<Rigidbody2D> ();
		if (body == null) {
			body = this.gameObject.AddComponent<Rigidbody2D> ();
			body.bodyType = RigidbodyType2D.Kinematic;
			body.gravityScale = 0;
		}
		body.angularVelocity = speed;
	}
	
	// Update is called once per frame
	void Update () {
		if (!noBody) {
			return;
		}
		if (!GameControl.paused && this.isActive()) {
			transform.Rotate (Vector3.forward, speed * Time.deltaTime);

		}
	}
	void FixedUpdate() {
		if (noBody) {
			return;
		}
		Rigidbody2D body = GetComponent<Rigidbody2D> ();
		if (!GameControl.paused && this.isActive()) {
			body.angularVelocity = speed;

		} else {
			body.angularVelocity = 0.0f;
		}
	}
}
