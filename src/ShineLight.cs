/*
 * Drives a checkpoint. Until it is touched, a sprite turns to face the camera horizontally and
 * cycles a 16-frame sheet. The first trigger entry while the camera's audio is silent plays a
 * clip, hides the sprite, sends ChangeStartPos with this position to GM and switches to a pulsing
 * circle. Start finds the camera and GM by name, which Update and OnTriggerEnter depend on, then
 * Init restores the untouched state.
 */
using UnityEngine;

public class ShineLight : MonoBehaviour {

	public GameObject m_objLight;
	public AudioClip Sound01;
	public GameObject m_CircleLight;
	private Vector3 m_StartPos;
	private GameObject m_Camera;
	private bool bAppear = true;
	private float m_CurrentScale = 40;
	private float m_Scale = 10;
	private Color m_Color;
	private GameObject GM;
	// Use this for initialization
	void Start () {
		m_StartPos = gameObject.transform.position;

		m_Camera = GameObject.Find("Main Camera");
		GM = GameObject.Find("GM");
		Init();
	}
	// Update is called once per frame
	void Update () {
		// 주기
		if(bAppear == false) 
		{
			// The scale bounces between 10 and 40 at 10 units per second, clamping and reversing
			// at each end, so a full pulse takes six seconds.
			m_CurrentScale += m_Scale * Time.deltaTime;
			if(m_CurrentScale > 40) 
			{
				m_CurrentScale = 40;
				m_Scale = -10;
			}
			else if(m_CurrentScale < 10) 
			{
				m_CurrentScale = 10;
				m_Scale = +10;
			}
			
			Vector3 scale = m_CircleLight.transform.localScale;
			scale.x = m_CurrentScale;
			scale.z = m_CurrentScale;
			m_CircleLight.transform.localScale = scale;
			
			// Blue sweeps from 0.1 toward 1.0 once per second; at Time.time 2.35, tmp is 3.5 and
			// blue is 0.415.
			float tmp = Time.time*10;
			tmp %= 10;
			m_Color.b = 0.1f + (0.09f*tmp);
			m_CircleLight.renderer.materials[0].SetColor("_Color", m_Color);
			m_CircleLight.renderer.materials[1].SetColor("_Color", m_Color);
		}
		else
		{
			// AnimatedSprites ----------------------------
			int tilesX = 8;		// How many columns
			int tilesY = 2;		// How many rows
			float framesPerSecond = 10.0f;

			Vector3 pos = m_Camera.transform.position;
			// Using the checkpoint's own height for the look target keeps the sprite from tilting
			// up or down.
			pos.y = m_StartPos.y;
			m_objLight.transform.LookAt(pos, new Vector3(0,1,0));

			// Calculate index
			int index = (int)(Time.time * framesPerSecond);				
	
			// Repeat when exhausting all frames
			index = index % (tilesX * tilesY);			
	
			// Size of every tile
			Vector2 size = new Vector2 (1.0f / tilesX, 1.0f / tilesY);
	
			// split into horizontal and vertical index
			int uIndex = index % tilesX;
			// At 10 frames per second the index wraps every 1.6 seconds; index 11 gives column 3,
			// row 1, offset (0.375, 0).
			int vIndex = index / tilesX;
	
			// build offset
			// v coordinate is the bottom of the image in opengl so we need to invert.
			Vector2 offset = new Vector2 (size.x * uIndex, 1.0f - size.y - vIndex * size.y);
			
			m_objLight.renderer.material.SetTextureOffset ("_MainTex", offset);
			m_objLight.renderer.material.SetTextureScale  ("_MainTex", size);				
		}
	}
	
	/**
	 * 트리거 진입
	 */
	public void OnTriggerEnter(Collider other)
	{
		// 사운드 중이면 X
		if(m_Camera.audio.isPlaying == false && bAppear == true)
		{
			//sound
			m_Camera.audio.clip = Sound01;
			m_Camera.audio.Play();
			
			m_objLight.active = false;
			// The message goes to GM and its children; bAppear then blocks further triggers until
			// Init runs again.
			GM.BroadcastMessage("ChangeStartPos", transform.position);
			
			// 포즈			
			bAppear = false;	
		}
   	}
   	
	/**
	 * 초기 설정
	 */
	public void Init()
	{
		m_Color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		m_CurrentScale = 40;
		
		m_CircleLight.renderer.materials[0].SetColor("_Color", m_Color);
		m_CircleLight.renderer.materials[1].SetColor("_Color", m_Color);
		Vector3 scale = m_CircleLight.transform.localScale;
		scale.x = m_CurrentScale;
		scale.z = m_CurrentScale;
		m_CircleLight.transform.localScale = scale;
		
		bAppear = true;
		m_objLight.active = true;
	}
}
