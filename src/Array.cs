/*
 * Cycles this object's material through a 4-by-3 sprite sheet at 10 frames per second by setting
 * the main texture's scale and offset.
 */
using System;
using UnityEngine;

[Serializable]
public class Array : MonoBehaviour
{
	public GameObject m_Camera;

	private Vector3 m_StartPos;

	public virtual void Start()
	{
		this.m_StartPos = this.gameObject.transform.position;
	}

	public virtual void Update()
	{
		int columns = 4;
		int rows = 3;
		float framesPerSecond = 10f;
		int frame = (int)(Time.time * framesPerSecond);
		frame %= columns * rows;
		Vector2 size = new Vector2(1f / columns, 1f / rows);
		int column = frame % columns;
		int row = frame / columns;
		// Rows count from the top: frame 5 gives column 1, row 1, offset (0.25, 0.333).
		Vector2 offset = new Vector2(column * size.x, 1f - size.y - row * size.y);
		this.renderer.material.SetTextureOffset("_MainTex", offset);
		this.renderer.material.SetTextureScale("_MainTex", size);
	}
}
