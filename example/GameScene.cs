/*
 * The host's part, done by Unity's editor and player for the real game: builds the scene (camera,
 * background, player, managers, the five UI panels) and the Resources (the music clips and the
 * levels Level1..Level120), and plays a player's input into the stand-in's frame loop. Blank
 * placeholders stand for all art and sound. The tests build their scene with it too.
 */
using System.Linq;
using UnityEngine;

public class GameScene
{
	const int c_uiLayer = 5;
	const int c_pickupLayer = 8;

	public readonly GameObject Player;

	/// <summary>
	/// Builds the scene; a level number places that level in it and runs Editor mode.
	/// </summary>
	public GameScene(int p_editorLevel = 0)
	{
		Engine.Reset();
		foreach (string clip in new[] { "bgm_menu", "game_play00", "game_play01", "game_play02" })
		{
			Resources.Add("Musics/" + clip, new AudioClip { name = clip });
		}
		AddLevels();

		Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
		GameObject background = new GameObject("Background");
		background.transform.localScale = new Vector3(20, 8, 1);
		background.transform.position = new Vector3(0, 0, 1);
		GameObject start = new GameObject("Start");
		GameObject end = new GameObject("End");

		Player = new GameObject("Player");
		Player.AddComponent<BoxCollider>();
		MxPlayer player = Player.AddComponent<MxPlayer>();
		player.smash = Child(Player, "Smash");
		player.smash.AddComponent<Rigidbody>();
		player.smash.AddComponent<MxLifeTime>();
		player.smash.SetActive(false);
		GameObject effect = Child(Player, "PassLevelEffect");
		player.PassLevelEffect = effect.AddComponent<ParticleSystem>();
		effect.SetActive(false);

		GameObject managers = new GameObject("Managers");
		MxGameMgr gameMgr = managers.AddComponent<MxGameMgr>();
		gameMgr.mode = p_editorLevel > 0 ? Mode.Editor : Mode.Normal;
		gameMgr.Background = background;
		gameMgr.Player = Player;
		gameMgr.start = start;
		gameMgr.end = end;
		gameMgr.MainCamera = camera;
		managers.AddComponent<MxLevelMgr>();
		MxColorMgr colorMgr = managers.AddComponent<MxColorMgr>();
		colorMgr.BackgroundMaterial = new Material();
		colorMgr.ObstacleMaterial = new Material();
		managers.AddComponent<MxMain>();
		MxUIMgr ui = managers.AddComponent<MxUIMgr>();
		MxSound sound = managers.AddComponent<MxSound>();
		sound.jump = Sound(managers, "jump");
		sound.death = Sound(managers, "death");
		sound.gameOver = Sound(managers, "gameOver");
		sound.gameWin = Sound(managers, "gameWin");
		sound.button = Sound(managers, "button");
		GameObject music = new GameObject("Music");
		music.AddComponent<MxMusic>();
		music.AddComponent<AudioSource>();

		ui.MainUI = Panel("MainUI", "BtnNewGame", "BtnContinue", "BtnChallenge", "BtnMoreGame", "BtnMusic", "BtnSound");
		ui.GameUI = Panel("GameUI", "BtnPause");
		ui.PauseUI = Panel("PauseUI", "BtnContinue1", "BtnBack", "BtnShop");
		ui.ShopUI = Panel("ShopUI", "BtnItem1", "BtnItem2", "BtnBack2");
		ui.CompleteGameUI = Panel("CompleteGameUI", "BtnPlayAgain", "BtnBack1");
		ui.start = start;
		ui.End = end;
		ui.levelIndicator = Child(ui.GameUI, "Level").AddComponent<GUIText>();
		ui.DeadTimes = Child(ui.GameUI, "Deaths").AddComponent<GUIText>();
		ui.txtGuide = Child(ui.GameUI, "Guide").AddComponent<GUIText>();
		ui.sprTouch = Child(ui.GameUI, "Touch");
		ui.sprTouch.AddComponent<SpriteRenderer>();
		ui.chkMusic = GameObject.Find("BtnMusic");
		ui.chkSound = GameObject.Find("BtnSound");
		ui.sprMusic = new[] { new Sprite { name = "music off" }, new Sprite { name = "music on" } };
		ui.sprSound = new[] { new Sprite { name = "sound off" }, new Sprite { name = "sound on" } };

		if (p_editorLevel > 0)
		{
			((GameObject)Object.Instantiate(Resources.Load("Level" + p_editorLevel))).SetActive(true);
		}
	}

