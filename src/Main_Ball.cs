/*
 * Runs a tilt-controlled ball game from one component: a stage-select screen, stage play with
 * checkpoints and three tries, and a scored result screen, all drawn with GUITextures. Update
 * dispatches on the integer GameStatus. On the frame a mouse button goes down it routes the tap to
 * the handler for the current screen; on other frames it advances the ongoing state, such as play
 * physics, the win camera show, the fall delay or the score count-up. The Show*Menu methods both
 * toggle textures and set GameStatus, so the order in which they are called decides the final
 * state. Unlock progress, best scores and star counts persist in PlayerPrefs, while checkpoint,
 * tries and camera state live in fields reset by RestartStatus and Init.
 */
using System;
using UnityEngine;

[Serializable]
public class Main_Ball : MonoBehaviour {
    #region // Variables

        public float ForceFactor = 80.0f;

        #region //GameObjects
        public GameObject m_objBean;
        #endregion

        #region //GUIObjects

            #region //PauseMenu
            public GUITexture Restart;
            public GUITexture PauseMenu;
            public GUITexture PauseMenu_BackMenu;
            public GUITexture PauseMenu_Replay;
            public GUITexture PauseMenu_Restart;
            #endregion

            #region //Game Status
            public GUITexture StartGamebtn;
            public GUITexture GStatus_DropDown;
            public GUITexture GStatus_Camera;
            public GUITexture GStatus_Pause;
            public GUITexture GStatus_Time;
            public GUITexture GStatus_Seed01;
            public GUITexture GStatus_Seed02;
            public GUITexture GStatus_Level01;
            public GUITexture GStatus_Level_Sub;
            public GUITexture GStatus_Level02;
            public GUITexture GStatus_Info;
            #endregion

                #region //Ball Shadow
                public GameObject m_BallShadow;
                #endregion

            #region //Mission complete
            public GUITexture Mission;
            public GUITexture Mission_ReTry;
            public GUITexture Mission_NextLevel;
            public GUITexture Mission_MMenu;
            public GUITexture Mission_Success;
            public GUITexture Mission_Failure;
            public GUITexture Mission_HScore;
            public GUITexture Mission_Score;
            /// <summary>
            /// Four digit slots each, index 0 leftmost; Mission_H shows the stored best score and
            /// Mission_N the count-up of the current score.
            /// </summary>
            public GUITexture [] Mission_N = new GUITexture[4];
            public GUITexture [] Mission_H = new GUITexture[4];
            /// <summary>
            /// Result stars, grown from zero size to full size one after another by
            /// SubGameResultOperateAnimation.
            /// </summary>
            public GUITexture [] Mission_Star = new GUITexture[3];
            public GUITexture Mission_Level01;
            public GUITexture Mission_Level_Sub;
            public GUITexture Mission_Level02;
            #endregion
        #endregion

        #region //Screen GUI
        public GameObject m_BallController;

        public GUITexture m_AnimGUI;

        public GUITexture Info;
        #endregion

        #region //Camera
        public GameObject m_Camera;
        public GameObject m_CameraCenter;
        #endregion

        #region //MainRole
        public GameObject MainRole;
        #endregion         

        #region //StageMenu
        public GUITexture StagesMenu;
        /// <summary>
        /// Stages[0..9] are stage buttons, Stages[10] supplies the locked-stage texture (copied in
        /// Start), and Stages[11] is a separate button hit-tested in SubStageMenu.
        /// </summary>
        public GUITexture [] Stages = new GUITexture[20];
        /// <summary>
        /// SelectStage uses only the first MaxNumIndex entries, and each scene needs children named
        /// End_Pos and Start_Pos.
        /// </summary>
        public GameObject [] m_Scene = new GameObject[20];
        public GameObject [] m_Billboard = new GameObject[5];
        public Texture[]    m_TeachImage = new Texture[3];
        /// <summary>
        /// Digit textures indexed by digit value 0 to 9, used for level numbers, result scores and
        /// the timer.
        /// </summary>
        public Texture []  m_NumFont = new Texture[10];
        /// <summary>
        /// Index 0 is drawn for an earned star and index 1 for an unearned one on the stage menu.
        /// </summary>
        public Texture []  m_StarTexture = new Texture[2];
        /// <summary>
        /// Seconds of play in the current stage attempt: accumulated in SubPlayGameNow, cleared
        /// only by RestartStatus, so it keeps running across respawns after a fall, and subtracted
        /// from the score.
        /// </summary>
        public float      m_GameTime = 0;        
        #endregion

        public Texture [] m_BallTexture = new Texture[3];
        public AudioClip  m_ClickSound;

        #region //Sound Effect
        /// <summary>
        /// Index 0 plays when a run starts, index 1 when the ball falls off.
        /// </summary>
        public AudioClip [] m_SoundEffect = new AudioClip[10];
        /// <summary>
        /// Index 1 plays during a run (Init), index 2 after success (MissionSuccess).
        /// </summary>
        public AudioClip [] m_BgMusic = new AudioClip[3];
        #endregion


        /// <summary>
        /// Number of playable stages; bounds scene activation, the stage menu, Next Level and
        /// unlocking.
        /// </summary>
        private int        MaxNumIndex = 3;        
        private GameObject StartPos;
        private GameObject EndPos;

        private float      theta = 0;
        private float      phi = 0;
        private Vector3    g;

        private float      x, y, z;

        private float      turnAngle = 0.0f;
        private float      RotateSpeed = 1.0f;
        private float      speed = 120.0f;

        #region // Camera Controller
        /// <summary>
        /// Degrees per second of a camera quarter turn, so each turn takes 90 / 120 = 0.75 s.
        /// </summary>
        private float      RotatedSpeed = 120.0f;
        private Vector3    dir = Vector3.zero;
        private Vector3    look;

        private float      sita = 0.0f, beta = 0.0f;
        private Vector3    ScreenPos;
        private Vector3    CurrentRotation;

        private float      Basedsita;
        private float      Basedbeta;

        private Transform  BallTransform;
        private Rigidbody  BallRigidbody;        

        private string     m_Info = "None Touch";
        private bool       bPause = false;
        
        private float []   AngArray = new float[10];
        private int        AngIndex = 0;
        #endregion        

        /// <summary>
        /// Codes as handled by Update: 0 waiting for Start, 1 pause menu, 2 playing, 3 result
        /// screen, 4 stage menu, 5 win camera show, 6 fall delay, 7 teach image shown.
        /// </summary>
        private int        GameStatus;
        private GameObject CurrentScene;

        /// <summary>
        /// Zero-based stage being played; CurrentMaxIndex is the count of unlocked stages, so stage
        /// i is playable when i &lt; CurrentMaxIndex.
        /// </summary>
        private int        CurrentIndex;
        private int        CurrentMaxIndex;        

        #region // Camera Additional Info
        /// <summary>
        /// Committed yaw of the camera pivot in degrees; changes by exactly 90 per finished turn
        /// and is never wrapped.
        /// </summary>
        private float      m_CameraCenter_Ang = 0.0f;
        private Vector3    m_CameraDirect = new Vector3();
        /// <summary>
        /// True while a quarter turn of the camera pivot is in progress.
        /// </summary>
        private bool       m_bCameraMove;
        private float      m_CameraStayTime;

        private float      m_CameraDistance = 1.0f;
        private float      m_CameraCurrentDistance;
        private float      m_InitCameraDistance;
        #endregion

        #region // Mouse Status
        private Vector3    m_MouseStartPos;
        private bool       m_bMouseClick = false;
        private float      m_ScreenWidth;
        private float      m_ScreenHeight;
        #endregion

        /// <summary>
        /// Degrees turned so far in the current quarter turn, from 0 up to just over 90.
        /// </summary>
        private float      m_CurrentCameraCenter_Ang = 0;

        /// <summary>
        /// Direction of the current quarter turn, +1 or -1.
        /// </summary>
        private int        m_RotatedDirect = 1;
        /// <summary>
        /// Which of the four 90-degree views is current, 0 to 3 with wrap-around; selects the
        /// tilt-to-world mapping in SubPlayGameNow.
        /// </summary>
        private int        m_ScreenDirect = 0;
        private bool       Adjust = true;

