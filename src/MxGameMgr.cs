/*
 * Runs a side-scrolling jump game as a scene-wide singleton: each frame, while Running, it moves
 * the player right at the level's speed, applies jump physics and spin, and starts a jump when
 * Space is pressed and held. Reaching the background's right edge respawns the player at the left
 * edge and loads the next level. Death counts are kept per mode in PlayerPrefs, and in Challenge
 * mode each recorded death uses up a stored life, ending the run when lives run out. OnLoadLevel
 * must run after a level loads so jump duration and spin speed match that level.
 */
using UnityEngine;

public class DeadTimes
{
	public int Dead;
	public int rank;
}
public enum Mode
{
	Normal,
	Editor
}
public enum GameMode
{
	Level,
	Challenge
}
public class MxGameMgr : MonoBehaviour {

	/// <summary>
	/// Set in the constructor so other managers can reach this one before Start.
	/// </summary>
	public static MxGameMgr Instance;
	public Mode mode;

	public GameObject Background;
	public GameObject Player;
	public GameObject start;
	public GameObject end;

	public Camera MainCamera;

	public string BoxHttpServer;

	public bool Running{
		get;set;
	}
	
	public GameMode gameMode{
		get;set;
	}

	public int DeadTimes{

		get{
			if(gameMode == GameMode.Level){
				return m_deadTimes;
			}else{
				return m_challengeDeadTimes;
			}
		}
		// In Challenge mode every assignment uses one life, whatever the value. For example,
		// CanDeathTimes 1 becomes 0 and shows 0, and the next assignment makes it -1, which resets
		// the stored lives to 1 and ends the challenge.
		set{
			if(gameMode == GameMode.Level){
				m_deadTimes = value;
				PlayerPrefs.SetInt("DeadTimes", value);
				MxUIMgr.Instance.DeadTimes.text = value.ToString();
			}else{
				m_challengeDeadTimes = value;
				PlayerPrefs.SetInt("ChallengeDeadTimes", value);
				int canDeadTimes =  PlayerPrefs.GetInt("CanDeathTimes",0);
				canDeadTimes = canDeadTimes-1;
				PlayerPrefs.SetInt("CanDeathTimes", canDeadTimes);

				MxUIMgr.Instance.DeadTimes.text = canDeadTimes.ToString();

				if(canDeadTimes<0){
					if(PlayerPrefs.GetInt("CanDeathTimes",0)<=0){
						PlayerPrefs.SetInt("CanDeathTimes",1);
					}
					PlayerPrefs.SetInt("ChallengeDeadTimes", 0);
					ChallengeGameOver();
				
				}
				
			}

		}
	}

	public float RotationAngle = 360f;

	Vector3 m_lastJumpPosition;
	bool m_recordLastJumpPosition;

	float m_jumpTime;
	float m_rotationSpeed;

	float m_playerY;

	Vector3 m_bornPosition;

	bool m_isJumping;
	float m_jumpingTime;

	bool m_startJump;

	int m_deadTimes = 0;
	int m_challengeDeadTimes = 0;
	public MxGameMgr()
	{
		Instance = this;
		Running = true;
	}

	void Start () {

		// Guarantees at least one life before any challenge begins.
		if(PlayerPrefs.GetInt("CanDeathTimes",0)<=0){
			PlayerPrefs.SetInt("CanDeathTimes",1);
		}

		Init();

		if(mode == Mode.Normal)
		{
			ShowMain();
		}

		InitCamera();
	}

	void InitCamera()
	{
		Screen.orientation = ScreenOrientation.Landscape;
		// The camera's orthographic size is half the visible height. A background 16 wide at
		// aspect 16/9 gives halfWidth 8 and halfHeight 4.5, so start and end are scaled to 16x9
		// and centred at the origin, keeping their depth.
		float halfWidth = Background.transform.localScale.x * 0.5f;
		float halfHeight = halfWidth / MainCamera.aspect;

		MainCamera.orthographicSize = halfHeight;

		start.transform.localScale = new Vector3(halfWidth * 2, halfHeight * 2, 1);
		float startDepth = start.transform.position.z;
		start.transform.position = new Vector3(0, 0, startDepth);
		end.transform.position = start.transform.position;
		end.transform.localScale = start.transform.localScale;

	}
	void Init()
	{
		// Rests the player on the background's bottom edge. A background 9 high and a player 1
		// high give -4.5 + 0.5 = -4, with spawn at the left edge.
		m_playerY = -Background.transform.localScale.y * 0.5f + Player.transform.localScale.y * 0.5f;
		m_bornPosition = new Vector3(-Background.transform.localScale.x * 0.5f, m_playerY, 0);
		Player.transform.position = m_bornPosition;
	}

	public void ShowMain()
	{
		MxUIMgr.Instance.ShowMainUI();
		Running = false;

		if(MxLevel.Instance != null)
		{
			MxLevel.Instance.gameObject.SetActive(false);
		}
	}

	public void ShowGame()
	{
		Player.gameObject.SetActive(true);
		Background.gameObject.SetActive(true);
		Running = true;
		MxUIMgr.Instance.ShowGameUI();

	}
	public void ShowComplete()
	{
		Running = false;
		MxUIMgr.Instance.ShowCompleteUI();
	}
	void Update () {
			if(!Running)
				return;

			UpdatePlayerRotation();
			UpdatePlayerPosition();

			UpdateJump();
			if(!m_isJumping)
			{
				// A key press arms jumping, and holding the key triggers it while the player is on
				// the ground.
				if(Input.GetKeyDown(KeyCode.Space)){
					BeginJump();
				}
				if(Input.GetKey(KeyCode.Space))
				{
					Jump();
				}
			}
	}	

