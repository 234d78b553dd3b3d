/*
 * A flower trap that moves MainRole onto itself when something enters its trigger. It freezes
 * MainRole and plays the flower's closing clip. Once that clip ends and the contact lasts more
 * than 3 further seconds, it sends MainRole the ChangeBall message with m_FlowerType. It then
 * plays the opening clip and a sound on the main camera, and releases MainRole after that clip
 * ends. flower_Init rearms the trap.
 */
using System;
using UnityEngine;

[Serializable]
public class ChangeBall : MonoBehaviour
{
	public GameObject MainRole;

	public GameObject flower;

	public AudioClip Sound01;

	public GameObject m_particle;

	public AnimationClip[] aniClip;

	public int m_FlowerType;

	private GameObject m_Camera;

	private float nTime;

	private int AnimationIndex;

	public ChangeBall()
	{
		this.aniClip = new AnimationClip[2];
	}

	public virtual void Start()
	{
		this.flower_Init();
	}

	public virtual void flower_Init()
	{
		this.AnimationIndex = 0;
		this.flower.animation.clip = this.flower.animation.GetClip("fClose");
		this.flower.animation.Stop();
		this.m_Camera = GameObject.Find("Main Camera");
	}

	public virtual void Update()
	{
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		// AnimationIndex 1 means this flower has already opened, so new entries are ignored until
		// flower_Init resets it.
		if (this.AnimationIndex == 1)
		{
			return;
		}
		this.MainRole.transform.position = this.gameObject.transform.position;
		this.MainRole.rigidbody.isKinematic = true;
		this.flower.animation.Play();
		this.nTime = 0;
	}

	public virtual void OnTriggerStay(Collider other)
	{
		if (!this.flower.animation.isPlaying)
		{
			// The timer only runs while no clip is playing, so the 3-second wait starts after the
			// closing clip finishes.
			this.nTime += Time.deltaTime;
			if (this.AnimationIndex == 1)
			{
				this.MainRole.rigidbody.isKinematic = false;
			}
			else if (this.nTime > 3)
			{
				this.AnimationIndex = 1;
				this.MainRole.BroadcastMessage("ChangeBall", this.m_FlowerType);
				this.flower.animation.clip = this.flower.animation.GetClip("fOpen");
				this.flower.animation.Play();
				this.nTime = 0;
				// The sound is skipped if the camera is already playing audio.
				if (!this.m_Camera.audio.isPlaying)
				{
					this.m_Camera.audio.clip = this.Sound01;
					this.m_Camera.audio.Play();
				}
			}
		}
	}
}
