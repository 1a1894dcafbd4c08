// The level scene S01: start, lanes, barriers, blocking, the enemy, firing, the timer, music,
// death, the camera and the small effects.
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : Play
{
	[Fact]
	public void APlayedLevelStartsAtOnceWithMusic()
	{
		// A record of 10 is above 1, so the level skips its tutorial and the timer starts straight
		// away.
		Level(2, 10);
		var timer = Find<TimerScript>();
		Assert.True(CameraScript.on);
		Assert.True(timer.a.isPlaying);
		Assert.Contains(timer.music_text.text, timer.track_name);
		Run(1);
		// The range allows for frame stepping around one second.
		Assert.InRange(TimerScript.lvlTimer, 0.9f, 1.1f);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AnUnplayedLevelRunsTheTutorialUntilEscapeOrItsButton(bool escape)
	{
		// A record of 1 is not above 1, so the tutorial runs; during it the timer holds at 0 and
		// the camera rig looks straight down.
		Level(0, 1);
		Assert.True(RunUntil(() => Info.text == "press here\nto fire!", 1));
		Run(1);
		Assert.False(CameraScript.on);
		Assert.Equal(0, TimerScript.lvlTimer);
		Assert.Equal(90, Engine.Named("Camera Rig").transform.eulerAngles.x);
		if (escape) Key(KeyCode.Escape); else Button("Tutorial");
		Run(0.5f);
		Assert.True(CameraScript.on);
		// Leaving the tutorial turns the chase camera on and starts the timer.
		Assert.True(TimerScript.lvlTimer > 0.4f);
	}

	[Fact]
	public void ArrowsAndTapsMoveTheMotorALaneAndTheCarFollows()
	{
		Level(0, 10);
		Barriers.enabled = false;
		var car = Engine.Named("Player").transform;
		Key(KeyCode.RightArrow);
		// The motor moves a full lane of 10 at once on the key press; the car only reaches it over
		// the following half second, checked to one decimal.
		Assert.Equal(10, Motor.position.x);
		Run(0.5f);
		Assert.Equal(10, car.position.x, 1);
		// A tap at x 200 moves one lane left and one at x 1000 one lane right.
		Engine.Tap(200, 360);
		Engine.Frame();
		Assert.Equal(0, Motor.position.x);
		Run(0.5f);
		Engine.Tap(1000, 360);
		Engine.Frame();
		Assert.Equal(10, Motor.position.x);
	}

	[Fact]
	public void ALaneChangeWaitsForTheCarToCatchUpAndTheEngineToSettle()
	{
		Level(0, 10);
		Barriers.enabled = false;
		Key(KeyCode.LeftArrow);
		// Four frames after the first move the engine value is still at least 0.5, so the second
		// press is ignored and the motor stays at -10; only after it falls below 0.5 does the
		// third press reach -20.
		Run(4 / 60f);
		Assert.True(Mathf.Abs(MotorScript.engine) >= 0.5f);
		Key(KeyCode.LeftArrow);
		Assert.Equal(-10, Motor.position.x);
		Assert.True(RunUntil(() => Mathf.Abs(MotorScript.engine) < 0.5f, 1));
		Key(KeyCode.LeftArrow);
		Assert.Equal(-20, Motor.position.x);
	}

	[Fact]
	public void BarriersComeAtThePlayerAndOneInItsLaneKills()
	{
		Level(0, 10);
		var barrier = Barriers.barriers[0];
		// The barrier must appear within two seconds and then move toward negative z each frame;
		// in the player's lane it kills within three seconds and adds one to the stored death
		// count.
		Assert.True(RunUntil(() => barrier.gameObject.activeSelf, 2));
		float z = barrier.position.z;
		Engine.Frame();
		Assert.True(barrier.position.z < z);
		Assert.True(RunUntil(() => CarScript.dead, 3));
		Assert.Equal(1, PlayerPrefs.GetInt("Death"));
	}

	// The time between the first two barriers at a level's starting speed.
	static float SpawnInterval(int level)
	{
		// The interval is measured in game time from the first active barrier to the second, with
		// a record of 10 so the tutorial is skipped.
		Level(level, 10);
		Assert.True(RunUntil(() => Barriers.barriers.Any(b => b.gameObject.activeSelf), 2));
		float first = Time.time;
		Assert.True(RunUntil(() => Barriers.barriers.Count(b => b.gameObject.activeSelf) == 2, 1));
		return Time.time - first;
	}

	[Fact]
	public void BarriersComeFasterAtHigherSpeed()
	{
		// The expected value works out to about 0.498 and is compared to one decimal, so any
		// interval that rounds to 0.5 passes.
		Assert.Equal(0.8f - 0.2f * 68 / 45, SpawnInterval(0), 1);
		float slow = SpawnInterval(0);
		// The engine is reset so level 4 starts fresh; its interval must be at least 0.05 seconds
		// shorter than level 0's.
		Engine.Reset();
		Assert.True(SpawnInterval(4) < slow - 0.05f);
	}

	// Sends barrier `index` past the player from x and reports what it did.
	static void Pass(int index, float x)
	{
		// The barrier is placed at z 30 in lane x and run until it is behind z -5, for at most a
		// second; that wait's result is not checked, and one more frame lets the pass be handled.
		var b = Barriers.barriers[index];
		b.position = new Vector3(x, -1, 30);
		b.gameObject.SetActive(true);
		RunUntil(() => b.position.z < -5, 1);
		Engine.Frame();
	}

	/// <summary>
	/// From the player's lane at 0, a plain barrier at 4.9 kills, at 5.1 and 10.4 only plays the
	/// near-miss sound, and at 10.6 does neither; none of them blocks.
	/// </summary>
	[Theory]
	[InlineData(4.9f, true, false)]
	[InlineData(5.1f, false, true)]
	[InlineData(10.4f, false, true)]
	[InlineData(10.6f, false, false)]
	public void APlainBarrierKillsWithinFiveAndIsANearMissWithinTenAndAHalf(float x, bool dead, bool nearMiss)
	{
		Level(0, 10);
		Pass(0, x);
		Assert.Equal(dead, CarScript.dead);
		Assert.Equal(nearMiss, Barriers.a.isPlaying);
		Assert.False(MotorScript.blocked);
	}

	[Theory]
	[InlineData(10f)]
	[InlineData(-10f)]
	public void ASideBarrierBlocksOnTheSideItReaches(float x)
	{
		Level(0, 10);
		Pass(5, x);
		// The side barrier's x scale is read as an int: at 1, x 10 gives -10 < 5 and blocks while
		// x -10 does not; otherwise the test expects the opposite.
		int left = (int)Barriers.barriers[5].localScale.x;
		Assert.Equal(left == 1 ? -x < 5 : -x > -5, MotorScript.blocked);
		Assert.False(CarScript.dead);
	}

	/// <summary>
	/// The trap at 7.4 breaks with five particles and lets the player on; at 7.6 it blocks and
	/// emits none.
	/// </summary>
	[Theory]
	[InlineData(7.4f, false)]
	[InlineData(7.6f, true)]
	public void ATrapBreaksWithinSevenAndAHalfAndBlocksFurther(float x, bool blocked)
	{
		Level(0, 10);
		var broke = Find<ParticleSystem>("Trap Broken");
		Pass(4, x);
		Assert.Equal(blocked, MotorScript.blocked);
		Assert.Equal(blocked ? 0 : 5, broke.emitted);
	}

	[Fact]
	public void BlockedStopsLaneChangesUntilXFreesThePlayer()
	{
		Level(0, 10);
		// A trap at 20 is far past the 7.5 limit, so it blocks, and the timer text and info then
		// show the blocked state.
		Pass(4, 20);
		Assert.True(MotorScript.blocked);
		Assert.Equal("blocked", Find<TextMesh>("Timer Text").text);
		Assert.Equal("left + right", Info.text);
		Run(0.5f);
		// While blocked a lane change leaves the motor at 0; X clears the block and the timer goes
		// back to its two-digit-pairs form.
		Key(KeyCode.LeftArrow);
		Assert.Equal(0, Motor.position.x);
		Key(KeyCode.X);
		Assert.False(MotorScript.blocked);
		Assert.Equal("", Info.text);
		Run(0.2f);
		Assert.Matches(@"^\d\d:\d\d$", Find<TextMesh>("Timer Text").text);
	}

	// Level 3 sends the enemy after a second; the barriers are then stopped to watch it alone.
	static GameObject EnemyArrives()
	{
		// Level 3 brings the enemy within two seconds; stopping the barrier coroutines and hiding
		// every barrier leaves the enemy as the only danger.
		Level(3, 10);
		var enemy = Engine.Named("Enemy");
		Assert.True(RunUntil(() => enemy.activeSelf, 2));
		Barriers.StopAllCoroutines();
		foreach (var b in Barriers.barriers) b.gameObject.SetActive(false);
		return enemy;
	}

	[Fact]
	public void TheEnemyChasesAndFiresRocketsWhoseMarksShowWhereTheyLand()
	{
		var enemy = EnemyArrives();
		// The enemy arrives near z -5, rounded to a whole number, then moves ahead past z 5 before
		// its rocket shows.
		Assert.Equal(-5, enemy.transform.position.z, 0);
		Run(0.1f);
		Assert.Equal("be ready!", Info.text);
		var rocket = Find<EnemyRocket>();
		Assert.True(RunUntil(() => rocket.gameObject.activeSelf, 10));
		Assert.True(enemy.transform.position.z > 5);
		Assert.True(RunUntil(() => rocket.mark.gameObject.activeSelf, 2));
		// The landing mark lines up with the motor's lane, and a player who stays there dies
		// within three seconds.
		Assert.Equal(Motor.position.x, rocket.mark.position.x, 0);
		Assert.True(RunUntil(() => CarScript.dead, 3));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AnEnemyRocketKillsOnlyAPlayerStillInTheAimedLane(bool dodge)
	{
		EnemyArrives();
		var rocket = Find<EnemyRocket>();
		Assert.True(RunUntil(() => rocket.mark.gameObject.activeSelf, 12));
		// Moving one lane right after the mark appears dodges the rocket; the extra frame after
		// the rocket vanishes lets the hit be settled.
		if (dodge) Key(KeyCode.RightArrow);
		Assert.True(RunUntil(() => !rocket.gameObject.activeSelf, 3));
		Engine.Frame();
		Assert.Equal(!dodge, CarScript.dead);
	}

	[Fact]
	public void ARocketFiredAtTheEnemyHomesInKillsItAndCountsIt()
	{
		var enemy = EnemyArrives();
		Run(0.25f);
		// The up arrow fires the player's rocket; the hit raises the stored enemy count to 1 and
		// hides the rocket, and the enemy leaves within five seconds.
		Key(KeyCode.UpArrow);
		var rocket = Find<RocketScript>();
		Assert.True(rocket.gameObject.activeSelf);
		Assert.True(RunUntil(() => PlayerPrefs.GetInt("Enemy") == 1, 3));
		Assert.False(rocket.gameObject.activeSelf);
		Assert.True(RunUntil(() => !enemy.activeSelf, 5));
		Assert.False(CarScript.dead);
	}

	[Fact]
	public void TheFireButtonShowsWhileTheEnemyIsThereAndFires()
	{
		var enemy = EnemyArrives();
		Run(0.5f);
		// Button fails the test if the Fire button cannot be pressed, so this also checks that it
		// is shown.
		Button("Fire");
		Assert.True(Find<RocketScript>().gameObject.activeSelf);
	}

	[Fact]
	public void TheTimerCountsSpeedsUpEveryFifteenSecondsAndUnlocksAtThirty()
	{
		Level(0, 10);
		Barriers.enabled = false;
		// One frame adds 1/60, so the timer reads 12.345 when the text is checked.
		TimerScript.lvlTimer = 12.345f - 1 / 60f;
		Engine.Frame();
		Assert.Equal("12:34", Find<TextMesh>("Timer Text").text);
		// Crossing 15 seconds shows "speed up!" and a speed that rounds to 73 but does not unlock;
		// crossing 30 raises progress to 1.
		TimerScript.lvlTimer = 14.99f;
		Assert.True(RunUntil(() => Info.text == "speed up!", 1));
		Assert.Equal(73, MotorScript.speed, 0);
		Assert.Equal(0, PlayerPrefs.GetInt("Progress Int"));
		TimerScript.lvlTimer = 29.99f;
		Assert.True(RunUntil(() => PlayerPrefs.GetInt("Progress Int") == 1, 1));
	}

	/// <summary>
	/// Level 6 with progress 6 runs the credits and sets progress to 10; with progress 7 it only
	/// speeds up and keeps 7; level 5 with progress 2 raises it to 6.
	/// </summary>
	[Theory]
	[InlineData(6, 6, "credits 1", 10)]
	[InlineData(6, 7, "speed up!", 7)]
	[InlineData(5, 2, "speed up!", 6)]
	public void OnlyTheFirstUnlockOnLevelSixRunsTheCredits(int level, int progress, string info, int progressAfter)
	{
		PlayerPrefs.SetInt("Progress Int", progress);
		Level(level, 10);
		Barriers.enabled = false;
		TimerScript.lvlTimer = 29.99f;
		Run(0.5f);
		Assert.Equal(info, Info.text);
		Assert.Equal(progressAfter, PlayerPrefs.GetInt("Progress Int"));
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	public void MusicNeverRepeatsTheLastTrack(int last)
	{
		// Each of five seeds starts a fresh engine, and oldM is set after the reset and the seed,
		// just before the level picks a track.
		for (int seed = 0; seed < 5; seed++)
		{
			Engine.Reset();
			Random.InitState(seed);
			TimerScript.oldM = last;
			Level(1, 10);
			var timer = Find<TimerScript>();
			int played = System.Array.IndexOf(timer.sounds, timer.a.clip);
			// The played clip must differ from the one set as last, and it becomes the new last.
			Assert.NotEqual(last, played);
			Assert.Equal(played, TimerScript.oldM);
			Assert.Equal(timer.track_name[played], timer.music_text.text);
		}
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void EscapeCrashesOnlyInChaseView(bool topDown)
	{
		Level(0, 10);
		Barriers.enabled = false;
		// O switches to the top-down view, where Escape does nothing: the car lives, time keeps
		// its scale of 1, no death is counted and the crash camera never shows.
		if (topDown) Key(KeyCode.O);
		Key(KeyCode.Escape);
		Assert.Equal(!topDown, CarScript.dead);
		Assert.Equal(topDown, Time.timeScale == 1);
		Assert.Equal(topDown ? 0 : 1, PlayerPrefs.GetInt("Death"));
		Assert.Equal(!topDown, RunUntil(() => Engine.Named("Crash Camera").activeSelf, 3));
	}

	[Fact]
	public void OTogglesTheChaseAndTopDownViews()
	{
		Level(0, 10);
		Barriers.enabled = false;
		var rig = Engine.Named("Camera Rig").transform;
		Key(KeyCode.O);
		Assert.False(CameraScript.on);
		Assert.Equal(90, rig.eulerAngles.x);
		// Back in chase view the rig starts between 40 and 45 degrees with the camera tilted, and
		// within two seconds it settles to 0; DeltaAngle turns a reading such as 360 into 0.
		Key(KeyCode.O);
		Assert.True(CameraScript.on);
		Assert.InRange(rig.eulerAngles.x, 40, 45);
		Assert.NotEqual(Vector3.zero, Find<CameraScript>().transform.localEulerAngles);
		Run(2);
		Assert.Equal(0, Mathf.DeltaAngle(0, rig.eulerAngles.x), 0);
	}

	[Theory]
	[InlineData(4)]
	[InlineData(5)]
	public void TheSkyTakesTheLevelsColours(int level)
	{
		Level(level, 10);
		Barriers.enabled = false;
		// After four seconds the sky gradient's third vertex colour matches the level's top colour
		// in red and green to one decimal.
		Run(4);
		var top = Find<CameraScript>().topColors[level];
		var sky = Find<MeshFilter>("Gradient").mesh.colors[2];
		Assert.Equal(top.r, sky.r, 1);
		Assert.Equal(top.g, sky.g, 1);
	}

	[Fact]
	public void TheFpsReadoutShowsTheFrameRate()
	{
		Level(0, 10);
		Run(1);
		// The readout shows two decimals, and stepping at 60 frames a game second gives exactly
		// 60.00.
		Assert.Equal("60.00", Find<UnityEngine.UI.Text>("FPS Text").text);
	}

	[Fact]
	public void TheHorizonJittersTheRoadScrollsTheMarkerHopsAndExplosionsBoom()
	{
		Level(0, 10);
		Barriers.enabled = false;
		// The level start sets off five explosion particles and their sound, and the engine sound
		// plays at a pitch between 0.5 and 1.
		Assert.Equal(5, Find<ParticleSystem>("Explode").emitted);
		Assert.True(Find<AudioSource>("Explode").isPlaying);
		var engine = Find<AudioSource>("Engine Sound");
		Assert.True(engine.isPlaying);
		Assert.InRange(engine.pitch, 0.5f, 1);
		Key(KeyCode.RightArrow);
		Run(1);
		// After a move right the road follows the player to x 10.
		Assert.Equal(10, Engine.Named("Road").transform.position.x, 1);
		var ys = Find<MeshFilter>("Horizon").mesh.vertices.Select(v => v.y).ToArray();
		// Horizon heights stay between -2 and 2 plus ten times the camera shake, and they must not
		// all be equal.
		Assert.All(ys, y => Assert.InRange(y, -2, 2 + CameraScript.shakeMgt * 10));
		Assert.True(ys.Distinct().Count() > 1);
		var marker = Engine.Named("Motor Enemy").transform;
		// Over 60 frames the marker always sits at one of four lane offsets from the motor, from
		// -20 to 10, at height 1.
		var xs = Enumerable.Range(0, 60).Select(i => { Engine.Frame(); return marker.position.x - Motor.position.x; }).ToArray();
		Assert.All(xs, x => Assert.Contains(x, new[] { -20f, -10f, 0f, 10f }));
		Assert.Equal(1, marker.position.y);
	}
}