        private int        nTime;
        private int        m_FireIndex;

        private int        m_TimePosX = 0;
        private int        m_TimePosY = 0;

        /// <summary>
        /// Set by the camera button; while true the camera rises when the mouse is held and sinks
        /// back when released.
        /// </summary>
        private bool       m_bCameraMoveUp = false;

        /// <summary>
        /// Textures of Stages[0..10] taken at Start, so stage buttons can get their own image back
        /// after showing the locked one.
        /// </summary>
        private Texture [] m_StageTexture = new Texture[11];
        /// <summary>
        /// Seconds counter shared by SubWin and DropDownState; each resets it when it finishes, and
        /// Init clears it.
        /// </summary>
        private float      RTime = 0.0f;

        /// <summary>
        /// Respawn point: the stage start, moved by ChangeStartPos when a checkpoint is reached.
        /// </summary>
        private Vector3    m_CurrentStartPos;
        
        /// <summary>
        /// Multiplier on the per-frame move vector; the w key gives 0.3 * 1000 = 300 along world
        /// +x.
        /// </summary>
        private int        m_BallForce = 1000;

        private bool       m_bMissionSuccess;
        private bool       m_bAssignAng = false;
        private int        m_AssignScreenDirect;

        private AudioSource m_BackgroundMusic;

        /// <summary>
        /// Best score and best star count per stage, loaded from and saved to PlayerPrefs; the
        /// shown code touches only the first ten entries.
        /// </summary>
        private int []     m_Score = new int[20];
        private int []     m_StarNum = new int[20];

        private int        m_StageScore = 0;
        private int        m_CurrentScore = 0;

        private int        m_ResultPosX = 0;
        private int        m_ResultPosY = 0;

        private float      m_StarWidth = 0;
        private float      m_StarHeight = 0;
        private int        m_StarIndex = 0;

        #region //For Bullet
        /// <summary>
        /// m_CP_BallStatus is the ball type used on respawn; m_Current_BallStatus is the type now,
        /// promoted to the respawn type by ChangeStartPos.
        /// </summary>
        private int        m_CP_BallStatus = 0;
        private int        m_Current_BallStatus = 1;
        #endregion

        /// <summary>
        /// Tries left in this stage attempt: 3 after RestartStatus, lowered by MissionLost, and
        /// worth 100 points each on success.
        /// </summary>
        private int        m_SeedNum;
        /// <summary>
        /// Count of active CheckPoint_Tag objects taken in RestartStatus; the score grants 200 s
        /// per section, and there are checkpoints + 1 sections.
        /// </summary>
        private int        m_CheckPointNum = 0;

        #region //Store Current Star Number By Use CheckPoint
        private int        m_CurrentStarNum = 0;
        #endregion

        #region //For DropDown
        public  ParticleSystem   m_objParticle;
        /// <summary>
        /// Ball velocity saved when a teach image freezes the ball, restored by SubInfoMenu.
        /// </summary>
        private Vector3          m_CurrentVelocity;
        #endregion

        #region // Store the Gui Position And Size
        /// <summary>
        /// Three star icons per stage button: entries 3*i to 3*i+2 belong to stage i.
        /// </summary>
        public GUITexture[] m_StarGUI = new GUITexture[30];
        #endregion

        /// <summary>
        /// Set to 1 once a teach image has been shown in this attempt; RestartStatus clears it but
        /// Init does not, so respawns do not repeat images.
        /// </summary>
        private int [] m_HelpInfo = new int[10];
    #endregion

    #region // Start

        /// <summary>
        /// Caches the ball's components and this object's AudioSource, then builds the GUI in
        /// order: InitData, then GUISize (which needs the screen sizes set just above), then the
        /// stage menu, which sets GameStatus to 4.
        /// </summary>
        public virtual void Start()
        {
            BallTransform = MainRole.transform;
            BallRigidbody = MainRole.rigidbody;
            m_BackgroundMusic = audio;

            var resolution = Screen.currentResolution;

            // Takes the larger side as width so the layout is landscape in either orientation;
            // 720x1280 gives width 1280 and height 720.
            m_ScreenWidth = resolution.width > resolution.height ? resolution.width : resolution.height;
            m_ScreenHeight = m_ScreenWidth == resolution.width ? resolution.height : resolution.width;

            // Entry 10 holds the locked-stage image reused by ShowStagesMenu.
            for (var i = 0; i < 11; i++) m_StageTexture[i] = Stages[i].texture;

            InitData();
            GUISize();
            ShowStagesMenu(true);
        }

    #endregion

    #region // Init Data

        /// <summary>
        /// Loads unlock progress and per-stage bests from PlayerPrefs and makes sure at least one
        /// stage is unlocked.
        /// </summary>
        public virtual void InitData()
        {
            CurrentMaxIndex = PlayerPrefs.GetInt("CurrentMaxIndex");

            if (CurrentMaxIndex != null)
            {
                // PlayerPrefs.GetInt returns 0 for a missing key, so a first run lands here and
                // unlocks stage 0 only.
                if (CurrentMaxIndex <= 0)
                {
                    PlayerPrefs.SetInt("CurrentMaxIndex", 1);
                    CurrentMaxIndex = 1;
                    PlayerPrefs.Save();
                }

                for (var i = 0; i < 10; i++)
                {
                    // Builds a two-digit key suffix; i = 7 gives first 0 and last 7, so the keys
                    // are Score_07 and StarNum_07, the same form used when saving in
                    // ShowGameResultMenu.
                    var first = Mathf.FloorToInt(i / 10);
                    var last = i % 10;

                    var index = string.Empty + first + last;

                    m_Score[ i ] = PlayerPrefs.GetInt("Score_" + index);
                    m_StarNum[i] = PlayerPrefs.GetInt("StarNum_" + index);
                }
            }

            else
            {
                PlayerPrefs.SetInt("CurrentMaxIndex", 1);
                CurrentMaxIndex = 1;

                for (var i = 0; i < 10; i++)
                {
                    var first = Mathf.FloorToInt(i / 10);
                    var last = i % 10;

                    var index = string.Empty + first + last;

                    PlayerPrefs.SetInt("Score_" + index, 0);
                    PlayerPrefs.SetInt("StarNum_" + index, 0);

                    m_Score[i] = 0;
                    m_StarNum[i] = 0;
                }

                PlayerPrefs.Save();
            }
        }

    #endregion

    #region // Select Stage

        /// <summary>
        /// Activates scene index and deactivates the other MaxNumIndex-1 scenes, takes its start
        /// and end markers, then resets the attempt. The deactivation must come before
        /// RestartStatus, because GameObject.FindGameObjectsWithTag only returns active objects, so
        /// only this stage's checkpoints are counted.
        /// </summary>
        public virtual void SelectStage(int index)
        {
            for (var i = 0; i < MaxNumIndex; i++)
            {
                if (i != index)
                {
                    m_Scene[i].SetActiveRecursively(false);
                }

                else
                {
                    m_Scene[i].SetActiveRecursively(true);
                }
            }

            CurrentScene = m_Scene[index];

            EndPos = CurrentScene.transform.FindChild("End_Pos").gameObject;
            StartPos = CurrentScene.transform.FindChild("Start_Pos").gameObject;

            // The m_objBean object is placed at End_Pos; its animation is rewound by Init and
            // played by MissionSuccess.
            m_objBean.transform.position = EndPos.transform.position;
            m_CurrentStartPos = StartPos.transform.position;

            RestartStatus();            
            StartGamebtn.enabled = true;

            // The level number is shown 1-based from a single digit texture: index 0 shows
            // m_NumFont[1], so index + 1 must stay at most 9.
            GStatus_Level02.texture = m_NumFont[index+1];
        }
    #endregion

    #region // Initialize the GUI Size

