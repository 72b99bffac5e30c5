/*
 * Finds the menu buttons by scene name in Awake, wires their click handlers in Start, and switches
 * screens through the Show methods, which set every panel's active state. Most handlers play the
 * button sound and hand off to MxGameMgr. Pausing stops the game by setting Time.timeScale to 0,
 * and the resume and return paths set it back to 1. Music and sound flags are stored in
 * PlayerPrefs as 0 or 1 and choose which of two sprites each checkbox shows. Other scripts reach
 * the manager through the static Instance.
 */
using UnityEngine;

public class MxUIMgr : MonoBehaviour 
{
	/// <summary>
	/// Set in the constructor rather than in Awake, so it holds whichever instance was constructed
	/// last.
	/// </summary>
	public static MxUIMgr Instance;

	public GameObject	MainUI;				//	主界面UI
	public GameObject	GameUI;				//	游戏中的UI
	public GameObject	CompleteGameUI;
	public GameObject	PauseUI;
	public GameObject	ShopUI;
	public GameObject	start;
	public GameObject   End;

	public GUIText		levelIndicator;		//	游戏理的时间器
	public GUIText		DeadTimes;			//	死亡次数
	public GUIText		txtGuide;			//	指导信息

	public GameObject	sprTouch;
	
	public GameObject	chkMusic;			//	是否开启音乐的选框
	public GameObject	chkSound;			//	是否开启声音的选框
	private bool		enableSound = true;	//	是否开启声音
	/// <summary>
	/// The setter saves 1 for on and 0 for off under SoundKey. It does not refresh the checkbox
	/// sprite, so callers must update chkSound themselves.
	/// </summary>
	public bool			EnableSound 
	{
		get { return enableSound; }
		set { 
			enableSound = value; 
			PlayerPrefs.SetInt("SoundKey", enableSound == false ? 0 : 1);
		}
	}
	
	private bool		enableMusic = true;	//	是否开启音乐
	/// <summary>
	/// Works like EnableSound, but saves under MusicKey.
	/// </summary>
	public bool			EnableMusic
	{
		get { return enableMusic; }
		set { 
			enableMusic = value; 
			PlayerPrefs.SetInt("MusicKey", enableMusic == true ? 1 : 0);
		}
	}

	/// <summary>
	/// Index 0 is shown when music is off and index 1 when it is on. The array needs two entries,
	/// or Start and the toggle throw.
	/// </summary>
	public Sprite[]		sprMusic;			//	是否开启音乐时显示的两张地图
	public Sprite[]		sprSound;			//	是否开启声音时显示的两张地图

	private MxButton	m_btnNew;			//	主界面上的开始游戏按钮
	private MxButton	m_btnContinue;		//	主界面上的继续游戏的按钮
	private MxButton	m_btnChallenge;		//	主界面上的挑战按钮
	private MxButton	m_btnMore;			//	主界面上的更多游戏的按钮
	private MxButton	m_btnRank;
	private MxButton	m_btnMusic;			//	是否开启音乐的按钮
	private MxButton	m_btnSound;			//	是否开启声音的按钮
	private MxButton	m_btnPaused;	

	private MxButton	m_btnContinue1;		//	游戏界面上的继续游戏的按钮
	private MxButton	m_btnBack;			//	游戏界面上的返回游戏的按钮

	private MxButton	m_btnShop;			//	暂停界面上的进入商城按钮

	private MxButton	m_btnItem1;			//	商城界面上的关卡奇数按钮
	private MxButton	m_btnItem2;			//	商城界面上的重生按钮
	private MxButton	m_btnBack1;			//	商场界面上的返回按钮

	private MxButton	m_btnPlayAgain;		//	游戏结束- 游戏完成界面上的再玩一次的按钮
	private MxButton	m_btnBack2;			//	游戏结束- 游戏完成界面上的返回游戏的按钮

	public MxUIMgr()
	{
		Instance = this;
	}

	void Awake()
	{
		// GameObject.Find returns only active objects. Each named button must be active when Awake
		// runs, or GetComponent is called on null and throws.
		m_btnNew		= GameObject.Find ("BtnNewGame").GetComponent<MxButton>();
		m_btnContinue	= GameObject.Find ("BtnContinue").GetComponent<MxButton>();
		m_btnChallenge	= GameObject.Find ("BtnChallenge").GetComponent<MxButton>();
		m_btnMore		= GameObject.Find ("BtnMoreGame").GetComponent<MxButton>();
		m_btnMusic		= GameObject.Find ("BtnMusic").GetComponent<MxButton>();
		m_btnSound		= GameObject.Find ("BtnSound").GetComponent<MxButton>();
		m_btnPaused		= GameObject.Find ("BtnPause").GetComponent<MxButton>();

		m_btnContinue1		= GameObject.Find ("BtnContinue1").GetComponent<MxButton>();
		m_btnBack			= GameObject.Find ("BtnBack").GetComponent<MxButton>(); 
		m_btnShop			= GameObject.Find ("BtnShop").GetComponent<MxButton>();
		
		m_btnItem1			= GameObject.Find ("BtnItem1").GetComponent<MxButton>();
		m_btnItem2			= GameObject.Find ("BtnItem2").GetComponent<MxButton>();
		// The names cross over: BtnBack2 is the shop's back button and BtnBack1 is the completion
		// screen's.
		m_btnBack1			= GameObject.Find ("BtnBack2").GetComponent<MxButton>();

		m_btnPlayAgain		= GameObject.Find ("BtnPlayAgain").GetComponent<MxButton>();
		m_btnBack2			= GameObject.Find ("BtnBack1").GetComponent<MxButton>();
	}

