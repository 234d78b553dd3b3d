// One test for each job of the game, played through the console player's scenes as a user plays them.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test opens a Game in a using block, so its temporary save file is deleted at the end and
/// any printed "exception" fails the test. The assembly also runs tests one at a time, and every
/// GameObject is added to one static Engine list.
/// </summary>
public class Jobs
{
	[Fact]
	public void MainMenuStartsQuitsPutsTheBallBackAndTiltsIt()
	{
		using (var g = new Game("RailBall"))
		{
			// -1 is Unity's SleepTimeout.NeverSleep. It is checked before any command runs, so the
			// scene's start-up alone must set it.
			Assert.Equal(-1, Screen.sleepTimeout);
			g.Run("tilt 0.1 -0.2 0.3", "wait 0.1", "tilt 0 0 0");
			// five frames of (-acc.y, acc.z, acc.x) x 10000 on a mass of 1000; RollABall's push is a thousandth of it
			var ball = g["Ball"];
			// Each component is the tilt reordered as (-y, z, x). For x, 0.2 x 10000 / 1000 over
			// 0.1 s of frames gives 0.2.
			Game.Near(new Vector3(0.2f, 0.3f, 0.1f), ball.rigidbody.velocity);

			g.Run("click Ball");
			// The ball keeps its velocity, so it is expected at the reset point plus one step of
			// travel at that velocity.
			Game.Near(new Vector3(-4.19f, 3.375f, 1.84f) + ball.rigidbody.velocity * Engine.Step, ball.transform.position);

			string said = g.Run("click Start_btn");
			Assert.Contains("sound: click from MainMenu", said);
			Assert.Contains("scene loaded: Ball", said);
		}
		// A fresh Game is needed, since the first has loaded the Ball scene. Exit_btn must print
		// quit straight after its click and set Player.Quit.
		using (var g = new Game("RailBall"))
		{
			string said = g.Run("click Exit_btn");
			Assert.Contains("sound: click from MainMenu\nquit", said);
			Assert.True(g.player.Quit);
		}
	}

	[Fact]
	public void RollingBallIsPushedByTheTiltAndTurnsAsItRolls()
	{
		using (var g = new Game("RailBall"))
		{
			var ball = g["Ball"];
			float x = ball.transform.position.x;
			// Through the (-y, z, x) mapping, a y tilt of -0.5 pushes +0.5 along x.
			g.Run("tilt 0 -0.5 0", "wait 0.5");
			// 25 frames of the menu's 10000 and RollABall's speed 1000 x deltaTime, times 0.5, on a mass of 1000
			Assert.Equal(25 * (10000 + 1000 * Engine.Step) * 0.5f / 1000 * Engine.Step, ball.rigidbody.velocity.x, 4);
			// rolling along +x turns it about -z by distance / circumference (2 pi x 0.5) x 360 degrees
			float turn = (ball.transform.position.x - x) / Mathf.PI * 360;
			// Comparing where the ball's up axis points avoids comparing quaternions, as q and -q
			// are the same turn. A turn of -turn about +z is the stated turn about -z.
			Game.Near(Quaternion.AngleAxis(-turn, Vector3.forward) * Vector3.up, ball.transform.rotation * Vector3.up);
		}
	}

	[Fact]
	public void AdBannerIsRequestedAtStart()
	{
		using (var g = new Game("RailBall"))
			Assert.Contains("ad banner requested: publisher YOUR_ADMOB_PUBLISHER_ID, test device test_device_code_here, refresh 60 s", g.Output);
	}

	[Fact]
	public void StageSelectSizesItsButtonsAndLoadsTheGameOrTheMenu()
	{
		using (var g = new Game("Stages"))
		{
			// All ten stage buttons share one inset of 160 by 133.6, checked to three decimals.
			for (int i = 0; i < 10; i++)
			{
				Assert.Equal(160, g.Inset("Stages[" + i + "]").width, 3);
				Assert.Equal(133.6, g.Inset("Stages[" + i + "]").height, 3);
			}
			Assert.Equal(256, g.Inset("MainMenu_btn").width, 3);
			Assert.Equal(83.2, g.Inset("MainMenu_btn").height, 3);
			Assert.Contains("sound: click from SelectStages\nscene loaded: Ball", g.Run("click Stages[0]"));
		}
		// The menu button is tried on a second Game, because clicking Stages[0] left the first
		// one's scene.
		using (var g = new Game("Stages"))
			Assert.Contains("sound: click from SelectStages\nscene loaded: RailBall", g.Run("click MainMenu_btn"));
	}