        /// <summary>
        /// Sets the width and height of each GUITexture's pixelInset as fractions of the landscape
        /// screen from Start, leaving the authored x and y as they are. On 1280x720 the pause menu
        /// buttons become 192x180 px and the stage buttons 160x120 px.
        /// </summary>
        public virtual void GUISize()
        {
            Rect inset;

            #region // Pause Menu

                #region // Back Menu

                inset = PauseMenu_BackMenu.pixelInset;
                inset.width = m_ScreenWidth * 0.15f;
                inset.height = m_ScreenHeight * 0.25f;
                PauseMenu_BackMenu.pixelInset = inset;

                #endregion

                #region // Replay Menu

                inset = PauseMenu_Replay.pixelInset;
                inset.width = m_ScreenWidth * 0.15f;
                inset.height = m_ScreenHeight * 0.25f;
                PauseMenu_Replay.pixelInset = inset;

                #endregion

                #region // Restart Menu

                inset = PauseMenu_Restart.pixelInset;
                inset.width = m_ScreenWidth * 0.15f;
                inset.height = m_ScreenHeight * 0.25f;
                PauseMenu_Restart.pixelInset = inset;
                #endregion
            #endregion

            #region // GameStatus

                #region // Game Pause

                inset = GStatus_Pause.pixelInset;
                inset.width = m_ScreenWidth * 0.1f;
                inset.height = m_ScreenHeight * 0.167f;
                GStatus_Pause.pixelInset = inset;
                #endregion

                #region // Game Time

                inset = GStatus_Time.pixelInset;
                inset.width = m_ScreenWidth * 0.1f;
                inset.height = m_ScreenHeight * 0.167f;
                GStatus_Time.pixelInset = inset;
                #endregion

                #region // Game Camera

                inset = GStatus_Camera.pixelInset;
                inset.width = m_ScreenWidth * 0.1f;
                inset.height = m_ScreenHeight * 0.167f;
                GStatus_Camera.pixelInset = inset;
                #endregion
                
                #region // Seed

                #region // Seed 01
                inset = GStatus_Seed01.pixelInset;
                inset.width = m_ScreenWidth * 0.075f;
                inset.height = m_ScreenHeight * 0.125f;
                GStatus_Seed01.pixelInset = inset;
                #endregion

                #region // Seed 02
                inset = GStatus_Seed02.pixelInset;
                inset.width = m_ScreenWidth * 0.075f;
                inset.height = m_ScreenHeight * 0.125f;
                GStatus_Seed02.pixelInset = inset;
                #endregion

                #endregion

                #region // DropDown
                inset = GStatus_DropDown.pixelInset;
                inset.width = m_ScreenWidth * 0.5f;
                inset.height = m_ScreenHeight * 0.25f;
                GStatus_DropDown.pixelInset = inset;
                #endregion

                #region // Start Game
                inset = StartGamebtn.pixelInset;
                inset.width = m_ScreenWidth * 0.5f;
                inset.height = m_ScreenHeight * 0.25f;
                StartGamebtn.pixelInset = inset;
                #endregion

                #region // Stage

                #region // Stage 01
                inset = GStatus_Level01.pixelInset;
                inset.width = m_ScreenWidth * 0.04f;
                inset.height = m_ScreenHeight * 0.067f;
                GStatus_Level01.pixelInset = inset;
                #endregion

                #region // Stage 02
                inset = GStatus_Level02.pixelInset;
                inset.width = m_ScreenWidth * 0.04f;
                inset.height = m_ScreenHeight * 0.067f;
                GStatus_Level02.pixelInset = inset;
                #endregion

                #region // Stage Sub
                inset = GStatus_Level_Sub.pixelInset;
                inset.width = m_ScreenWidth * 0.04f;
                inset.height = m_ScreenHeight * 0.067f;
                GStatus_Level_Sub.pixelInset = inset;
                #endregion

                #endregion

                #region // Informatiom
                inset = GStatus_Info.pixelInset;
                inset.width = m_ScreenWidth * 0.625f;
                inset.height = m_ScreenHeight * 0.52f;
                GStatus_Info.pixelInset = inset;
                #endregion

            #endregion

            #region // Mission

                #region // Mission MMenu 

                inset = Mission_MMenu.pixelInset;
                inset.width = m_ScreenWidth * 0.125f;
                inset.height = m_ScreenHeight * 0.208f;
                Mission_MMenu.pixelInset = inset;
                    
                #endregion

                #region // Mission Next Level

                inset = Mission_NextLevel.pixelInset;
                inset.width = m_ScreenWidth * 0.125f;
                inset.height = m_ScreenHeight * 0.208f;
                Mission_NextLevel.pixelInset = inset;


                #endregion

                #region // Mission Retry

                inset = Mission_ReTry.pixelInset;
                inset.width = m_ScreenWidth * 0.125f;
                inset.height = m_ScreenHeight * 0.208f;
                Mission_ReTry.pixelInset = inset;

                #endregion

                #region // Mission Success

                inset = Mission_Success.pixelInset;
                inset.width = m_ScreenWidth * 0.375f;
                inset.height = m_ScreenHeight * 0.208f;
                Mission_Success.pixelInset = inset;

                #endregion

                #region // Mission Failure

                inset = Mission_Failure.pixelInset;
                inset.width = m_ScreenWidth * 0.375f;
                inset.height = m_ScreenHeight * 0.208f;
                Mission_Failure.pixelInset = inset;

                #endregion

                #region // Mission Score

                inset = Mission_Score.pixelInset;
                inset.width = m_ScreenWidth * 0.15f;
                inset.height = m_ScreenHeight * 0.125f;
                Mission_Score.pixelInset = inset;

                #endregion

                #region // Mission HScore

                inset = Mission_HScore.pixelInset;
                inset.width = m_ScreenWidth * 0.15f;
                inset.height = m_ScreenHeight * 0.125f;
                Mission_HScore.pixelInset = inset;

                #endregion

                #region // Mission Level

                #region // Mission Level01
                inset = Mission_Level01.pixelInset;
                inset.width = m_ScreenWidth * 0.04f;
                inset.height = m_ScreenHeight * 0.067f;
                Mission_Level01.pixelInset = inset;

                #endregion

                #region // Mission Level02
                inset = Mission_Level02.pixelInset;
                inset.width = m_ScreenWidth * 0.04f;
                inset.height = m_ScreenHeight * 0.067f;
                Mission_Level02.pixelInset = inset;
                #endregion

                #region // Mission Level_Sub
                inset = Mission_Level_Sub.pixelInset;
                inset.width = m_ScreenWidth * 0.04f;
                inset.height = m_ScreenHeight * 0.067f;
                Mission_Level_Sub.pixelInset = inset;
                #endregion

                #endregion

            #endregion

            // 3 * 10 covers three stars for each of ten stage buttons, matching m_StarGUI's
            // length.
            for (var i = 0; i < 3 * 10; i++)
            {
                inset = m_StarGUI[i].pixelInset;
                inset.width = m_ScreenWidth * 0.04f;
                inset.height = m_ScreenHeight * 0.067f;
                m_StarGUI[i].pixelInset = inset;
            }

            for (var i = 0; i < 3; i++)
            {
                inset = Mission_Star[i].pixelInset;
                // 0.125 by 0.208 is the same full-size fraction that the star growth animation
                // clamps to.
                inset.width = m_ScreenWidth * 0.125f;
                inset.height = m_ScreenHeight * 0.208f;
                Mission_Star[i].pixelInset = inset;
            }

            for (var i = 0; i < 4; i++)
            {
                inset = Mission_N[i].pixelInset;
                inset.width = m_ScreenWidth * 0.04f;
                inset.height = m_ScreenHeight * 0.08f;
                Mission_N[i].pixelInset = inset;

                inset = Mission_H[i].pixelInset;
                inset.width = m_ScreenWidth * 0.04f;
                inset.height = m_ScreenHeight * 0.08f;
                Mission_H[i].pixelInset = inset;
            }

            m_ResultPosX = (int)(m_ScreenWidth / 2);
            m_ResultPosY = (int)(m_ScreenHeight / 2);
                        
            for (var i = 0; i < 10; i++)
            {
                inset = Stages[i].pixelInset;
                inset.width = m_ScreenWidth * 0.125f;
                inset.height = m_ScreenHeight * 0.167f;
                Stages[i].pixelInset = inset;
            }

            inset = Stages[11].pixelInset;
            inset.width = m_ScreenWidth * 0.25f;
            inset.height = m_ScreenHeight * 0.146f;
            Stages[11].pixelInset = inset;
            
        }