	/// <summary>
	/// Each level holds one box on the floor that a jump 40 frames after the level starts clears;
	/// levels 1 to 8 give it, in turn, nothing, MxFly, MxFlex, MxLeftRight, MxOscillate, MxDark (on
	/// the level), MxTriger (a pickup that flattens a tall box) and MxTrap, and later ones repeat.
	/// </summary>
	static void AddLevels()
	{
		for (int i = 1; i <= 120; i++)
		{
			GameObject level = new GameObject("Level" + i);
			level.SetActive(false);
			MxLevel mxLevel = level.AddComponent<MxLevel>();
			mxLevel.BackgroundColor = new Color(i / 120f, 0.2f, 0.4f, 1);
			mxLevel.ObstacleColor = new Color(1, 1 - i / 120f, 0.6f, 1);
			GameObject box = Child(level, "Box");
			box.transform.position = new Vector3(0, -3.5f, 0);
			box.AddComponent<BoxCollider>();
			switch ((i - 1) % 8)
			{
				case 1:
					MxFly fly = box.AddComponent<MxFly>();
					fly.speed = 8;
					fly.swing = 0.3f;
					fly.Height = 0.8f;
					break;
				case 2:
					box.AddComponent<MxFlex>().Max = 1.5f;
					break;
				case 3:
					box.AddComponent<MxLeftRight>();
					break;
				case 4:
					box.AddComponent<MxOscillate>().amp = 0.3f;
					break;
				case 5:
					level.AddComponent<MxDark>();
					break;
				case 6:
					GameObject pickup = Child(level, "Pickup");
					pickup.layer = c_pickupLayer;
					pickup.transform.position = new Vector3(-8, -3.5f, 0);
					pickup.AddComponent<BoxCollider>();
					pickup.AddComponent<Renderer>();
					MxTriger triger = pickup.AddComponent<MxTriger>();
					triger.box = box;
					triger.to = 1;
					triger.speed = 6;
					break;
				case 7:
					box.AddComponent<MxTrap>();
					break;
			}
			Resources.Add("Level" + i, level);
		}
	}

	static GameObject Child(GameObject p_parent, string p_name)
	{
		GameObject child = new GameObject(p_name);
		child.layer = p_parent.layer;
		child.transform.parent = p_parent.transform;
		return child;
	}

	static AudioSource Sound(GameObject p_parent, string p_name)
	{
		AudioSource source = Child(p_parent, p_name).AddComponent<AudioSource>();
		source.clip = new AudioClip { name = p_name };
		return source;
	}

	static GameObject Panel(string p_name, params string[] p_buttons)
	{
		GameObject panel = new GameObject(p_name);
		panel.layer = c_uiLayer;
		for (int i = 0; i < p_buttons.Length; i++)
		{
			GameObject button = Child(panel, p_buttons[i]);
			button.transform.position = new Vector3(i * 2 - 5, 0, 0);
			button.AddComponent<BoxCollider>();
			button.AddComponent<MxButton>();
			button.AddComponent<SpriteRenderer>();
		}
		return panel;
	}

	public void Frames(int p_count)
	{
		for (int i = 0; i < p_count; i++)
		{
			Engine.Frame();
		}
	}

	/// <summary>
	/// Presses the mouse on a button on screen a frame after it shows (so that it has started),
	/// holds it ten frames, lets go and runs frames until the click has landed; false when no such
	/// button is on screen.
	/// </summary>
	public bool Click(string p_name)
	{
		GameObject button = GameObject.Find(p_name);
		if (button == null || button.GetComponent<MxButton>() == null)
		{
			return false;
		}
		Engine.Frame();
		button.SendMessage("OnMouseDown");
		Frames(10);
		button.SendMessage("OnMouseUp");
		for (int i = 0; i < 60 && button.GetComponent<iTween>() != null; i++)
		{
			Engine.Frame();
		}
		return true;
	}

	/// <summary>
	/// Holds the key down for one frame.
	/// </summary>
	public void Press(KeyCode p_key)
	{
		Input.SetKey(p_key, true);
		Engine.Frame();
		Input.SetKey(p_key, false);
	}

	/// <summary>
	/// Touches the screen for two frames.
	/// </summary>
	public void TouchScreen()
	{
		Input.SetTouches(new Touch { phase = TouchPhase.Began });
		Engine.Frame();
		Input.SetTouches(new Touch { phase = TouchPhase.Stationary });
		Engine.Frame();
		Input.SetTouches();
	}

	/// <summary>
	/// One line: the panels shown, the level, deaths and guide texts, the cube's position, the
	/// music playing, the sounds played since the last line, and any URL opened, scene loaded or
	/// quit.
	/// </summary>
	public string State()
	{
		MxUIMgr ui = MxUIMgr.Instance;
		GameObject[] panels = { ui.MainUI, ui.GameUI, ui.PauseUI, ui.ShopUI, ui.CompleteGameUI, ui.start, ui.End };
		AudioSource music = MxMusic.Instance.audio;
		string sounds = string.Join(" ", AudioSource.Played.Where(p_source => p_source != music).Select(p_source => p_source.gameObject.name));
		AudioSource.Played.Clear();
		Vector3 cube = Player.transform.position;
		string state = "[" + string.Join(" ", panels.Where(p_panel => p_panel.activeSelf).Select(p_panel => p_panel.name)) + "]"
			+ " level \"" + ui.levelIndicator.text + "\" deaths \"" + ui.DeadTimes.text + "\" guide \"" + ui.txtGuide.text + "\""
			+ " cube (" + cube.x.ToString("0.00") + ", " + cube.y.ToString("0.00") + ")"
			+ " music " + (music.isPlaying ? music.clip.name : "none") + " sounds [" + sounds + "]";
		if (Application.openedURL != null)
		{
			state += " opened " + Application.openedURL;
			Application.openedURL = null;
		}
		if (Application.loadedLevel != null)
		{
			state += " loaded " + Application.loadedLevel;
		}
		return Application.quitRequested ? state + " quit" : state;
	}
}