	[Fact]
	public void GameOpensOnTheStageMenuWithTheSavedProgress()
	{
		// The save text is key=value lines: two stages unlocked, and stage 1 with a best score of
		// 1500 and two stars.
		using (var g = new Game("Ball", "CurrentMaxIndex=2\nScore_00=1500\nStarNum_00=2\n"))
		{
			// Unlocked buttons show their own texture, while the locked third shows Stages[10].
			Assert.Equal(new[] { "Stages[0]", "Stages[1]", "Stages[10]" }, new[] { 0, 1, 2 }.Select(i => g.Showing("Stages[" + i + "]")));
			// As the expected values read, slots come three to a stage. Slots 0 and 1 hold stage
			// 1's two stars, slot 2 its empty third, slot 3 the unplayed second stage, and slot 6,
			// of the locked third stage, shows nothing.
			Assert.Equal(new[] { "m_StarTexture[0]", "m_StarTexture[0]", "m_StarTexture[1]", "m_StarTexture[1]", null },
				new[] { 0, 1, 2, 3, 6 }.Select(i => g.Showing("m_StarGUI[" + i + "]")));
			Assert.Equal(160, g.Inset("Stages[0]").width, 3);

			// Clicking a locked stage changes nothing: its button stays and the start button never
			// appears.
			g.Run("click Stages[2]");
			Assert.NotNull(g.Showing("Stages[2]"));
			Assert.Null(g.Showing("StartGamebtn"));
			Assert.Contains("scene loaded: RailBall", g.Run("click Stages[11]"));
		}
		// With an empty save file, start-up alone writes CurrentMaxIndex=1.
		using (var g = new Game("Ball"))
			Assert.Contains("CurrentMaxIndex=1", g.Saved);
	}

	[Fact]
	public void ChosenStageIsSetUpAndPlayedWithTheStatusBar()
	{
		using (var g = new Game("Ball"))
		{
			g.Run("click Stages[0]");
			Assert.Equal(new[] { true, false, false }, new[] { "Stage01", "Stage02", "Stage03" }.Select(s => g[s].activeInHierarchy));
			var ball = g["MainRole"];
			Game.Near(new Vector3(0, 1, 0), ball.transform.position);
			Game.Near(new Vector3(40, 1, 0), g["Bean"].transform.position);
			Game.Near(g["Loc00"].transform.position, g["SObject00"].transform.position);

			// The one-second wait lets the start sound end before the status bar is read.
			g.Run("click StartGamebtn", "wait 1");
			foreach (var gui in new[] { "GStatus_Camera", "GStatus_Time", "GStatus_Pause", "GStatus_Level01", "GStatus_Level_Sub", "GStatus_Seed01", "GStatus_Seed02" })
				Assert.NotNull(g.Showing(gui));
			Assert.Equal("m_NumFont[1]", g.Showing("GStatus_Level02"));
			Assert.EndsWith("drawn: m_NumFont[1]@0,0", g.Output.TrimEnd());

			// the camera faces +x: the tilt's x pushes along x, the key d along -z; mass 110, 1000 a frame
			g.Run("tilt 0.5 0 0", "wait 0.2", "tilt 0 0 0", "key d 0.2");
			// 0.2 s is ten frames, as 0.1 s is five. From the tilt, x gets ten frames of 0.5 x
			// 1000 / 110 per step; holding d adds ten frames of 0.3 along -z.
			Game.Near(new Vector3(10 * 0.5f, 0, -10 * 0.3f) * (1000f / 110 * Engine.Step), ball.rigidbody.velocity);
		}
	}

	[Fact]
	public void CameraTurnsBySwipeAndTriggerAndRisesWhileItsButtonIsHeld()
	{
		using (var g = new Game("Ball"))
		{
			g.Play(1);
			var centre = g["CameraCenter"].transform;
			// After the swipe the camera centre faces +x. The TRight trigger then turns it, and
			// two seconds later it faces -x.
			g.Run("swipe right");
			Game.Near(new Vector3(1, 0, 0), centre.forward);
			g.Run("touch TRight_Tag", "leave TRight_Tag", "wait 2");
			Game.Near(new Vector3(-1, 0, 0), centre.forward);

			var camera = g["Main Camera"];
			g.Run("hold GStatus_Camera 1");
			// at y 40 and pitch 85 while held; the frame that lets go brings it one step back
			Assert.Equal(40 - 60 * Engine.Step, camera.transform.position.y, 3);
			Assert.Equal(85 - 80 * Engine.Step, camera.transform.rotation.eulerAngles.x, 2);
			// While the camera is raised, the far clip plane is 70.
			Assert.Equal(70, camera.camera.farClipPlane);
			g.Run("wait 1");
			// A second after release, the camera is back 4 above the centre at a 35-degree pitch.
			Assert.Equal(centre.position.y + 4, camera.transform.position.y, 3);
			Assert.Equal(35, camera.transform.rotation.eulerAngles.x, 2);
		}
	}