	/// <summary>
	/// Start runs after every Awake in the scene, so the buttons found there are ready to take
	/// listeners.
	/// </summary>
	void Start ()
	{
		//主界面上事件监听
		m_btnNew.AddClickEvent(OnNewGame);
		m_btnContinue.AddClickEvent(OnContinueGame);
		m_btnChallenge.AddClickEvent(OnChallenge);
		m_btnMore.AddClickEvent(OnMoreGame);
		m_btnMusic.AddClickEvent(OnBtnMusicChecked);
		m_btnSound.AddClickEvent(OnBtnSoundChecked);
		m_btnPaused.AddClickEvent(OnPauseGame);

		//游戏界面上事件监听
		m_btnContinue1.AddClickEvent(OnCancelPause);
		m_btnBack.AddClickEvent(OnReturnMain);
		m_btnShop.AddClickEvent(OnShowShop);

		//商城界面上事件监听
		m_btnItem1.AddClickEvent (OnShopSkipLevel);
		m_btnItem2.AddClickEvent (OnShopRebirth);
		m_btnBack1.AddClickEvent (OnCancelShop);

		//完成界面上事件监听
		m_btnPlayAgain.AddClickEvent (OnPlayAgain);
		// The completion screen's back button shares OnReturnMain with the pause screen's back
		// button.
		m_btnBack2.AddClickEvent (OnReturnMain);

		// InitUI reads MxGameMgr.Instance, so the game manager must already be set up by this
		// point.
		InitUI ();
		//声音初始化
		EnableMusic = (PlayerPrefs.GetInt ("MusicKey", 1) > 0);
		EnableSound = (PlayerPrefs.GetInt ("SoundKey", 1) > 0);

		chkSound.GetComponent<SpriteRenderer> ().sprite = sprSound [enableSound == false ? 0 : 1];
		chkMusic.GetComponent<SpriteRenderer> ().sprite = sprMusic [enableMusic == false ? 0 : 1];
	}

	private void InitUI()
	{
		// Editor mode hides every panel so no menu covers the level; any other mode opens the main
		// menu.
		if(MxGameMgr.Instance.mode == Mode.Editor)
		{
			MainUI.SetActive(false);
			PauseUI.SetActive(false);
			ShopUI.SetActive(false);
			start.SetActive (false);
			End.SetActive (false);
			GameUI.SetActive(false);
			CompleteGameUI.SetActive(false);
		}
		else
		{
			ShowMainUI();
		}

	}


	void Update()
	{
		if (sprTouch.activeSelf) 
		{
			// Blinks the touch hint on a 1.5 s cycle, hidden for the first 0.3 s of each cycle;
			// e.g. fixedTime 3.1 leaves 0.1 and hides it, while 3.5 leaves 0.5 and shows it.
			if(Time.fixedTime % 1.5f < 0.3f)
			{
				sprTouch.GetComponent<SpriteRenderer>().enabled = false;
			}
			else
			{
				sprTouch.GetComponent<SpriteRenderer>().enabled = true;
			}
		}


	}

	void OnNewGame(MxButton btn)
	{ 
		MxSound.Instance.PlayButtonSound ();
		MxGameMgr.Instance.NewGame ();
	}

	void OnContinueGame(MxButton btn)
	{
		MxSound.Instance.PlayButtonSound ();
		MxGameMgr.Instance.ContinueGame ();
	}

	void OnCountinueGame(MxButton btn)
	{
		MxSound.Instance.PlayButtonSound ();
		Time.timeScale = 1.0f;
		MxGameMgr.Instance.ShowMain ();
	}

	void OnChallenge(MxButton btn)
	{
		MxSound.Instance.PlayButtonSound ();
		MxGameMgr.Instance.Challenge ();
	}

	void OnExitGame()
	{
		MxSound.Instance.PlayButtonSound ();
		Application.Quit ();
	}

	/// <summary>
	/// Shows the pause panel, marks the game as not running, then freezes time-scaled motion with
	/// timeScale 0.
	/// </summary>
	void OnPauseGame(MxButton btn)
	{
		MxSound.Instance.PlayButtonSound ();
        ShowPauseUI ();
        MxGameMgr.Instance.Running = false;
		Time.timeScale = 0;
	}

	void OnCancelPause(MxButton btn)
	{
		MxSound.Instance.PlayButtonSound ();
		// Time must return to 1 before play resumes, or the game stays frozen behind the game UI.
		Time.timeScale = 1.0f;
		MxGameMgr.Instance.ShowGame();
	}

