/*
 * Restarts the object's default animation whenever it stops, so it loops.
 */
using System;
using UnityEngine;

[Serializable]
public class Butterfly : MonoBehaviour
{
	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		if (!this.gameObject.animation.isPlaying)
		{
			this.gameObject.animation.Play();
		}
	}
}