	[Fact]
	public void PauseFreezesTheBallThenResumesRestartsOrGoesBackToTheMenu()
	{
		using (var g = new Game("Ball"))
		{
			g.Play(1);
			var ball = g["MainRole"];
			// The ball is set moving before the pause, so its standing still over the next second
			// shows the freeze.
			g.Run("tilt 0.5 0 0", "wait 0.2", "tilt 0 0 0", "click GStatus_Pause");
			Vector3 at = ball.transform.position;
			Assert.NotNull(g.Showing("PauseMenu_Replay"));
			Assert.Null(g.Showing("GStatus_Time"));
			g.Run("wait 1");
			Game.Near(at, ball.transform.position);

			g.Run("click PauseMenu_Replay");
			Assert.NotNull(g.Showing("StartGamebtn"));
			Assert.NotNull(g.Showing("GStatus_Time"));

			// The ball is lost through OutBound and the stage restarted from the pause menu.
			// Restart must put it back at the start and show again the second seed that the loss
			// hid.
			g.Run("click StartGamebtn", "tilt 0.5 0 0", "wait 0.2", "tilt 0 0 0", "touch OutBound", "leave OutBound", "click StartGamebtn", "click GStatus_Pause", "click PauseMenu_Restart");
			Game.Near(new Vector3(0, 1, 0), ball.transform.position);
			Assert.NotNull(g.Showing("GStatus_Seed02"));

			g.Run("click StartGamebtn", "click GStatus_Pause", "click PauseMenu_BackMenu");
			Assert.NotNull(g.Showing("Stages[0]"));
			Assert.Null(g.Showing("GStatus_Time"));
		}
	}

	[Fact]
	public void WinningCelebratesThenCountsTheScoreSavesItAndUnlocksTheNextStage()
	{
		using (var g = new Game("Ball"))
		{
			g.Run("click Stages[0]", "click StartGamebtn", "wait 1");
			// The touch snaps the ball onto the target, makes it kinematic, and starts the Bean's
			// animation, the third background music and the particles.
			string said = g.Run("touch Target_Tag");
			var ball = g["MainRole"];
			Game.Near(g["Target_Tag"].transform.position, ball.transform.position);
			Assert.True(ball.rigidbody.isKinematic);
			Assert.Contains("animation: Take 001 on Bean", said);
			Assert.Contains("sound: m_BgMusic[2] from GM", said);
			Assert.Contains("particles: play on Particles", said);

			Vector3 camera = g["Main Camera"].transform.position;
			// At 19.5 s the success panel is not up yet, but the camera has moved more than one
			// unit from where it stood at the touch.
			g.Run("wait 19.5");
			Assert.Null(g.Showing("Mission_Success"));
			Assert.True((g["Main Camera"].transform.position - camera).magnitude > 1);

			g.Run("wait 6");
			Assert.NotNull(g.Showing("Mission_Success"));
			// 1.02 s played, no checkpoint touched of the one there, three seeds: (200 x 2 - 1.02 + 100 x 3) x 3 = 2094
			Assert.Equal(new[] { "m_NumFont[2]", "m_NumFont[0]", "m_NumFont[9]", "m_NumFont[4]" }, new[] { 0, 1, 2, 3 }.Select(i => g.Showing("Mission_N[" + i + "]")));
			Assert.Equal(3, new[] { 0, 1, 2 }.Count(i => g.Showing("Mission_Star[" + i + "]") != null));
			Assert.Contains("Score_00=2094\nStarNum_00=3", g.Saved);

			// NextLevel writes CurrentMaxIndex=2, sets up Stage02 and shows 2 as the level, with
			// the start button waiting.
			g.Run("click Mission_NextLevel");
			Assert.Contains("CurrentMaxIndex=2", g.Saved);
			Assert.NotNull(g.Showing("StartGamebtn"));
			Assert.True(g["Stage02"].activeInHierarchy);
			Assert.Equal("m_NumFont[2]", g["GStatus_Level02"].GetComponent<GUITexture>().texture.name);
		}
	}

