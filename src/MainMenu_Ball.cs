/*
 * Runs the main menu. Taps on the start or exit textures load the Ball level or quit. A tap whose
 * ray hits an object named Ball puts m_Ball back at a fixed spot. Every frame, device tilt pushes
 * m_Ball.
 */
using System;
using UnityEngine;

[Serializable]
public class MainMenu_Ball : MonoBehaviour
{
	public GUITexture Start_btn;

	public GUITexture Exit_btn;

	public GameObject m_Ball;

	public Vector3 g;

	private RaycastHit[] hits;

	private RaycastHit hit;

	public virtual void Start()
	{
		// -1 keeps the screen from dimming while the menu runs.
		Screen.sleepTimeout = -1;
	}

	public virtual void Update()
	{
		int i = 0;
		if (Input.GetMouseButtonDown(0))
		{
			if (this.Start_btn.HitTest(Input.mousePosition))
			{
				Application.LoadLevel("Ball");
				this.audio.Play();
			}
			else if (this.Exit_btn.HitTest(Input.mousePosition))
			{
				this.audio.Play();
				Application.Quit();
			}
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// The ray starts at the main camera and runs along the tap direction for up to 20
			// units.
			this.hits = Physics.RaycastAll(Camera.mainCamera.transform.position, ray.direction, 20);
			if (this.hits.Length > 0)
			{
				i = 0;
				while (i < this.hits.Length)
				{
					this.hit = this.hits[i];
					if (this.hit.collider.name == "Ball")
					{
						this.m_Ball.transform.position = new Vector3(-4.19f, 3.375f, 1.84f);
					}
					i++;
				}
			}
		}
		// Device axes are remapped to world axes, and the resulting force is scaled by 10000.
		this.g.x = -Input.acceleration.y;
		this.g.y = Input.acceleration.z;
		this.g.z = Input.acceleration.x;
		this.m_Ball.rigidbody.AddForce(this.g * 10000, ForceMode.Force);
	}

	public virtual void OnGUI()
	{
	}
}
