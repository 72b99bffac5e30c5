/*
 * Plays the whole game without a screen through GameScene: each test builds a fresh scene, clicks
 * buttons by name, presses keys or touches the screen, advances a counted number of frames, and
 * then checks the visible panels, UI texts, PlayerPrefs, played sounds and object positions. The
 * helpers wrap the moves that recur: passing a level with a timed jump, dying against the box,
 * continuing from a saved level and sampling a value over 30 frames. The tests run one at a time
 * because the scene sits in static state (Engine's object list, Camera.main, AudioSource.Played,
 * PlayerPrefs, MxUIMgr.Instance) that parallel tests would share.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scene as a player does: one test a job of ../shared/JOBS.md, then the
/// rules the jobs rest on.
/// </summary>
public class GameTests
{
	/// <summary>
	/// The height the cube rests at on the floor; the tests compare against it exactly, both at the
	/// start and after a landing.
	/// </summary>
	const float c_floor = -3.5f;
	/// <summary>
	/// Replaced by every Start call, so a test can call Start again to get a fresh scene while
	/// PlayerPrefs keep what the earlier scene saved.
	/// </summary>
	GameScene m_scene;

	public GameTests()
	{
		// xUnit builds a new instance for every test, so each test begins with no saved level,
		// deaths or settings, and with ButtonInfo.ClickAble, which is static, set back to true.
		PlayerPrefs.DeleteAll();
		ButtonInfo.ClickAble = true;
		Start();
	}

	void Start(int p_editorLevel = 0)
	{
		// p_editorLevel goes straight to GameScene; only the editor-mode test passes 1.
		m_scene = new GameScene(p_editorLevel);
		m_scene.Frames(1);
	}

	static MxUIMgr Ui => MxUIMgr.Instance;

	Vector3 Cube => m_scene.Player.transform.position;

	/// <summary>
	/// The order of the result follows this array, not the order the panels were shown in, so
	/// expectations such as CompleteGameUI before End come from here. activeSelf reads only the
	/// panel's own flag, so a panel counts as shown even when a parent is off.
	/// </summary>
	static string[] Panels => new[] { Ui.MainUI, Ui.GameUI, Ui.PauseUI, Ui.ShopUI, Ui.CompleteGameUI, Ui.start, Ui.End }
		.Where(p_panel => p_panel.activeSelf).Select(p_panel => p_panel.name).ToArray();

	/// <summary>
	/// The sounds played since the last call.
	/// </summary>
	static string[] Sounds()
	{
		// The names are those of the game objects that hold the sources, so "jump" or "Music" is
		// an object name. Every Play is listed, repeats included, which is why two clicks give
		// "button" twice. Tests call this once beforehand to throw away what played earlier.
		string[] sounds = AudioSource.Played.Select(p_source => p_source.gameObject.name).ToArray();
		AudioSource.Played.Clear();
		return sounds;
	}

	void Click(string p_button)
	{
		// Turns a false result from m_scene.Click into a failure that names the button, so a click
		// that goes nowhere cannot pass unnoticed.
		Assert.True(m_scene.Click(p_button), p_button + " is not on screen");
	}

	/// <summary>
	/// A jump 40 frames into a level clears its box; the right edge is reached after 151 frames.
	/// </summary>
	void PassLevel()
	{
		m_scene.Frames(40);
		m_scene.Press(KeyCode.Space);
		m_scene.Frames(110);
	}

	/// <summary>
	/// Without a jump the cube meets the box after about 68 frames: runs until the deaths (or
	/// lives) shown change.
	/// </summary>
	void RunIntoBox()
	{
		string deaths = Ui.DeadTimes.text;
		// Stops at the first frame the text changes, or after 100 frames if it never does; in that
		// case it returns without failing and the test's next assertions catch it.
		for (int i = 0; i < 100 && Ui.DeadTimes.text == deaths; i++)
		{
			m_scene.Frames(1);
		}
	}

	void Continue(int p_level)
	{
		// The saved index is zero-based: Continue(5) stores 4 and the level shown is "5/120", and
		// passing level 1 stores 1.
		PlayerPrefs.SetInt("SavedLevelIndex", p_level - 1);
		Click("BtnContinue");
	}

	/// <summary>
	/// The value after each of 30 frames.
	/// </summary>
	float[] Track(System.Func<float> p_value)
	{
		// A frame is run before each sample, so the 30 values never include the state before the
		// first frame.
		return Enumerable.Range(0, 30).Select(p_frame => { m_scene.Frames(1); return p_value(); }).ToArray();
	}

	static T Obstacle<T>() where T : Component
	{
		// Single throws unless exactly one active object carries T, so this also checks that the
		// level places exactly one such obstacle.
		return Object.FindObjectsOfType<T>().Single();
	}

	[Fact]
	public void Start_ShowsTheMainMenuWithItsMusicAndSavedSettings()
	{
		Assert.Equal(new[] { "MainUI", "Start" }, Panels);
		Assert.Equal("bgm_menu", MxMusic.Instance.audio.clip.name);
		Assert.True(MxMusic.Instance.audio.isPlaying);
		Assert.True(PlayerPrefs.GetInt("CanDeathTimes", 0) >= 1);
		// For example, an aspect of 2 would give a size of 5; the size follows the screen's shape.
		Assert.Equal(10f / Camera.main.aspect, Camera.main.orthographicSize, 4);
		// Index 1 of each sprite array is the "on" picture; the settings test expects index 0 once
		// the setting is switched off.
		Assert.Same(Ui.sprMusic[1], Ui.chkMusic.GetComponent<SpriteRenderer>().sprite);
		Assert.Same(Ui.sprSound[1], Ui.chkSound.GetComponent<SpriteRenderer>().sprite);
	}

	[Fact]
	public void NewGame_StartsLevelOneWithTheCubeRunningFromTheLeftEdge()
	{
		Click("BtnNewGame");
		m_scene.Frames(1);

		Assert.Equal(new[] { "GameUI" }, Panels);
		Assert.Equal("1/120", Ui.levelIndicator.text);
		Assert.Equal("0", Ui.DeadTimes.text);
		Assert.Equal("Tap the screen to jump to escape the box", Ui.txtGuide.text);
		Assert.StartsWith("game_play0", MxMusic.Instance.audio.clip.name);
		Assert.True(Cube.x > -10 && Cube.x < -9.5f);
		Assert.Equal(c_floor, Cube.y);
	}

	[Fact]
	public void Jump_LiftsAndSpinsTheCubeAndLandsItPastTheBox()
	{
		Click("BtnNewGame");
		m_scene.Frames(40);
		Sounds();
		m_scene.Press(KeyCode.Space);
		Assert.Equal(new[] { "jump" }, Sounds());

		// Frame 59 is still in the air, well before the landing near frame 65, so the height and
		// the spin are checked mid-flight.
		m_scene.Frames(59);
		Assert.True(Cube.y > c_floor);
		Assert.NotEqual(Quaternion.identity, m_scene.Player.transform.rotation);

		// 2 x JumpSpeed / Gravity = 14 / 13 s, under 65 frames.
		m_scene.Frames(6);
		Assert.Equal(c_floor, Cube.y);
		Assert.Equal(Quaternion.identity, m_scene.Player.transform.rotation);
		// An x past 1 means the cube landed beyond the box, and the death count of "0" shows it
		// did not hit it.
		Assert.True(Cube.x > 1);
		Assert.Equal("0", Ui.DeadTimes.text);
	}

	[Fact]
	public void PassLevel_LoadsTheNextLevelAndDropsTheGuideFromLevelFour()
	{
		Click("BtnNewGame");
		PassLevel();
		Assert.Equal("2/120", Ui.levelIndicator.text);
		Assert.Equal(1, PlayerPrefs.GetInt("SavedLevelIndex", 0));
		Assert.True(Cube.x < -9.5f);

		// The guide is still there on level 3; it goes only when level 4 starts.
		PassLevel();
		Assert.NotEmpty(Ui.txtGuide.text);
		Assert.True(Ui.sprTouch.activeSelf);
		PassLevel();
		Assert.Equal("4/120", Ui.levelIndicator.text);
		Assert.Empty(Ui.txtGuide.text);
		Assert.False(Ui.sprTouch.activeSelf);
	}

	[Fact]
	public void Die_ThrowsDebrisAndSendsTheCubeBackCountingTheDeath()
	{
		Click("BtnNewGame");
		Sounds();
		RunIntoBox();

		Assert.Equal("1", Ui.DeadTimes.text);
		Assert.Equal(1, PlayerPrefs.GetInt("DeadTimes", 0));
		Assert.Contains("death", Sounds());
		Assert.True(Cube.x < -8);
		// Each death leaves 30 MxLifeTime pieces, and after 300 more frames none may be left, even
		// though the game is paused first.
		Assert.Equal(30, Object.FindObjectsOfType<MxLifeTime>().Length);
		Click("BtnPause");
		m_scene.Frames(300);
		Assert.Empty(Object.FindObjectsOfType<MxLifeTime>());
	}

	[Fact]
	public void Continue_LoadsTheSavedLevelAndDeathCount()
	{
		PlayerPrefs.SetInt("DeadTimes", 3);
		Continue(5);

		Assert.Equal("5/120", Ui.levelIndicator.text);
		Assert.Equal("3", Ui.DeadTimes.text);
	}

	[Fact]
	public void Challenge_CountsLevelsAndEndsOnTheLastLife()
	{
		Click("BtnChallenge");
		// In a challenge the indicator shows the level with no "/120", and DeadTimes shows the
		// lives left, starting at 1.
		Assert.Equal("1", Ui.levelIndicator.text);
		Assert.Equal("1", Ui.DeadTimes.text);

		PassLevel();
		Assert.Equal("2", Ui.levelIndicator.text);
		Assert.Equal(2, PlayerPrefs.GetInt("SavedChallengeLevelIndex", 0));

		RunIntoBox();
		// Clears the first death's sounds, so the gameOver check below can only be met by the
		// second death.
		Sounds();
		RunIntoBox();
		Assert.Equal(new[] { "CompleteGameUI", "End" }, Panels);
		Assert.Contains("gameOver", Sounds());
		// The achievement stores the level reached, 2, as in SavedChallengeLevelIndex.
		Assert.Equal(2, PlayerPrefs.GetInt("challengeAchievementKey", 0));
	}

	[Fact]
	public void Challenge_LivesCountDownBeforeTheGameEnds()
	{
		Click("BtnChallenge");
		Assert.Equal("1", Ui.DeadTimes.text);

		RunIntoBox();
		Assert.Equal("0", Ui.DeadTimes.text);
		Assert.Equal(new[] { "GameUI" }, Panels);

		RunIntoBox();
		Assert.Equal(new[] { "CompleteGameUI", "End" }, Panels);
		// CanDeathTimes is 1, the same as the single life shown when the challenge started.
		Assert.Equal(1, PlayerPrefs.GetInt("CanDeathTimes", 0));
	}

	[Fact]
	public void CompletionScreen_PlaysTheModeAgainOrGoesBack()
	{
		Click("BtnChallenge");
		RunIntoBox();
		RunIntoBox();

		Click("BtnPlayAgain");
		Assert.Equal(new[] { "GameUI" }, Panels);
		Assert.Equal(GameMode.Challenge, MxGameMgr.Instance.gameMode);
		Assert.Equal("1", Ui.levelIndicator.text);

		RunIntoBox();
		RunIntoBox();
		Click("BtnBack1");
		Assert.Equal(new[] { "MainUI", "Start" }, Panels);
	}

	[Fact]
	public void FinishingLevel120_SavesTheAchievementAndLoadsTheEndScene()
	{
		PlayerPrefs.SetInt("DeadTimes", 3);
		Continue(120);
		PassLevel();

		Assert.Equal("EndScene", Application.loadedLevel);
		// The level achievement takes the death count set before continuing, 3, and not the level
		// number.
		Assert.Equal(3, PlayerPrefs.GetInt("levelAchievementKey", -1));
	}

	[Fact]
	public void Pause_StopsTheGameUntilContinuedAndBackEndsTheChallenge()
	{
		Click("BtnChallenge");
		PassLevel();
		Click("BtnPause");
		float x = Cube.x;
		m_scene.Frames(30);
		Assert.Equal(new[] { "PauseUI" }, Panels);
		// With timeScale at 0, thirty frames must leave the cube's x exactly where it was.
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(x, Cube.x);

		Click("BtnContinue1");
		m_scene.Frames(1);
		Assert.Equal(new[] { "GameUI" }, Panels);
		Assert.True(Cube.x > x);

		Click("BtnPause");
		Click("BtnBack");
		Assert.Equal(new[] { "MainUI", "Start" }, Panels);
		Assert.Equal(1, Time.timeScale);
		// Leaving the challenge at level 2 keeps 2 as the achievement but puts the saved challenge
		// level back from 2 to 1.
		Assert.Equal(2, PlayerPrefs.GetInt("challengeAchievementKey", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("SavedChallengeLevelIndex", 0));
	}

	[Fact]
	public void Shop_OpensFromPauseAndReturnsToTheGame()
	{
		Click("BtnNewGame");
		Click("BtnPause");
		Click("BtnShop");
		Assert.Equal(new[] { "ShopUI" }, Panels);

		Sounds();
		Click("BtnItem1");
		Click("BtnItem2");
		Assert.Equal(new[] { "button", "button" }, Sounds());

		Click("BtnBack2");
		Assert.Equal(new[] { "GameUI" }, Panels);
		Assert.Equal(1, Time.timeScale);
		Assert.True(MxGameMgr.Instance.Running);
	}

	[Fact]
	public void MusicAndSound_FlipTheirPrefsAndCheckboxesAndAreKeptAcrossARestart()
	{
		Click("BtnMusic");
		m_scene.Frames(1);
		Assert.Equal(0, PlayerPrefs.GetInt("MusicKey", 1));
		Assert.Same(Ui.sprMusic[0], Ui.chkMusic.GetComponent<SpriteRenderer>().sprite);
		Assert.False(MxMusic.Instance.audio.isPlaying);
		Click("BtnMusic");
		m_scene.Frames(1);
		Assert.True(MxMusic.Instance.audio.isPlaying);

		Click("BtnSound");
		Assert.Equal(0, PlayerPrefs.GetInt("SoundKey", 1));
		Assert.Same(Ui.sprSound[0], Ui.chkSound.GetComponent<SpriteRenderer>().sprite);
		Sounds();
		Click("BtnNewGame");
		// The jump is pressed on purpose so that a jump sound and a death sound would both play if
		// sound were on; afterwards only the music object may appear in the list.
		m_scene.Press(KeyCode.Space);
		RunIntoBox();
		Assert.Equal("1", Ui.DeadTimes.text);
		Assert.DoesNotContain(Sounds(), p_sound => p_sound != "Music");

		// A new scene without clearing PlayerPrefs, which shows that the settings are read back
		// from them.
		Start();
		Assert.False(Ui.EnableSound);
		Assert.True(Ui.EnableMusic);
		Assert.Same(Ui.sprSound[0], Ui.chkSound.GetComponent<SpriteRenderer>().sprite);
	}

	[Fact]
	public void MoreGames_OpensTheStore()
	{
		Click("BtnMoreGame");

		Assert.Contains("store", Application.openedURL);
	}

	[Fact]
	public void Escape_QuitsFromTheMainMenuOnly()
	{
		Click("BtnNewGame");
		m_scene.Press(KeyCode.Escape);
		// Escape during play does nothing; only once Back has returned to the main menu does it
		// request a quit.
		Assert.False(Application.quitRequested);

		Click("BtnPause");
		Click("BtnBack");
		m_scene.Press(KeyCode.Escape);
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void Colours_OfTheLevelReachTheCameraAndBothMaterials()
	{
		Continue(9);
		m_scene.Frames(1);

		MxLevel level = MxLevel.Instance;
		// The camera's background takes the level's obstacle colour, not its background colour.
		Assert.Equal(level.ObstacleColor, Camera.main.backgroundColor);
		Assert.Equal(level.BackgroundColor, MxColorMgr.Instance.BackgroundMaterial.color);
		Assert.Equal(level.ObstacleColor, MxColorMgr.Instance.ObstacleMaterial.color);
	}

	[Fact]
	public void Fly_ComesInFromTheRightEdgeAndIsPutBackByADeath()
	{
		Continue(2);
		m_scene.Frames(2);
		Transform fly = Obstacle<MxFly>().transform;
		Assert.InRange(fly.position.x, 9.5f, 10);
		m_scene.Frames(30);
		Assert.InRange(fly.position.x, 5, 7);
		Assert.InRange(fly.position.y, c_floor, c_floor + 0.6f);

		RunIntoBox();
		Assert.Equal("1", Ui.DeadTimes.text);
		// After the death the fly is back at exactly x = 10, the right edge it started from.
		Assert.Equal(10, fly.position.x);
	}

	[Fact]
	public void FlexLeftRightAndOscillate_MoveTheirBoxes()
	{
		Continue(3);
		Transform flex = Obstacle<MxFlex>().transform;
		float[] heights = Track(() => flex.localScale.y);
		Assert.True(heights.Min() >= 1 && heights.Max() > heights.Min());

		// Each obstacle is tested in a fresh scene, because Obstacle needs exactly one active
		// object of its kind.
		Start();
		Continue(4);
		Transform leftRight = Obstacle<MxLeftRight>().transform;
		float[] xs = Track(() => leftRight.position.x);
		Assert.True(xs.Min() >= -1 && xs.Max() <= 1 && xs.Max() > xs.Min());

		Start();
		Continue(5);
		Transform oscillate = Obstacle<MxOscillate>().transform;
		float[] ys = Track(() => oscillate.position.y);
		// The box moves up and down by at most 0.31 around the floor height.
		Assert.True(ys.Min() >= c_floor - 0.31f && ys.Max() <= c_floor + 0.31f && ys.Max() > ys.Min());
	}

	[Fact]
	public void Dark_FlashesTheBackgroundBetweenTheLevelsColours()
	{
		Continue(6);
		m_scene.Frames(30);
		MxLevel level = MxLevel.Instance;
		Assert.Equal(level.BackgroundColor, MxColorMgr.Instance.BackgroundMaterial.color);

		m_scene.Frames(40);
		// Between frame 30 and frame 70 the background has switched from the background colour to
		// the obstacle colour.
		Assert.Equal(level.ObstacleColor, MxColorMgr.Instance.BackgroundMaterial.color);
	}

	[Fact]
	public void Triger_PickupFlattensTheBoxWithoutKillingAndADeathPutsItBack()
	{
		Continue(7);
		// Of the level's box colliders, only the box itself is expected to be on layer 0; Single
		// fails if there are none or several.
		Transform box = MxLevel.Instance.gameObject.GetComponentsInChildren<BoxCollider>().Single(p_box => p_box.gameObject.layer == 0).transform;
		MxTriger pickup = Obstacle<MxTriger>();
		m_scene.Frames(2);
		Assert.Equal(3, box.localScale.y);

		m_scene.Frames(40);
		Assert.Equal("0", Ui.DeadTimes.text);
		Assert.False(pickup.renderer.enabled);
		// Running through the pickup takes the box from a height of 3 down to about 1 without
		// counting a death.
		Assert.InRange(box.localScale.y, 0.9f, 1f);

		RunIntoBox();
		Assert.Equal("1", Ui.DeadTimes.text);
		Assert.Equal(3, box.localScale.y);
		Assert.True(pickup.renderer.enabled && pickup.collider.enabled);
	}

	[Fact]
	public void EditorMode_PlaysThePlacedLevelAtOnceAndRestartsIt()
	{
		Start(1);
		MxLevel level = MxLevel.Instance;
		Assert.Empty(Panels);
		Assert.True(Cube.x > -10);

		PassLevel();
		Assert.True(Cube.x < -9.5f);
		// In editor mode, passing the level puts the cube back at the left edge of the same
		// MxLevel, and no death count is shown.
		Assert.Same(level, MxLevel.Instance);
		Assert.Empty(Ui.DeadTimes.text);
	}

	[Fact]
	public void Button_ShrinksWhilePressedAndClicksAfterItIsRestored()
	{
		GameObject more = GameObject.Find("BtnMoreGame");
		GameObject music = GameObject.Find("BtnMusic");
		more.SendMessage("OnMouseDown");
		music.SendMessage("OnMouseDown");
		m_scene.Frames(10);
		// Off a phone both buttons can be held down at once, and each shrinks to 0.85.
		Assert.Equal(0.85f, more.transform.localScale.x, 3);
		Assert.Equal(0.85f, music.transform.localScale.x, 3);

		more.SendMessage("OnMouseUp");
		m_scene.Frames(5);
		// Five frames after the release the button has not clicked yet; the URL opens only once
		// the scale is back to 1, ten frames after the release.
		Assert.Null(Application.openedURL);
		m_scene.Frames(5);
		Assert.Equal(1, more.transform.localScale.x, 3);
		Assert.NotNull(Application.openedURL);
	}

	[Fact]
	public void Button_OnAPhoneIsHeldOneAtATimeAndCancelledBySlidingOff()
	{
		Application.platform = RuntimePlatform.Android;
		GameObject newGame = GameObject.Find("BtnNewGame");
		GameObject challenge = GameObject.Find("BtnChallenge");
		newGame.SendMessage("OnMouseDown");
		challenge.SendMessage("OnMouseDown");
		m_scene.Frames(10);
		Assert.Equal(0.85f, newGame.transform.localScale.x, 3);
		// On Android the second press is ignored while the first button is held, so that button
		// stays at full size.
		Assert.Equal(1, challenge.transform.localScale.x);

		// A moved touch at (0, 0), off the held button, cancels it: it grows back and no panel
		// changes; the click that follows shows the hold was released.
		Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(0, 0) });
		m_scene.Frames(1);
		Input.SetTouches();
		m_scene.Frames(20);
		Assert.Equal(1, newGame.transform.localScale.x, 3);
		Assert.Equal(new[] { "MainUI", "Start" }, Panels);

		Click("BtnChallenge");
		Assert.Equal(new[] { "GameUI" }, Panels);
	}

	[Fact]
	public void Jump_ByTouchOnlyStartsFromTheFloor()
	{
		Click("BtnNewGame");
		m_scene.Frames(39);
		Sounds();
		m_scene.TouchScreen();
		m_scene.Frames(20);
		Assert.True(Cube.y > c_floor + 1);

		// This second touch comes in mid-air and must not start another jump: only one jump sound
		// plays, and 65 frames after the first touch the cube is back on the floor.
		m_scene.TouchScreen();
		m_scene.Frames(45);
		Assert.Equal(new[] { "jump" }, Sounds());
		Assert.Equal(c_floor, Cube.y);
	}
}