	[Fact]
	public void LostBallShowsTheDropDownThenComesBackWithASeedLess()
	{
		using (var g = new Game("Ball"))
		{
			g.Play(1);
			// (0, acc.z, 0) x 1000 on a mass of 110 takes it below -40 in about 3 s
			string said = g.Run("tilt 0 0 -1", "wait 3.5", "tilt 0 0 0");
			Assert.Contains("sound: m_SoundEffect[1] from Main Camera", said);
			Assert.NotNull(g.Showing("GStatus_DropDown"));
			// The drop-down is still shown three seconds on. A second later it is gone, and the
			// ball is back at the start with one seed fewer and a vibration.
			g.Run("wait 3");
			Assert.NotNull(g.Showing("GStatus_DropDown"));

			said = g.Run("wait 1");
			Assert.Null(g.Showing("GStatus_DropDown"));
			Assert.Null(g.Showing("GStatus_Seed02"));
			Assert.NotNull(g.Showing("StartGamebtn"));
			Assert.Contains("vibrate", said);
			Game.Near(new Vector3(0, 1, 0), g["MainRole"].transform.position);
		}
	}

	[Fact]
	public void CheckpointAnimatesUntilTouchedThenBecomesTheStartWithTheBallsKind()
	{
		using (var g = new Game("Ball"))
		{
			var light = g["Light"];
			g.Run("wait 1.68");
			// at 1.7 s, frame 17 of the 8 x 2 sheet is frame 1: column 1, top row
			Assert.Equal(new Vector2(0.125f, 0.5f).ToString(), light.renderer.material.GetTextureOffset("_MainTex").ToString());
			Assert.Equal(new Vector2(0.125f, 0.5f).ToString(), light.renderer.material.GetTextureScale("_MainTex").ToString());
			Vector3 toCamera = g["Main Camera"].transform.position - light.transform.position;
			// The light turns about the vertical only, facing the camera's direction flattened
			// onto the ground.
			Game.Near(new Vector3(toCamera.x, 0, toCamera.z).normalized, light.transform.forward);

			// a touch while the start sound plays is ignored
			g.Run("click Stages[0]", "click StartGamebtn", "touch CheckPoint", "leave CheckPoint");
			Assert.True(light.activeInHierarchy);

			// Being held by the flower and let go within 5.2 s makes the ball the 220-mass kind
			// before the checkpoint.
			g.Run("touch flowerCube", "wait 5.2", "leave flowerCube");
			string said = g.Run("touch CheckPoint", "leave CheckPoint", "wait 1");
			Assert.Contains("sound: Sound01 from Main Camera", said);
			// Touching the checkpoint hides the Light and shrinks CircleLight below 40, evenly in
			// x and z.
			Assert.False(light.activeInHierarchy);
			Vector3 scale = g["CircleLight"].transform.localScale;
			Assert.True(scale.x < 40 && scale.x == scale.z);

			// A loss now returns the ball to the checkpoint at (20, 0.81, 0), keeping its heavier
			// kind and texture.
			g.Run("touch OutBound", "leave OutBound");
			var ball = g["MainRole"];
			Game.Near(new Vector3(20, 0.81f, 0), ball.transform.position);
			Assert.Equal(220, ball.rigidbody.mass);
			Assert.Equal("m_BallTexture[2]", ball.renderer.material.GetTexture("_MainTex").name);

			g.Run("click StartGamebtn", "click GStatus_Pause", "click PauseMenu_Restart");
			Assert.True(light.activeInHierarchy);
			Assert.Equal(40, g["CircleLight"].transform.localScale.x);
		}
	}

	[Fact]
	public void FlowerHoldsTheBallThenChangesItsKindAndLetsItGoOnce()
	{
		using (var g = new Game("Ball"))
		{
			g.Play(1);
			var ball = g["MainRole"];
			Assert.Contains("animation: fClose on flower", g.Run("touch flowerCube"));
			Game.Near(g["flowerCube"].transform.position, ball.transform.position);
			Assert.True(ball.rigidbody.isKinematic);

			// The kind changes between 3.8 s and 4.2 s into the hold, as the flower opens. The
			// ball stays held until it leaves 1.1 s later.
			g.Run("wait 3.8");
			Assert.Equal(110, ball.rigidbody.mass);
			string said = g.Run("wait 0.4");
			Assert.Equal(220, ball.rigidbody.mass);
			Assert.Equal("m_BallTexture[2]", ball.renderer.material.GetTexture("_MainTex").name);
			Assert.Contains("animation: fOpen on flower", said);
			Assert.True(ball.rigidbody.isKinematic);
			g.Run("wait 1.1", "leave flowerCube");
			Assert.False(ball.rigidbody.isKinematic);

			// once open, a second entry does not hold the ball; a Flower_Tag trigger sets the flower back
			Assert.DoesNotContain("fClose", g.Run("touch flowerCube", "leave flowerCube"));
			Assert.False(ball.rigidbody.isKinematic);
			g.Run("touch Flower_Tag", "leave Flower_Tag", "touch flowerCube");
			Assert.True(ball.rigidbody.isKinematic);
		}
	}

