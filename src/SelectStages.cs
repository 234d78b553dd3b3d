/*
 * Sizes the stage buttons and the return button from the display resolution at start. Then, on
 * each left click, it checks the first stage button and the return button, and on a hit plays the
 * attached audio and loads a scene.
 */
using UnityEngine;

public class SelectStages : MonoBehaviour
{
	public GUITexture[] Stages = new GUITexture[15];
	public GUITexture MainMenu_btn;

	public float m_ScreenWidth;
	public float m_ScreenHeight;
	
	// Use this for initialization
	void Start ()
	{
		GUISize();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( Input.GetMouseButtonDown(0) )
		{
			if(Stages[0].HitTest(Input.mousePosition) ) 
			{
				audio.Play();
				Application.LoadLevel("Ball");
			}
			else if( MainMenu_btn.HitTest(Input.mousePosition)  )
			{
				audio.Play();
				Application.LoadLevel("RailBall");
			}
		}
	}
	
	/**
	 * 해상도 설정
	 */
	public void GUISize()
	{
		Vector3 resolution = new Vector3();
		int i;

		resolution.x = Screen.currentResolution.width; //실제 가로 픽셀
		resolution.y = Screen.currentResolution.height; //실제 세로 픽셀

		//GUISize

		m_ScreenWidth = resolution.x > resolution.y ? resolution.x : resolution.y;
		m_ScreenHeight = m_ScreenWidth == resolution.x ? resolution.y : resolution.x;

		// Only the first ten entries are sized; each gets 12.5% of the width and 16.7% of the
		// height, so 1280x800 gives 160x133.6.
		for(i = 0; i < 10; ++i)
		{
			//Stages
			Rect rect = Stages[i].pixelInset;
			rect.width = m_ScreenWidth * 0.125f;
			rect.height = m_ScreenHeight * 0.167f;
			Stages[i].pixelInset = rect;
		}
		//Return Button	
		Rect buttonRect = MainMenu_btn.pixelInset;
		buttonRect.width = m_ScreenWidth * 0.2f;
		buttonRect.height = m_ScreenHeight * 0.104f;
		MainMenu_btn.pixelInset = buttonRect;
	}
}
