/*
 * Loads the prefabs Level1 to Level120 from Resources once, then instantiates levels in two modes,
 * destroying the current MxLevel object first. Level mode steps through indices 0 to 119 in order,
 * saving progress to PlayerPrefs and completing the game after the last index. Challenge mode
 * picks random prefabs from the same list, never the same one twice in a row, and counts the run
 * in m_maxChallengedLevel.
 */
using UnityEngine;
using System.Collections.Generic;

public class MxLevelMgr : MonoBehaviour {
	public static MxLevelMgr Instance;

	int m_currentLevel;
	List<GameObject> m_preloadLevels = new List<GameObject>();
	List<GameObject> m_preloadChallengeLevels;
	int m_maxChallengedLevel = 1;
	int m_lastRandomLevel = -1;
	public MxLevelMgr()
	{
		Instance = this;
	}

	void Start () {
		preloadlevel();
	}

	void Update () {
	
	}

	void preloadlevel(){
		for(int i=1;i<=120;i++){
			GameObject prefab = Resources.Load("Level"+i) as GameObject;
			m_preloadLevels.Add(prefab);
		}
		// The challenge list refers to the same list object, not a copy.
		m_preloadChallengeLevels = m_preloadLevels;
	}
	public void LoadContinuedLevel()
	{
		if(MxGameMgr.Instance.gameMode == GameMode.Level){
			m_currentLevel =  PlayerPrefs.GetInt("SavedLevelIndex", 0);
			LoadLevel(m_currentLevel);
		}else{
			// A stored run resumes at its saved count, defaulting to 1.
			m_maxChallengedLevel = PlayerPrefs.GetInt("SavedChallengeLevelIndex",1);
			LoadRandomLevel();
		}
	}

	public void LoadFirstLevel()
	{
		m_currentLevel = 0;
		LoadLevel(m_currentLevel);
	}

	public void LoadNextLevel()
	{
		if(MxGameMgr.Instance.gameMode == GameMode.Level){
			m_currentLevel++;
			LoadLevel(m_currentLevel);
		}else{
			m_maxChallengedLevel++;
			PlayerPrefs.SetInt("SavedChallengeLevelIndex", m_maxChallengedLevel);
			LoadRandomLevel();
		}
	}


	void LoadLevel(int p_levelIndex)
	{
		// An index of 120 or more ends the game and resets to 0, and that 0 is then saved below,
		// so continuing starts again from the first level.
		if(p_levelIndex >= 120)
		{
			m_currentLevel = 0;
			MxGameMgr.Instance.CompleteGame();
		}
		else
		{
			if(MxLevel.Instance != null)
			{
				Destroy(MxLevel.Instance.gameObject);
			}

			GameObject levelObj = Instantiate(m_preloadLevels[p_levelIndex]) as GameObject;
			levelObj.SetActive(true);
			// Shows a 1-based count, so index 4 displays "5/120".
			MxUIMgr.Instance.levelIndicator.text = (p_levelIndex+1).ToString() + "/" + 120;
			// Only the first three levels show the jump hint.
			if (p_levelIndex <= 2) {
							MxUIMgr.Instance.ShowGuide("Tap the screen to jump to escape the box");
					} else {
							MxUIMgr.Instance.sprTouch.SetActive (false);
							MxUIMgr.Instance.ShowGuide(string.Empty);
					}
		}
		PlayerPrefs.SetInt("SavedLevelIndex", m_currentLevel);
	}

	public void LoadRandomLevel(){
		if(MxLevel.Instance != null)
		{
			Destroy(MxLevel.Instance.gameObject);
		}
		int levelIndex = Random.Range(0, m_preloadChallengeLevels.Count);
		// Rerolls until the pick differs from the previous level.
		while(levelIndex == m_lastRandomLevel)
		{
			levelIndex = Random.Range(0, m_preloadChallengeLevels.Count);
		}
		m_lastRandomLevel = levelIndex;

		GameObject levelObj = Instantiate(m_preloadChallengeLevels[levelIndex]) as GameObject;
		levelObj.SetActive(true);
		MxUIMgr.Instance.levelIndicator.text = m_maxChallengedLevel.ToString();
	}

	/// <summary>
	/// Reports the run length, then resets it to 1 and saves it, so the next challenge starts
	/// fresh.
	/// </summary>
	public void ChallengeGameOver(){

		MxGameMgr.Instance.SaveChallengeAchievement(m_maxChallengedLevel);
		m_maxChallengedLevel = 1;
		PlayerPrefs.SetInt("SavedChallengeLevelIndex", m_maxChallengedLevel);
	}
}