	[Fact]
	public void TeachingImageFreezesTheBallOnceATryUntilTouched()
	{
		using (var g = new Game("Ball"))
		{
			g.Play(1);
			var ball = g["MainRole"];
			g.Run("tilt 0.5 0 0", "wait 0.2", "tilt 0 0 0");
			Vector3 velocity = ball.rigidbody.velocity;
			// Teach02 shows the second teaching image and freezes the ball where it is.
			g.Run("touch Teach02", "leave Teach02");
			Assert.Equal("m_TeachImage[1]", g.Showing("GStatus_Info"));
			Vector3 at = ball.transform.position;
			g.Run("wait 1");
			Game.Near(at, ball.transform.position);

			// Clicking the image hides it and gives the ball back the velocity saved before.
			g.Run("click GStatus_Info");
			Assert.Null(g.Showing("GStatus_Info"));
			Assert.False(ball.rigidbody.isKinematic);
			Game.Near(velocity, ball.rigidbody.velocity);

			// A second touch in the same try shows nothing; after a restart the image shows again.
			g.Run("touch Teach02", "leave Teach02");
			Assert.Null(g.Showing("GStatus_Info"));
			g.Run("click GStatus_Pause", "click PauseMenu_Restart", "click StartGamebtn", "touch Teach02");
			Assert.Equal("m_TeachImage[1]", g.Showing("GStatus_Info"));
		}
	}

	[Fact]
	public void PathSoundPlaysUnlessItIsPlaying()
	{
		using (var g = new Game("Ball"))
		{
			g.Play(1);
			Assert.Contains("sound: Sound02 from Ball", g.Run("touch Path_Tag", "leave Path_Tag"));
			// The second touch comes while Sound02 still plays, so no new sound starts.
			Assert.DoesNotContain("Sound02", g.Run("touch Path_Tag"));
		}
	}

	[Fact]
	public void AnimatedSpriteShowsItsFrameOfTheSheet()
	{
		using (var g = new Game("Ball"))
		{
			g.Run("wait 1.68");
			// at 1.7 s, frame 17 of the 4 x 3 sheet is frame 5: column 1, middle row
			var material = g["Sprite"].renderer.material;
			// 17 mod 12 = 5. Then 5 mod 4 = 1 gives x 0.25, and 5 div 4 = 1 gives the middle of
			// three rows at y 1/3. The scale is one cell: 1/4 by 1/3.
			Assert.Equal(new Vector2(0.25f, 1f / 3).ToString(), material.GetTextureOffset("_MainTex").ToString());
			Assert.Equal(new Vector2(0.25f, 1f / 3).ToString(), material.GetTextureScale("_MainTex").ToString());
		}
	}

	[Fact]
	public void ButterflyStartsItsAnimationAgainWhenItStops()
	{
		using (var g = new Game("Ball"))
		{
			string said = g.Run("wait 3.5");
			// At least three starts of the fly animation in 3.5 s show it being restarted each
			// time it stops.
			Assert.True(said.Split('\n').Count(l => l == "animation: fly on Butterfly") >= 3);
			Assert.True(g["Butterfly"].animation.isPlaying);
		}
	}

	[Fact]
	public void FollowerTakesItsTargetsPositionAndFacing()
	{
		using (var g = new Game("Ball"))
		{
			g.Run("click Stages[0]");
			Game.Near(g["MainRole"].transform.position, g["Follower"].transform.position);
			Game.Near(g["MainRole"].transform.forward, g["Follower"].transform.forward);
		}
	}

	[Fact]
	public void MirrorCameraClipsAtThePlaneFacingDown()
	{
		using (var g = new Game("Ball"))
		{
			g.Run("wait 0.1");
			var camera = g["MirrorCamera"].camera;
			Matrix4x4 m = camera.projectionMatrix * camera.worldToCameraMatrix;
			Vector4 on = m * new Vector4(0, 0, 5, 1), below = m * new Vector4(0, -1, 5, 1), above = m * new Vector4(0, 1, 5, 1);
			// In clip space a point is kept when -w < z < w, so these checks make y = 0 the near
			// plane. A point on it lands on z = -w, one below is kept, and one above is cut.
			Assert.Equal(-on.w, on.z, 3);
			Assert.True(below.z > -below.w && below.z < below.w, "below: " + below);
			Assert.True(above.z < -above.w, "above: " + above);
		}
	}
}
