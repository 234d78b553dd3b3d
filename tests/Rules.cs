// The rules and branches that the jobs rest on: score and stars, unlocking, seeds, the camera's side.
using System.Linq;
using UnityEngine;
using Xunit;

public class Rules
{
	/// <summary>
	/// Starts the chosen stage, touches the target at once and waits 21 s, long enough for the
	/// success panel whose buttons the callers click.
	/// </summary>
	static void Win(Game g)
	{
		g.Run("click StartGamebtn", "touch Target_Tag", "leave Target_Tag", "wait 21");
	}

	[Fact]
	public void ScoreIsClampedStarsFollowTheBandsAndOnlyABetterScoreIsSaved()
	{
		using (var g = new Game("Ball"))
		{
			g.Run("click Stages[0]");
			// stage 1 has one checkpoint: score (max(0, 400 - time) + 300 for the seeds) x 3, stars by (400 - time) / 2
			var tries = new[] { new[] { 219.5f, 1440, 1, 1440 }, new[] { 169.5f, 1590, 2, 1590 }, new[] { 109.5f, 1770, 3, 1770 }, new[] { 410f, 900, 0, 1770 } };
			// Each row is the wait before the touch, the expected score and stars, and the best
			// score saved so far. The first is (400 - 220 + 300) x 3 = 1440. The last clamps 400 -
			// 410 to 0, giving (0 + 300) x 3 = 900; that is below 1770, so 1770 stays saved.
			foreach (var t in tries)
			{
				g.Run("click StartGamebtn", "wait " + t[0], "touch Target_Tag", "leave Target_Tag", "wait 26");
				// The score is padded to four digits, each compared as its digit texture.
				Assert.Equal(((int)t[1]).ToString("0000").Select(d => "m_NumFont[" + d + "]"), new[] { 0, 1, 2, 3 }.Select(i => g.Showing("Mission_N[" + i + "]")));
				Assert.Equal((int)t[2], new[] { 0, 1, 2 }.Count(i => g.Showing("Mission_Star[" + i + "]") != null));
				Assert.Contains("Score_00=" + t[3] + "\n", g.Saved);
				g.Run("click Mission_ReTry");
			}
			// a failure after those wins shows a score of nought, not the last win's
			for (var i = 0; i < 3; i++) g.Run("click StartGamebtn", "wait 1.1", "touch OutBound", "leave OutBound");
			// Three losses in a row end the try, and all four digits show nought.
			Assert.Equal(Enumerable.Repeat("m_NumFont[0]", 4), new[] { 0, 1, 2, 3 }.Select(i => g.Showing("Mission_N[" + i + "]")));
		}
	}

	[Fact]
	public void OnlyASuccessOnTheNewestStageUnlocksTheNextUpToTheThird()
	{
		using (var g = new Game("Ball"))
		{
			g.Run("click Stages[0]");
			Win(g);
			g.Run("click Mission_ReTry");
			// Winning stage 1, then the newest, unlocks stage 2 even when the player retries
			// instead of moving on.
			Assert.Contains("CurrentMaxIndex=2", g.Saved);

			Win(g);
			Assert.NotNull(g.Showing("Mission_NextLevel"));
			g.Run("click Mission_NextLevel");
			// A second win on stage 1 unlocks nothing, since stage 1 is no longer the newest.
			Assert.Contains("CurrentMaxIndex=2", g.Saved);

			Win(g);
			g.Run("click Mission_NextLevel");
			Assert.Contains("CurrentMaxIndex=3", g.Saved);
			Assert.True(g["Stage03"].activeInHierarchy);

			Win(g);
			// After a win on stage 3, no NextLevel button is offered and the index stays 3.
			Assert.Null(g.Showing("Mission_NextLevel"));
			g.Run("click Mission_MMenu");
			Assert.Contains("CurrentMaxIndex=3", g.Saved);
			Assert.Equal("Stages[2]", g.Showing("Stages[2]"));
		}
	}

	[Fact]
	public void LostBallsHideTheSeedsOneByOneAndTheThirdFailsWithoutUnlocking()
	{
		using (var g = new Game("Ball"))
		{
			g.Play(1);
			g.Run("touch OutBound", "leave OutBound");
			Assert.NotNull(g.Showing("GStatus_Seed01"));
			Assert.Null(g.Showing("GStatus_Seed02"));
			g.Run("click StartGamebtn", "touch OutBound", "leave OutBound");
			Assert.Null(g.Showing("GStatus_Seed01"));
			Assert.Null(g.Showing("Mission_Failure"));

			// The third loss fails the stage, and the menu still shows stage 2 locked.
			string said = g.Run("click StartGamebtn", "touch OutBound", "leave OutBound");
			Assert.Contains("vibrate", said);
			Assert.NotNull(g.Showing("Mission_Failure"));
			Assert.Null(g.Showing("Mission_Success"));
			Assert.Null(g.Showing("Mission_NextLevel"));
			g.Run("click Mission_MMenu");
			Assert.Equal("Stages[10]", g.Showing("Stages[1]"));
		}
	}

	[Fact]
	public void CameraSideWrapsBothWaysAndTheTiltFollowsIt()
	{
		using (var g = new Game("Ball"))
		{
			g.Play(1);
			var ball = g["MainRole"].rigidbody;
			// the push of tilt x for 0.2 s on a mass of 110, on the side that the camera faces
			System.Func<Vector3> push = () =>
			{
				Vector3 before = ball.velocity;
				g.Run("tilt 0.5 0 0", "wait 0.2", "tilt 0 0 0");
				// Dividing by the push of 0.2 s of tilt on one axis leaves a unit vector naming
				// that axis.
				return (ball.velocity - before) / (10 * 0.5f * 1000f / 110 * Engine.Step);
			};
			g.Run("swipe left");
			Game.Near(new Vector3(0, 0, 1), push());
			g.Run("touch TLeft_Tag", "leave TLeft_Tag", "wait 2");
			Game.Near(new Vector3(0, 0, -1), push());
		}
	}
}