    #endregion            

    #region // Show Menu

        #region // User Define Show Menu

            #region //ShowGameStatusMenu

            /// <summary>
            /// Toggles the in-play HUD; the teach image is always hidden here. Seed icons show
            /// tries left: 3 shows both, 2 shows Seed01 only, 1 shows neither.
            /// </summary>
            public virtual void ShowGameStatusMenu(bool bShow)
            {
                GStatus_Camera.enabled = bShow;                
                GStatus_Time.enabled = bShow;

                GStatus_Pause.enabled = bShow;

                GStatus_Level01.enabled = bShow;
                GStatus_Level02.enabled = bShow;
                GStatus_Level_Sub.enabled = bShow;

                GStatus_Info.enabled = false;

                if (bShow == false)
                {
                    GStatus_Seed01.enabled = bShow;
                    GStatus_Seed02.enabled = bShow;
                }


                else
                {
                    if (m_SeedNum == 3)
                    {
                        GStatus_Seed01.enabled = bShow;
                        GStatus_Seed02.enabled = bShow;
                    }

                    if (m_SeedNum == 2)
                    {
                        GStatus_Seed01.enabled = bShow;
                        GStatus_Seed02.enabled = false;
                    }

                    if (m_SeedNum == 1)
                    {
                        GStatus_Seed01.enabled = false;
                        GStatus_Seed02.enabled = false;
                    }                    
                }
            }

            #endregion

            #region //Pause Menu

                /// <summary>
                /// Opening freezes the ball through isKinematic and sets status 1. Closing sets
                /// status 0 and shows Start, so the ball stays frozen until SubInitGameData
                /// releases it, and that path first runs Init, which reframes the camera and
                /// broadcasts SetPosition with the respawn point.
                /// </summary>
                public virtual void ShowPauseMenu(bool bShow)
                {
                    PauseMenu.enabled = bShow;

                    PauseMenu_BackMenu.enabled = bShow;
                    PauseMenu_Restart.enabled = bShow;
                    PauseMenu_Replay.enabled = bShow;

                    if (bShow)
                    {
                        GameStatus = 1;

                        MainRole.rigidbody.isKinematic = true;
                        ShowGameStatusMenu(false);
                    }

                    else
                    {
                        GameStatus = 0;
                        StartGamebtn.enabled = true;

                        ShowGameStatusMenu(true);
                    }
                }

            #endregion
                
            #region //GameResult Menu

                /// <summary>
                /// Shows or hides the result screen. When shown after success it computes the stage
                /// score and stars, saves a new best, and prepares the digit and star GUIs that
                /// SubGameResultOperateAnimation then fills in. Status is 3 while shown and 0 after
                /// hiding, with the ball frozen while shown.
                /// </summary>
                public virtual void ShowGameResultMenu(bool bShow)
                {
                    m_StarWidth = 0;
                    m_StarHeight = 0;

                    Mission.enabled = bShow;
                    Mission_ReTry.enabled = bShow;

                    if (bShow)
                    {
                        // Next Level appears after success or when replaying a stage below the
                        // highest unlocked one, but never on the last stage.
                        if (m_bMissionSuccess || CurrentIndex < CurrentMaxIndex - 1)
                        {
                            if (CurrentIndex != MaxNumIndex - 1)
                            {
                                Mission_NextLevel.enabled = bShow;
                            }

                            else
                            {
                                Mission_NextLevel.enabled = false;
                            }
                        }

                        else
                        {
                            Mission_NextLevel.enabled = false;
                        }
                    }

                    else
                    {
                        Mission_NextLevel.enabled = false;
                    }

                    Mission_MMenu.enabled = bShow;

                    // Both banners follow bShow here, and the success or failure branch below then
                    // turns off the wrong one, so this order matters.
                    Mission_Success.enabled = bShow;
                    Mission_Failure.enabled = bShow;

                    Mission_HScore.enabled = bShow;
                    Mission_Score.enabled = bShow;

                    Mission_Level01.enabled = bShow;
                    Mission_Level02.enabled = bShow;
                    Mission_Level_Sub.enabled = bShow;

                    Mission_Level02.texture = m_NumFont[CurrentIndex + 1];

                    // Starts as the stored best and is replaced below only when the new score
                    // beats it.
                    var num = m_Score[CurrentIndex];

                    if (m_bMissionSuccess)
                    {
                        Mission_Success.enabled = bShow;
                        Mission_Failure.enabled = false;

                        // Stars are enabled at zero size so the animation can grow them.
                        for (var i = 0; i < 3; i++)
                        {
                            Mission_Star[i].enabled = bShow;

                            var inset = Mission_Star[i].pixelInset;

                            inset.width = 0;
                            inset.height = 0;

                            Mission_Star[i].pixelInset = inset;
                        }



                        if (bShow)
                        {                            
                            // The time budget is 200 s per section: 2 checkpoints and 100 s give
                            // 600 - 100 = 500, and any run over budget is clamped to 0.
                            var calcScore = (int)(200 * (m_CheckPointNum + 1) - m_GameTime);
                            if (calcScore < 0) calcScore = 0;
                                                        
                            var seedScore = m_SeedNum * 100;

                            // Each try left adds 100 and the sum is tripled: (500 + 3 * 100) * 3 =
                            // 2400.
                            m_StageScore = (calcScore + seedScore) * 3;

                            // Stars come from budget left per section: 500 / 3 = 166 gives 3
                            // stars; below 90 gives none, 90 to 114 one, 115 to 144 two.
                            var scorePerSection = calcScore / (m_CheckPointNum + 1);

                            var star_num = 0;

                            if (scorePerSection >= 90 && scorePerSection < 115)
                                star_num = 1;

                            else if (scorePerSection >= 115 && scorePerSection < 145)
                                star_num = 2;

                            else if (scorePerSection >= 145)
                                star_num = 3;

                            m_CurrentStarNum = star_num;

                            // Only a strictly higher score is stored, and the star count is saved
                            // with it, so more stars with a lower score are not kept.
                            if (m_StageScore > m_Score[CurrentIndex])
                            {
                                m_Score[CurrentIndex] = m_StageScore;
                                m_StarNum[CurrentIndex] = star_num;
                                num = m_StageScore;

                                var first = Mathf.FloorToInt(CurrentIndex / 10);
                                var last = CurrentIndex % 10;

                                var index = string.Empty + first + last;

                                PlayerPrefs.SetInt("Score_" + index, m_StageScore);
                                PlayerPrefs.SetInt("StarNum_" + index, star_num);

                                PlayerPrefs.Save();
                            }
                        }
                    }

                    else
                    {
                        for (var i = 0; i < 3; i++)
                        {
                            Mission_Star[i].enabled = bShow;

                            var inset = Mission_Star[i].pixelInset;

                            inset.width = 0;
                            inset.height = 0;

                            Mission_Star[i].pixelInset = inset;
                        }

                        Mission_Success.enabled = false;
                        Mission_Failure.enabled = bShow;
                    }

                    // Fills best-score digits right to left: 2400 gives Mission_H[3]=0, [2]=0,
                    // [1]=4, [0]=2, and only the last four digits of larger scores show. Mission_N
                    // is set to zeros for the count-up.
                    for (var i = 0; i < 4; i++)
                    {
                        Mission_N[i].enabled = bShow;
                        Mission_H[i].enabled = bShow;

                        if (bShow)
                        {
                            var digit = num % 10;
                            num = Mathf.FloorToInt(num/10);
                            Mission_H[3 - i].texture = m_NumFont[digit];
                            Mission_N[i].texture = m_NumFont[0];
                        }
                    }

                    // The count-up restarts from 0 each time the screen opens.
                    m_CurrentScore = 0;
                    if (bShow)
                    {
                        GameStatus = 3;

                        MainRole.rigidbody.isKinematic = true;
                    }

                    else
                    {
                        GameStatus = 0;

                        StartGamebtn.enabled = true;                        
                    }
                }