	void UpdatePlayerPosition(){
		Vector3 delta = new Vector3(MxLevel.Instance.MoveSpeed, 0, 0)*Time.deltaTime;
		Player.transform.position += delta;

		if(Player.transform.position.x > Background.transform.localScale.x *0.5f)
		{
			NextLevel();
		}

		if(m_isJumping)
		{
			// Vertical speed falls linearly with gravity, and the height gained is integrated one
			// frame at a time.
			float jumpSpeed = MxLevel.Instance.JumpSpeed - MxLevel.Instance.Gravity *m_jumpingTime;
			float dy = jumpSpeed * Time.deltaTime;
			Player.transform.position += new Vector3(0, dy ,0);
		}
	}

	void UpdatePlayerRotation()
	{
		if(!m_isJumping)
			return;

		Player.transform.Rotate(Vector3.forward, -m_rotationSpeed * Time.deltaTime);
	}
	
	public void NewGame()
	{
		
		Running = true;
		gameMode = GameMode.Level;
		Reborn();
		ShowGame();
		MxLevelMgr.Instance.LoadFirstLevel();
		DeadTimes = 0;

	}
	public void ContinueGame(){
		Running = true;
		Reborn();
		ShowGame();
		gameMode = GameMode.Level;
		MxLevelMgr.Instance.LoadContinuedLevel();
		// gameMode is set first, so this value goes to the level counter and its UI.
		DeadTimes = PlayerPrefs.GetInt("DeadTimes", 0);


	}

	public void Challenge(){
		gameMode = GameMode.Challenge;
		Running = true;
		Reborn();
		ShowGame();
		MxLevelMgr.Instance.LoadContinuedLevel();
		// Assigned to the field directly, bypassing the setter, so resuming does not use a life.
		m_challengeDeadTimes = PlayerPrefs.GetInt("ChallengeDeadTimes",0);
		MxUIMgr.Instance.DeadTimes.text = PlayerPrefs.GetInt("CanDeathTimes",0).ToString();
		MxUIMgr.Instance.ShowGuide(string.Empty);
		MxUIMgr.Instance.sprTouch.SetActive(false);

	}

	void UpdateJump()
	{
		if(m_isJumping)
		{
			m_jumpingTime += Time.deltaTime;
			if(m_jumpingTime > m_jumpTime)
			{
				stopJump();
			}
		}
	}

	public void stopJump()
	{
		m_isJumping = false;
		m_jumpingTime = 0;
		
		// Snaps back to ground height and an upright rotation, because the per-frame integration
		// does not land exactly on m_playerY.
		Vector3 pos = Player.transform.position;
		pos.y = m_playerY;
		Player.transform.position = pos;
		
		Player.transform.rotation = Quaternion.identity;
	}
	
	public void Jump()
	{
		if(canJump())
		{
			m_lastJumpPosition = Player.transform.position;
			m_recordLastJumpPosition = true;
			m_isJumping = true;
			m_jumpingTime = 0;
			MxSound.Instance.PlayJumpSound();
		}

	}

	public void BeginJump()
	{
		m_startJump = true;

	}

	void EndJump()
	{
		m_startJump = false;
	}
	bool canJump()
	{
		if(!m_startJump)
		{
			return false;
		}

		if(m_isJumping)
		{
			// A jump already in progress may restart only within 0.15 units of spawn height.
			return Player.transform.position.y - m_bornPosition.y < 0.15f;
		}else
		{
			return true;
		}
	}

	public void NextLevel()
	{
		m_recordLastJumpPosition = false;
		Reborn();
		if(mode == Mode.Normal)
		{
			MxLevelMgr.Instance.LoadNextLevel();
		}
	}

	public void Reborn()
	{
		EndJump();
		stopJump();
		Player.transform.position = m_bornPosition;
	}

	public void OnDeath()
	{
		if(m_recordLastJumpPosition)
		{
			m_recordLastJumpPosition = false;
		}
		
	}
	public void OnLoadLevel()
	{
		if(MxLevel.Instance != null)
		{
			// The time for speed v under gravity g to return to the start height is 2v/g.
			// JumpSpeed 10 and Gravity 20 give 1 second, and a spin of 360/1 = 360 degrees per
			// second, so one full turn per jump.
			m_jumpTime = 2.0f * MxLevel.Instance.JumpSpeed / MxLevel.Instance.Gravity;
			m_rotationSpeed = RotationAngle / m_jumpTime;
		}
	}

	public void CompleteGame(){

		Time.timeScale = 1f;
		Running = false;
		// Saved before DeadTimes is reset, otherwise zero would be recorded.
		SaveLevelAchievement(this.DeadTimes);
		DeadTimes = 0;
		Application.LoadLevel("EndScene");

		
	}

	void ChallengeGameOver(){
		MxLevelMgr.Instance.ChallengeGameOver();
		ShowComplete();
	}

	public int GetLevelAchievement()
	{
		return PlayerPrefs.GetInt("levelAchievementKey", -1);
	}

	public int GetChallengeAchievement(){
		return PlayerPrefs.GetInt("challengeAchievementKey", -1);
	}

	public void SaveLevelAchievement(int deadCount)
	{
		// Fewer deaths is better, and -1 means no record has been stored yet.
		if(deadCount < GetLevelAchievement() || GetLevelAchievement() == -1)
		{
			PlayerPrefs.SetInt("levelAchievementKey", deadCount);
		}
	}

	public void SaveChallengeAchievement(int maxLevel){
		// A higher level is better, and the default of -1 lets any level of zero or more be
		// stored.
		if(maxLevel > GetChallengeAchievement()){
			PlayerPrefs.SetInt("challengeAchievementKey", maxLevel);
		}
	}
}
