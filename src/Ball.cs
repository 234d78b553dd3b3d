/*
 * Runs on a child of the rolling ball and caches its parent's rigidbody, transform and renderer.
 * Each frame it keeps a camera pivot and a shadow on the ball. It turns trigger contacts into
 * messages that are broadcast to the GM object. Ball types 0 to 2 set mass 40, 110 or 220 and the
 * matching texture, and each change is reported to GM. Start must run before ChangeBall, because
 * it fills the weights and cached components that ChangeBall uses.
 */
using System;
using UnityEngine;

[Serializable]
public class Ball : MonoBehaviour
{
	private GameObject GM;

	public AudioClip Sound01;

	public AudioClip Sound02;

	public GameObject m_BallShadow;

	public GameObject m_CameraCenter;

	public bool bMoving;

	private Rigidbody BallRigidbody;

	private Transform BallTransform;

	private Renderer BallRender;

	public int Status;

	private int[] m_Weight = new int[3];

	private int m_Index = 1;

	public Texture[] m_BallTexture;

	public Ball()
	{
		this.m_BallTexture = new Texture[3];
	}

	public virtual void Start()
	{
		this.GM = GameObject.Find("GM");
		// Physics, position and material come from the parent, so this script's object must be a
		// child of the ball body.
		this.BallRigidbody = this.gameObject.transform.parent.gameObject.rigidbody;
		this.BallTransform = this.gameObject.transform.parent.gameObject.transform;
		this.BallRender = this.gameObject.transform.parent.gameObject.renderer;
		this.m_Weight[0] = 40;
		this.m_Weight[1] = 110;
		this.m_Weight[2] = 220;
		// The ball starts as type 1, with mass 110 and the second texture.
		this.ChangeBall(1);
	}

	public virtual void Update()
	{
		Vector3 position = this.transform.position;
		this.m_CameraCenter.transform.position = position;
		this.m_BallShadow.transform.position = new Vector3(position.x, position.y + 0.2f, position.z);
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		// Tags are tested in order and only the first match acts. Reaching a target snaps the ball
		// onto it and freezes it before success is reported.
		if (other.collider.tag == "Target_Tag")
		{
			this.SetPosition(other.collider.transform.position);
			this.BallRigidbody.isKinematic = true;
			this.GM.BroadcastMessage("MissionSuccess");
		}
		else
		{
			if (other.collider.tag == "Flower_Tag")
			{
				GameObject flowerCube = GameObject.Find("flowerCube");
				print("flower....");
				flowerCube.BroadcastMessage("flower_Init");
				return;
			}
			if (other.collider.tag == "OutBound")
			{
				this.GM.BroadcastMessage("MissionLost");
				return;
			}
			if (other.collider.tag == "TRight_Tag")
			{
				// Turn codes sent to GM: forward 0, left 1, back 2, right 3.
				this.GM.BroadcastMessage("TurnCamera", 3);
				return;
			}
			if (other.collider.tag == "TLeft_Tag")
			{
				this.GM.BroadcastMessage("TurnCamera", 1);
				return;
			}
			if (other.collider.tag == "TForward_Tag")
			{
				this.GM.BroadcastMessage("TurnCamera", 0);
				return;
			}
			if (other.collider.tag == "TBack_Tag")
			{
				this.GM.BroadcastMessage("TurnCamera", 2);
				return;
			}
			if (other.collider.tag == "Teach01")
			{
				this.GM.BroadcastMessage("ChnageTeachImage", 0);
				return;
			}
			if (other.collider.tag == "Teach02")
			{
				this.GM.BroadcastMessage("ChnageTeachImage", 1);
				return;
			}
			if (other.collider.tag == "Teach03")
			{
				this.GM.BroadcastMessage("ChnageTeachImage", 2);
				return;
			}
			// The path sound starts only while Status is 0 and no clip is already playing, so
			// contacts do not restart it.
			if (other.collider.tag == "Path_Tag" && !this.audio.isPlaying && this.Status == 0)
			{
				this.audio.clip = this.Sound02;
				this.audio.Play();
				return;
			}
		}
	}

	/// <summary>
	/// Index must be 0 to 2 to stay within both the weight and texture arrays.
	/// </summary>
	public virtual void ChangeBall(int Index)
	{
		this.BallRigidbody.mass = this.m_Weight[Index];
		this.BallRender.material.SetTexture("_MainTex", this.m_BallTexture[Index]);
		this.GM.BroadcastMessage("Change_Current_BallStatus", Index);
		this.m_Index = Index;
	}

	public virtual void SetPosition(Vector3 pos)
	{
		// This clears the velocity and moves the body, then leaves it kinematic so physics no
		// longer moves it.
		this.BallRigidbody.isKinematic = false;
		this.BallRigidbody.velocity = Vector3.zero;
		this.BallTransform.position = pos;
		this.BallRigidbody.isKinematic = true;
	}
}