	void OnShowShop(MxButton btn)
	{
		MxSound.Instance.PlayButtonSound ();
		ShowShopUI ();
		MxGameMgr.Instance.Running = false;
		Time.timeScale = 0;
	}

	void OnCancelShop(MxButton btn)
	{
		MxSound.Instance.PlayButtonSound ();
		Time.timeScale = 1.0f;
		MxGameMgr.Instance.ShowGame ();
	}

	/// <summary>
	/// Ends any challenge run, then restores time before the main menu shows. Both the pause and
	/// completion screens use this path.
	/// </summary>
	void OnReturnMain(MxButton btn)
	{
		MxSound.Instance.PlayButtonSound ();
		MxLevelMgr.Instance.ChallengeGameOver ();
        Time.timeScale = 1.0f;
		MxGameMgr.Instance.ShowMain ();
	}

	void OnMoreGame(MxButton btn)
	{
		MxSound.Instance.PlayButtonSound ();

		Application.OpenURL ("https://play.google.com/store/apps/developer?id=samplestudio");
	}

	void OnGameCenter(MxButton btn)
	{
		MxSound.Instance.PlayButtonSound ();
	}

	void OnShopRebirth(MxButton btn)
	{
		MxSound.Instance.PlayButtonSound ();
	}

	void OnShopSkipLevel(MxButton btn)
	{
		MxSound.Instance.PlayButtonSound ();
	}

	void OnBtnMusicChecked(MxButton btn)
	{
		// Toggles through the property so the new state is saved, then picks the sprite from the
		// updated field.
		EnableMusic = !EnableMusic;

		chkMusic.GetComponent<SpriteRenderer> ().sprite = sprMusic [enableMusic == false ? 0 : 1];
		MxSound.Instance.PlayButtonSound ();
	}

	void OnBtnSoundChecked(MxButton btn)
	{
		EnableSound= !EnableSound;

		chkSound.GetComponent<SpriteRenderer>().sprite = sprSound [enableSound == false ? 0 : 1];
		MxSound.Instance.PlayButtonSound ();
	}

	void OnFaceBook()
	{

	}

	void OnBtnTwitterClicked()
	{

	}

	void OnPlayAgain(MxButton btn)
	{
		MxSound.Instance.PlayButtonSound ();
        // Replays by mode: level mode continues through OnContinueGame, and any other mode
        // starts a challenge. Those handlers ignore the null button argument.
        if (MxGameMgr.Instance.gameMode == GameMode.Level)
            OnContinueGame(null);
        else
            OnChallenge(null);
	}

	/// <summary>
	/// Shows the main menu together with the start panel and switches to menu music. Every other
	/// panel is turned off, so the previous screen is fully replaced.
	/// </summary>
	public void ShowMainUI()
	{
		MxMusic.Instance.musicType = MusicType.MUSIC_MENU;

		ShopUI.SetActive(false);
		PauseUI.SetActive (false);
		MainUI.SetActive(true);
		start.SetActive (true);
		End.SetActive (false);
		GameUI.SetActive(false);
		CompleteGameUI.SetActive(false);
	}

	public void ShowGameUI()
	{
        MxMusic.Instance.musicType = MusicType.MUSIC_PLAY;

		ShopUI.SetActive(false);
		MainUI.SetActive(false);
		PauseUI.SetActive(false);
		start.SetActive (false);
		End.SetActive (false);
		GameUI.SetActive(true);
		CompleteGameUI.SetActive(false);
	}

	/// <summary>
	/// Unlike the main and game screens, this leaves the music type unchanged.
	/// </summary>
	public void ShowPauseUI()
	{
		ShopUI.SetActive(false);
		PauseUI.SetActive (true);
		MainUI.SetActive(false);
		start.SetActive (false);
		End.SetActive (false);
		GameUI.SetActive(false);
		CompleteGameUI.SetActive(false);
	}

	public void ShowShopUI()
	{
		ShopUI.SetActive(true);
		PauseUI.SetActive (false);
		MainUI.SetActive(false);
		start.SetActive (false);
		End.SetActive (false);
		GameUI.SetActive(false);
		CompleteGameUI.SetActive(false);
	}

	public void ShowCompleteUI()
	{
        // Stops the music and plays the game-over sound before showing the End and CompleteGameUI
        // panels together.
        MxMusic.Instance.musicType = MusicType.MUSUC_NONE;
        MxSound.Instance.PlayGameOverSound();

		ShopUI.SetActive(false);
		PauseUI.SetActive (false);
		MainUI.SetActive(false); 
		start.SetActive (false);
		End.SetActive (true);
		GameUI.SetActive(false);
		CompleteGameUI.SetActive(true);
	}

	public void ShowGuide(string guideMsg)
	{
		// The Show methods never toggle txtGuide, so the message stays visible until it is
		// replaced.
		txtGuide.text = guideMsg;
	}
}