            #endregion
                
            #region //StageSelect Menu

                /// <summary>
                /// Lays out the stage grid. Slots below MaxNumIndex show the stage button: unlocked
                /// ones get their own image and three stars, with m_StarNum[i] of them earned, and
                /// locked ones get the locked image with stars hidden. Slots past MaxNumIndex only
                /// get their stars hidden. Showing sets status 4 and freezes the ball; hiding sets
                /// status 0, runs Init and shows Start.
                /// </summary>
                public virtual void ShowStagesMenu(bool bShow)
                {
                    StagesMenu.enabled = bShow;

                    var viewIndex = 0;
                    for (var i = 0; i < 10; i++)
                    {
                        if (i < MaxNumIndex)
                        {
                            Stages[i].enabled = bShow;

                            m_StarGUI[viewIndex + 0].enabled = bShow;
                            m_StarGUI[viewIndex + 1].enabled = bShow;
                            m_StarGUI[viewIndex + 2].enabled = bShow;
                            
                            if (i < CurrentMaxIndex && bShow)
                            {
                                Stages[i].texture = m_StageTexture[i];

                                // With 2 stars earned, entries 0 and 1 get the earned texture and
                                // entry 2 the unearned one.
                                for (var m = 0; m < 3; m++)
                                    if (m < m_StarNum[i]) m_StarGUI[m + viewIndex].texture = m_StarTexture[0];
                                    else             m_StarGUI[m + viewIndex].texture = m_StarTexture[1];
                            }

                            else
                            {
                                Stages[i].texture = m_StageTexture[10];

                                for (var m = 0; m < 3; m++)
                                    m_StarGUI[m + viewIndex].enabled = false;
                            }
                        }

                        else
                        {
                            for (var m = 0; m < 3; m++)
                                m_StarGUI[m + viewIndex].enabled = false;
                        }

                        // Keeps viewIndex equal to 3 * i, the first star slot of the next stage.
                        viewIndex += 3; 
                    }

                    Stages[10].enabled = bShow;
                    Stages[11].enabled = bShow;

                    if (bShow)
                    {
                        GameStatus = 4;

                        MainRole.rigidbody.isKinematic = true;
                        StartGamebtn.enabled = false;
                    }

                    else
                    {
                        GameStatus = 0;
                        Init();

                        StartGamebtn.enabled = true;
                    }
                }

            #endregion       


        #endregion

    #endregion

    #region // Game Frame

        #region // Update

        /// <summary>
        /// Taps are dispatched only on the frame the button goes down, and ScreenPos is recorded
        /// after the handler runs. Other frames run the ongoing handlers, so in status 2 the
        /// physics step SubPlayGameNow is skipped on the tap frame.
        /// </summary>
        public virtual void Update()
        {            
            if (Input.GetMouseButtonDown(0)) 
            {
                switch (GameStatus)
                {
                    case 0: // Touch State
                        SubInitGameData();
                        break;

                    case 1: // Pause Menu
                        SubPauseMenu();
                        break;

                    case 2:
                        GameController();
                        break;

                    case 3:
                        SubGameResultOperate();
                        break;

                    case 4:
                        SubStageMenu();
                        break;

                    case 7:
                        SubInfoMenu();
                        break;
                }

                ScreenPos = Input.mousePosition;
            }

            else
            {
                switch (GameStatus)
                {
                    case 2:
                        SubPlayGameNow();
                        break;

                    case 3:
                        // The score count-up and star growth run only after success; the failure
                        // screen stays static.
                        if (m_bMissionSuccess)
                        {
                            SubGameResultOperateAnimation();
                        }

                        break;

                    case 5:
                        SubWin();
                        break;

                    case 6:
                        DropDownState();
                        break;
                }
            }
        }

        #endregion

        #region // Process Win

            /// <summary>
            /// Runs the win camera show on RTime. For the first 8 s the camera drifts 0.3 units/s
            /// up and 0.5 units/s back in its local axes. From 8 to 20 s it orbits the pivot at 60
            /// degrees/s, 720 degrees in total. After that it freezes the ball, resets RTime and
            /// opens the results.
            /// </summary>
            public virtual void SubWin()
            {                            
                var runtime = Time.deltaTime;

                RTime += runtime;

                if (RTime < 8)
                {
                    m_Camera.transform.Translate(new Vector3(0, runtime * 0.3f, -runtime * 0.5f)); 
                }

                else if (RTime < 20)
                {
                    m_Camera.transform.RotateAround(m_CameraCenter.transform.position, Vector3.up, -60 * runtime);
                }

                else
                {
                    BallRigidbody.Sleep();
                    BallRigidbody.isKinematic = true;

                    RTime = 0;                    
                    ShowGameResultMenu(true);
                }                
            }
        #endregion

        #region // Sub Menu Operate Function

        #region // Init Game Data

        /// <summary>
        /// In status 0, a tap on Start runs Init, shows the HUD, releases the ball and enters
        /// status 2; taps elsewhere are ignored.
        /// </summary>
        public virtual void SubInitGameData()
        {
            if (StartGamebtn.HitTest(Input.mousePosition))
            {
                m_Camera.audio.clip = m_SoundEffect[0];
                m_Camera.audio.Play();

                StartGamebtn.enabled = false;

                Init();
                ShowGameStatusMenu(true);

                BallRigidbody.isKinematic = false;
                GameStatus = 2;
            }
        }

        #endregion

        #region // Process Restart Level

        /// <summary>
        /// Resets a whole stage attempt: respawn back to Start_Pos, ball type 1, clock, score, star
        /// index, three tries and teach flags. It then counts the active checkpoints, broadcasts
        /// Init to each and reframes the camera. StartPos must already be set by SelectStage.
        /// </summary>
        public virtual void RestartStatus()
        {
            m_CurrentStartPos = StartPos.transform.position;
            var cp = GameObject.FindGameObjectsWithTag("CheckPoint_Tag"); 

            #region CheckPoint Infomation
            m_CP_BallStatus = 1;
            m_bMissionSuccess = false;

            m_Current_BallStatus = 1;

            m_GameTime = 0;

            m_StageScore = 0;
            m_StarIndex = 0;

            m_SeedNum = 3;

            #region // GUI Seed Restart
            GStatus_Seed01.enabled = true;
            GStatus_Seed02.enabled = true;
            #endregion

            #region // GUI Information Restart
            for (var i = 0; i < 10; i++)
            {
                m_HelpInfo[i] = 0;
            }
            #endregion

            // The count is used only by the scoring in ShowGameResultMenu.
            m_CheckPointNum = cp.Length;

            for (var i = 0; i < cp.Length; i++) cp[i].BroadcastMessage("Init");
            #endregion

            SetupCameraView();
        }



        #endregion

        #region // Setup Camera View

        /// <summary>
        /// Puts the camera pivot at the respawn point with zero rotation. The camera goes 4 units
        /// toward -x and 4 units up, turned 90 degrees in yaw so it faces +x and pitched 35 degrees
        /// down. Then the respawn ball type and point are broadcast to the ball.
        /// </summary>
        public virtual void SetupCameraView()
        {
            var cCenter = m_CurrentStartPos;

            m_CameraCenter.transform.position = cCenter;
            m_CameraCenter.transform.rotation = Quaternion.Euler(0, 0, 0);

            m_Camera.transform.position = new Vector3(cCenter.x - 4, cCenter.y + 4, cCenter.z);
            m_Camera.transform.rotation = Quaternion.Euler(35, 90, 0);

            MainRole.BroadcastMessage("ChangeBall", m_CP_BallStatus);
            MainRole.BroadcastMessage("SetPosition", cCenter);
        }

