/*
 * Pushes the rigidbody with a force taken from device tilt each frame. After movement, it spins
 * the ball about the horizontal axis perpendicular to its displacement so it appears to roll.
 */
using UnityEngine;

[RequireComponent (typeof (Rigidbody))]
public class RollABall : MonoBehaviour {
	public Vector3 tilt;
	public float speed;

	private float circ;
	private Vector3 previousPosition;

	public RollABall() {
		tilt = Vector3.zero;
	}

	public void Start() {
		circ = 2*Mathf.PI*collider.bounds.extents.x;
		previousPosition = transform.position;
	}

	public void Update () {
		// tilt calculation start
		tilt.x = Input.acceleration.y*-1;
		tilt.z = Input.acceleration.x;
		// tilt calculation end
	
		rigidbody.AddForce(tilt*speed*Time.deltaTime);
	}

	public void LateUpdate() {
		//Comput the current velocity
		var velocity = transform.position - previousPosition;
		// The angle is distance over circumference times 360: moving 0.5 units on a radius-0.5
		// ball, with a circumference of about 3.14, turns it about 57 degrees.
		velocity = new Vector3(velocity.z, 0, -velocity.x);
		//Rotate the ball around the perpendicular to its trajectory
		transform.Rotate(velocity / circ * 360, Space.World);
		//Store the current position
		previousPosition = transform.position;
	}
}