        #endregion

        #region // Process Init Game Data

        /// <summary>
        /// Prepares a start or respawn from the current respawn point, leaving tries, clock and
        /// score alone. Starting in view 3 at 270 degrees with a pending positive turn makes the
        /// first play frames turn the pivot from 270 to 360 over 0.75 s, ending in view 0.
        /// </summary>
        public virtual void Init()
        {
            SetupCameraView();

            StartGamebtn.enabled = false;

            m_ScreenDirect = 3;

            m_bCameraMove = true;

            m_CameraCenter_Ang = 270;

            m_CurrentCameraCenter_Ang = 0;
            
            m_RotatedDirect = 1;
            m_bCameraMoveUp = false;

            RTime = 0;

            m_bMissionSuccess = false;
            m_bAssignAng = false;

            // Rewinds the clip to its first frame at speed 0.1, ready for MissionSuccess to play
            // it.
            m_objBean.animation.clip = m_objBean.animation.GetClip("Take 001");
            m_objBean.animation["Take 001"].speed = 0.1f;

            m_objBean.animation["Take 001"].time = 0;
            m_objBean.SampleAnimation(m_objBean.animation.clip, 0);

            MainRole.BroadcastMessage("ChangeBall", m_CP_BallStatus);
            PlayBgMusic(1);

            m_objParticle.Stop();

            #region //InitializeObject
            GameObject tObj = null;
            GameObject lObj = null;            

            var fCount = 0;
            var index = "00";

            // Walks objects named SObject00, SObject01 and so on back to the positions of the Loc
            // objects with the same suffix, stopping at the first missing name; each such SObject
            // needs a matching Loc and a Rigidbody.
            tObj = GameObject.Find("SObject" + index);
            
            while (tObj != null)
            {
                lObj = GameObject.Find("Loc" + index);

                tObj.transform.position = lObj.transform.position;
                tObj.rigidbody.velocity = new Vector3(0, 0, 0);
                tObj.rigidbody.Sleep();

                fCount++;

                var last = fCount % 10;
                // fCount 12 gives first 1 and last 2, so the next names end in 12; counts from 100
                // give three-digit suffixes.
                var first = Mathf.FloorToInt(fCount / 10);

                index = first + string.Empty + last;
                tObj = GameObject.Find("SObject" + index);
            }
            #endregion
        }

        #endregion

        #region // Sub Pause Menu

        /// <summary>
        /// Resume returns to the Start-button state. Restart runs RestartStatus first and then does
        /// the same. Back hides both menus and opens the stage menu, which must come last because
        /// it sets status 4 over the 0 set by ShowPauseMenu(false).
        /// </summary>
        public virtual void SubPauseMenu()
        {            
            if (PauseMenu_Replay.HitTest(Input.mousePosition))
            {
                ShowPauseMenu(false);

                m_Camera.audio.clip = m_ClickSound;
                m_Camera.audio.Play();
            }
            
            else if (PauseMenu_Restart.HitTest(Input.mousePosition))
            {
                RestartStatus();
                ShowPauseMenu(false);

                m_Camera.audio.clip = m_ClickSound;
                m_Camera.audio.Play();
            }

            else if (PauseMenu_BackMenu.HitTest(Input.mousePosition))
            {
                ShowPauseMenu(false);

                ShowGameStatusMenu(false);
                ShowStagesMenu(true);

                m_Camera.audio.clip = m_ClickSound;
                m_Camera.audio.Play();
            }
        }
        #endregion

        #region // Sub GameResult Operate

            /// <summary>
            /// Any tap on a success screen first unlocks the next stage when the current one is the
            /// highest unlocked and not the last: CurrentIndex 0 with CurrentMaxIndex 1 becomes 2
            /// and is saved. After that the equality fails, so later taps do not unlock again.
            /// </summary>
            public virtual void SubGameResultOperate()
            {
                if (m_bMissionSuccess && (CurrentIndex + 1) == CurrentMaxIndex && (CurrentIndex+1) < MaxNumIndex)
                {
                    CurrentMaxIndex++;
                    PlayerPrefs.SetInt("CurrentMaxIndex", CurrentMaxIndex);

                    PlayerPrefs.Save();
                }

                // Retry resets the whole stage attempt and hides the screen, leaving status 0 with
                // Start shown.
                if (Mission_ReTry.HitTest(Input.mousePosition))
                {
                    m_Camera.audio.clip = m_ClickSound;
                    m_Camera.audio.Play();

                    RestartStatus();
                    ShowGameResultMenu(false);                    
                }


                else 
                {
                    if (Mission_NextLevel.HitTest(Input.mousePosition))
                    {
                        if (m_bMissionSuccess || CurrentIndex < CurrentMaxIndex - 1)
                        {
                            CurrentIndex++;
                            // Clamps to the last stage; the return keeps the same tap from also
                            // testing the main-menu button.
                            CurrentIndex = CurrentIndex < MaxNumIndex ? CurrentIndex : MaxNumIndex - 1;

                            m_Camera.audio.clip = m_ClickSound;
                            m_Camera.audio.Play();

                            SelectStage(CurrentIndex);
                            ShowGameResultMenu(false);
                            
                            return;
                        }
                    }

                    if (Mission_MMenu.HitTest(Input.mousePosition))
                    {
                        m_Camera.audio.clip = m_ClickSound;
                        m_Camera.audio.Play();

                        ShowGameResultMenu(false);

                        ShowGameStatusMenu(false);
                        ShowStagesMenu(true);                        
                    }                  
                }
            }


            /// <summary>
            /// Runs each frame on the success screen. It first counts the score up by 17 per frame
            /// into Mission_N, then grows the earned stars one at a time. A score of 2400 takes 142
            /// frames to count up.
            /// </summary>
            public virtual void SubGameResultOperateAnimation()
            {
                if (m_CurrentScore < m_StageScore)
                {
                    m_CurrentScore += 17;
                    if (m_CurrentScore > m_StageScore) m_CurrentScore = m_StageScore;

                    var rest = m_CurrentScore;

                    for (var i = 0; i < 4; i++)
                    {
                        var digit = rest % 10;
                        rest = Mathf.FloorToInt(rest / 10);

                        Mission_N[3 - i].texture = m_NumFont[digit];
                    }
                }

                else if (m_StarIndex < m_CurrentStarNum)
                {
                    // Width grows 0.35 of the screen per second and reaches 0.125 after about 0.36
                    // s; height reaches 0.208 after 0.52 s. Exact equality below works because
                    // both are clamped to those same constants.
                    m_StarWidth  += 0.35f * Time.deltaTime;
                    m_StarHeight += 0.40f * Time.deltaTime;

                    if (m_StarWidth > 0.125f) m_StarWidth = 0.125f;
                    if (m_StarHeight > 0.208f) m_StarHeight = 0.208f;

                    var inset = Mission_Star[m_StarIndex].pixelInset;
                    inset.width = m_ScreenWidth * m_StarWidth;
                    inset.height = m_ScreenHeight * m_StarHeight;
                    Mission_Star[m_StarIndex].pixelInset = inset;

                    // Advances only from star 0 or 1: with one star earned the index becomes 1 and
                    // the branch stops since 1 < 1 fails, while a third star stays at index 2,
                    // held at full size.
                    if (m_StarIndex < 2 && 
                        m_StarWidth == 0.125f &&
                        m_StarHeight == 0.208f)
                    {
                        m_StarWidth = 0;
                        m_StarHeight = 0;
                        m_StarIndex++;
                    }
                }
            }
        #endregion

        #region // SubStageMenu
        /// <summary>
        /// A tap on an unlocked stage hides the menu, whose Init still uses the old respawn point,
        /// and SelectStage then redoes the setup for the chosen stage. Taps on locked stages are
        /// ignored.
        /// </summary>
        public virtual void SubStageMenu()
        {
            for (var i = 0; i < MaxNumIndex; i++)
            {
                if (i < CurrentMaxIndex && Stages[i].HitTest(Input.mousePosition))
                {
                    ShowStagesMenu(false);
                    CurrentIndex = i;
                    SelectStage(CurrentIndex);

                    m_Camera.audio.clip = m_ClickSound;
                    m_Camera.audio.Play();

                    break;
                }
            }

            if (Stages[11].HitTest(Input.mousePosition))
            {
                Application.LoadLevel("RailBall");

                m_Camera.audio.clip = m_ClickSound;
                m_Camera.audio.Play();
            }
        }

        #endregion

        #region //GameController Menu

        /// <summary>
        /// Handles a tap during play. The Pause button opens the pause menu. The camera button
        /// turns on camera-lift mode and a far clip of 70, and any other tap sets the far clip back
        /// to 20. Every tap records the start position and arms m_bMouseClick for swipe detection
        /// in SubPlayGameNow.
        /// </summary>
        public virtual void GameController()
        {
            if (GStatus_Pause.HitTest(Input.mousePosition))
            {
                ShowGameStatusMenu(false);
                ShowPauseMenu(true);
            }

            else if (GStatus_Camera.HitTest(Input.mousePosition))
            {
                m_bCameraMoveUp = true;

                m_Camera.camera.farClipPlane = 70;
            }

            else m_Camera.camera.farClipPlane = 20;


            ScreenPos = Input.mousePosition;
            m_bMouseClick = true;

            m_MouseStartPos = Input.mousePosition;
        }

        #endregion

        #region //Process New Game Status

        /// <summary>
        /// Per-frame play step. It starts requested turns and runs the clock, then handles the
        /// held-mouse camera lift and swipes. After that it animates the quarter turn, checks for
        /// falling off and pushes the ball.
        /// </summary>
        public virtual void SubPlayGameNow()
        {
            var BallPos = BallTransform.position;

            var moveForce = new Vector3();
            
            var runtime = Time.deltaTime;

            var deltaAng = 0.0f;
            var deltaD   = 0.0f;
            var Highlimit = 0.0f;

            Vector3 camPos;
            Quaternion camRot;
            Vector3 camEuler;

            // A view requested by TurnCamera starts positive quarter turns one at a time, only
            // between turns, until m_ScreenDirect matches: from 0 to 2 takes two turns, from 0 to
            // 3 three.
            if (m_bAssignAng && !m_bCameraMove)
            {
                if (m_ScreenDirect != m_AssignScreenDirect)
                {
                    m_bMouseClick = false;
                    m_bCameraMove = true;
                    m_RotatedDirect = 1;
                    m_CurrentCameraCenter_Ang = 0;
                }

                else m_bAssignAng = false;
            }

            m_GameTime += Time.deltaTime;

            #region // Detect the Camera Direction
            if (m_bMouseClick && Input.GetMouseButton(0))
            {
                #region // Up and Down
                if (m_bCameraMoveUp)
                {
                    // While held, the camera rises 60 units/s up to y = 40 and pitches down 80
                    // degrees/s up to 85.
                    deltaD = m_Camera.transform.position.y + 60 * runtime;

                    if (deltaD > 40) deltaD = 40;

                    camPos = m_Camera.transform.position;
                    camPos.y = deltaD;
                    m_Camera.transform.position = camPos;

                    deltaAng = m_Camera.transform.rotation.eulerAngles.x;
                    deltaAng += 80 * runtime;

                    if (deltaAng > 85) deltaAng = 85;

                    camRot = m_Camera.transform.rotation;
                    camEuler = camRot.eulerAngles;
                    camEuler.x = deltaAng;
                    camRot.eulerAngles = camEuler;
                    m_Camera.transform.rotation = camRot;
                }
                #endregion

                #region // Left and Right
                // Horizontal drag as a fraction of screen width: dragging left by more than 30%
                // turns -1, right by more than 30% turns +1, and clearing m_bMouseClick limits
                // each press to one turn.
                var deltaX = (m_MouseStartPos.x - Input.mousePosition.x) / m_ScreenWidth;

                if (deltaX > 0.3f)
                {
                    m_bMouseClick = false;
                    m_bCameraMove = true;
                    m_RotatedDirect = -1;
                    m_CurrentCameraCenter_Ang = 0;
                }

                else if (deltaX < -0.3f)
                {
                    m_bMouseClick = false;
                    m_bCameraMove = true;
                    m_RotatedDirect = 1;
                    m_CurrentCameraCenter_Ang = 0;
                }
                #endregion
            }

            else if (m_bCameraMoveUp)
            {
                // After release the camera sinks 60 units/s to 4 above the pivot and pitches back
                // to 35 degrees; lift mode ends once both limits are reached.
                var bLimit = false;

                deltaD = m_Camera.transform.position.y - 60 * runtime;

                Highlimit = m_CameraCenter.transform.position.y;

                if (deltaD < Highlimit + 4)
                {
                    deltaD = Highlimit + 4;
                    bLimit = true;
                }

                camPos = m_Camera.transform.position;
                camPos.y = deltaD;
                m_Camera.transform.position = camPos;

                deltaAng = m_Camera.transform.rotation.eulerAngles.x;
                deltaAng -= 80 * runtime;

                if (deltaAng < 35) deltaAng = 35;

                camRot = m_Camera.transform.rotation;
                camEuler = camRot.eulerAngles;
                camEuler.x = deltaAng;
                camRot.eulerAngles = camEuler;
                m_Camera.transform.rotation = camRot;

                if (bLimit && deltaAng == 35) m_bCameraMoveUp = false;
            }
            #endregion

            #region // Rotate to new angle
            if (m_bCameraMove)
            {
                // Turns at 120 degrees/s. Once progress passes 90 the base angle moves by exactly
                // 90 and progress drops to 0, so any overshoot is discarded and each turn ends on
                // a multiple of 90.
                m_CurrentCameraCenter_Ang += RotatedSpeed * Time.deltaTime;

                if (m_CurrentCameraCenter_Ang > 90)
                {
                    m_CurrentCameraCenter_Ang = 0;
                    m_CameraCenter_Ang += 90 * m_RotatedDirect;

                    m_bCameraMove = false;

                    if (m_RotatedDirect == 1)
                    {
                        m_ScreenDirect++;
                        // Wraps 3 to 0 going forward, and below 0 to 3 going back.
                        m_ScreenDirect = m_ScreenDirect <= 3 ? m_ScreenDirect : 0;
                    }

                    else
                    {
                        m_ScreenDirect--;
                        m_ScreenDirect = m_ScreenDirect >= 0 ? m_ScreenDirect : 3;
                    }
                }

                // During a turn the yaw is base + progress * direction: base 0, progress 45,
                // direction -1 gives -45.
                deltaAng = m_CameraCenter_Ang + m_CurrentCameraCenter_Ang * m_RotatedDirect;
                m_CameraCenter.transform.rotation = Quaternion.Euler(0, deltaAng, 0);
                
            }
            #endregion

            #region //Drop Down
            // Below y = -40 counts as falling off; the status 6 set there takes effect from the
            // next frame.
            if (BallPos.y < -40) BallDropDown();
            #endregion            

            #region // Rotate Player
            if (Adjust)
            {
                // Keys give fixed pushes along world axes and take priority over the
                // accelerometer.
                if (Input.GetKey("a")) moveForce = new Vector3(0, 0, 0.3f);
                else if (Input.GetKey("d")) moveForce = new Vector3(0, 0, -0.3f);
                else if (Input.GetKey("w")) moveForce = new Vector3(0.3f, 0, 0);
                else if (Input.GetKey("s")) moveForce = new Vector3(-0.3f, 0, 0);
                else
                {
                    // Device tilt is mapped so that the same tilt pushes the same way relative to
                    // each of the four views, rotating the x/y acceleration pair 90 degrees per
                    // view; acceleration.z always goes to world y.
                    switch (m_ScreenDirect)
                    {
                        case 0:
                            moveForce = new Vector3(Input.acceleration.x, Input.acceleration.z, Input.acceleration.y);
                            break;

                        case 1:
                            moveForce = new Vector3(Input.acceleration.y, Input.acceleration.z, -Input.acceleration.x);
                            break;

                        case 2:
                            moveForce = new Vector3(-Input.acceleration.x, Input.acceleration.z, -Input.acceleration.y);
                            break;

                        case 3:
                            moveForce = new Vector3(-Input.acceleration.y, Input.acceleration.z, Input.acceleration.x);
                            break;
                    }
                }

                BallRigidbody.AddForce(moveForce * m_BallForce);
            }

            #endregion
        }

        #endregion

        #endregion            

        #region // Print Out Number

        /// <summary>
        /// Draws a non-negative integer as 32x32 digit textures, left to right from PosX. Each
        /// character minus 48, the ASCII code of '0', gives the digit, so 57 draws 5 at PosX and 7
        /// at PosX + 32.
        /// </summary>
        public virtual void put_out(int num, int PosX, int PosY)
        {
            var digits = num.ToString();

            for (var i = 0; i < digits.Length; i++)
            {
                var digit = digits[i] - 48;

                Graphics.DrawTexture(new Rect(PosX + (32 * i), PosY, 32, 32), m_NumFont[digit]);
            }
        }
        #endregion

        #region // Update

        public virtual void FixedUpdate()
        {

        }

        #endregion

        #region // Sound System

        /// <summary>
        /// Stops this object's AudioSource before swapping in clip index from m_BgMusic and playing
        /// it.
        /// </summary>
        public virtual void PlayBgMusic(int index)
        {
            m_BackgroundMusic.Stop();

            m_BackgroundMusic.clip = m_BgMusic[index];
            m_BackgroundMusic.Play();
        }

        #endregion

        #region // Mission Success

        /// <summary>
        /// Puts the respawn point back at Start_Pos so the next Init starts from the beginning. It
        /// plays the bean animation and particles, switches music and hides the HUD. It then enters
        /// status 5, so SubWin runs the camera show and opens the results afterwards.
        /// </summary>
        public virtual void MissionSuccess()
        {
            m_CurrentStartPos = StartPos.transform.position;
            m_objBean.animation.Play();

            m_bMissionSuccess = true;

            GameStatus = 5;
            PlayBgMusic(2);

            m_objParticle.Play();
            ShowGameStatusMenu(false);
        }

        #endregion

        #region // Ball DropDown

        /// <summary>
        /// Shows the fall banner and sound, then enters status 6, which stops SubPlayGameNow and
        /// lets DropDownState wait.
        /// </summary>
        public virtual void BallDropDown()
        {
            GStatus_DropDown.enabled = true;

            m_Camera.audio.clip = m_SoundEffect[1];
            m_Camera.audio.Play();

            GameStatus = 6;
        }

            #region // DropDown State

            /// <summary>
            /// After more than 4 s on RTime, hides the banner, resets RTime and counts a lost try.
            /// </summary>
            public virtual void DropDownState()
            {
                var runtime = Time.deltaTime;

                RTime += runtime;

                if (RTime > 4)
                {
                    GStatus_DropDown.enabled = false;

                    RTime = 0;
                    MissionLost();
                }
            }

        #endregion

        /// <summary>
        /// Starting from three tries, the first two losses respawn at the last checkpoint through
        /// Init and wait in status 0 for Start, and the third opens the failure results. The clock
        /// and teach flags carry over across respawns, and the device vibrates in both cases.
        /// </summary>
        public virtual void MissionLost()
        {
            m_SeedNum--;

            if (m_SeedNum <= 0) 
            {
                m_bMissionSuccess = false;
                ShowGameResultMenu(true);
            }

            else
            {
                #region // Initialize GUI Seed Status
                // Two tries left hides Seed02 and one hides Seed01, matching ShowGameStatusMenu.
                if (m_SeedNum == 2) GStatus_Seed02.enabled = false;
                if (m_SeedNum == 1) GStatus_Seed01.enabled = false;
                #endregion

                Init();

                GameStatus = 0;
                StartGamebtn.enabled = true;
            }

            Handheld.Vibrate();          
        }

        #endregion

        #region // Prepare For Start Game

        /// <summary>
        /// Shows Start and plays its sound without changing GameStatus, so a tap reaches Start only
        /// if the status is already 0.
        /// </summary>
        public virtual void PrepareStartGame()
        {
            StartGamebtn.enabled = true;
            m_Camera.audio.clip = m_SoundEffect[0];
            m_Camera.audio.Play();
        }

        #endregion

        #region // Change StartPos
        /// <summary>
        /// Stores the respawn point 0.19 below pos and makes the current ball type the respawn
        /// type, so type changes made after the last checkpoint are dropped on respawn; pos is a
        /// Vector3 struct, so the caller's value is unchanged.
        /// </summary>
        public virtual void ChangeStartPos(Vector3 pos)
        {
            pos.y = pos.y - 0.19f;
            m_CurrentStartPos = pos;
            m_CP_BallStatus = m_Current_BallStatus;
        }



        /// <summary>
        /// Logs and queues a view index, compared with m_ScreenDirect (0 to 3), that SubPlayGameNow
        /// turns toward with positive quarter turns.
        /// </summary>
        public virtual void TurnCamera(int index)
        {
            print("Rotate Camera: " + index);
            m_AssignScreenDirect = index;
            m_bAssignAng = true;
        }
        #endregion
        #region // For Bullet

        /// <summary>
        /// Records the ball type now; it affects respawns only after the next ChangeStartPos.
        /// </summary>
        public virtual void Change_Current_BallStatus(int status)
        {
            m_Current_BallStatus = status;
        }

        #endregion

        #region // Print Out Number
        /// <summary>
        /// Same digit drawing as put_out; this is the one OnGUI calls.
        /// </summary>
        public virtual void PrintOutNumber(int num, int PosX, int PosY)
        {
            var digits = num.ToString();

            for (var i = 0; i < digits.Length; i++)
            {
                var digit = digits[i] - 48;

                Graphics.DrawTexture(new Rect(PosX + (32 * i), PosY, 32, 32), m_NumFont[digit]);
            }
        }
        #endregion

        #region // Show Text on GUI

        /// <summary>
        /// Draws the clock in whole seconds, and only while playing.
        /// </summary>
        public virtual void OnGUI()
        {
            if (GameStatus == 2)
                PrintOutNumber((int)m_GameTime, m_TimePosX, m_TimePosY);
        }

        #endregion

        #region // Sub Teach Image

        /// <summary>
        /// A tap on the teach image hides it, releases the ball with its saved velocity and resumes
        /// play in status 2.
        /// </summary>
        public virtual void SubInfoMenu()
        {
            if (GStatus_Info.HitTest(Input.mousePosition) == true)
            {
                m_Camera.audio.clip = m_ClickSound;
                m_Camera.audio.Play();

                GStatus_Info.enabled = false;

                BallRigidbody.isKinematic = false;
                BallRigidbody.velocity = m_CurrentVelocity;

                GameStatus = 2;
            }
        }
        #endregion
        #region // Chnage Teach Image

        /// <summary>
        /// Index -1 hides the image without touching status or ball. Indices 0 to 2 are shown once
        /// per attempt: the ball's velocity is saved, the ball is frozen, and status 7 sends taps
        /// to SubInfoMenu. Other indices are ignored.
        /// </summary>
        public virtual void ChnageTeachImage(int index)
        {
            if (index == -1)
            {
                GStatus_Info.enabled = false;
            }

            else if(index < 3 && index > -1 && m_HelpInfo[index] == 0)
            {
                GStatus_Info.enabled = true;
                GStatus_Info.texture = m_TeachImage[index];

                m_CurrentVelocity = BallRigidbody.velocity;

                BallRigidbody.isKinematic = true;


                GameStatus = 7;
                m_HelpInfo[index] = 1;
            }            
        }

        #endregion
    #endregion            

    #region // Main Function

    public virtual void Main()
    {

    }

    #endregion
}
