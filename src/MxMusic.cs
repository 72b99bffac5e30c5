using UnityEngine;

public enum MusicType {
	MUSIC_MENU,
	MUSIC_PLAY,
	MUSUC_NONE
}

/// <summary>
/// Loads a menu track and three play tracks on Awake. In Update it starts a clip whenever music is
/// enabled and nothing is playing, choosing a new random play track each time in play mode. Setting
/// musicType stops the current clip so the next Update starts the matching one, and turning music
/// off stops playback.
/// </summary>
public class MxMusic : MonoBehaviour {
	public static MxMusic Instance;

	MusicType m_playType;
	AudioClip[] m_playMusicArr;
	AudioClip m_menuMusic;


	public MusicType musicType {
		get {
			return m_playType;
		}
		set {
			audio.Stop();
			m_playType = value;
		}
	}

	void Awake()
	{
		Instance = this;
		m_menuMusic = (AudioClip)Resources.Load("Musics/bgm_menu", typeof(AudioClip));
		m_playMusicArr = new AudioClip[3];
		for (int i = 0; i < m_playMusicArr.Length; i++) {
			// Loads the clips game_play00 to game_play02.
			m_playMusicArr[i] = (AudioClip)Resources.Load("Musics/game_play0"+i, typeof(AudioClip));
		}
	}

	void Update () {

		if(MxUIMgr.Instance.EnableMusic && !audio.isPlaying){

			if(m_playType == MusicType.MUSIC_PLAY ){
				audio.clip = m_playMusicArr[Random.Range(0,m_playMusicArr.Length)];
			}
			else if(m_playType == MusicType.MUSIC_MENU){
				audio.clip = m_menuMusic;
			}else{
				audio.clip = null;
			}

			if(audio.clip != null){
				// Stops the win and game-over jingles so they do not overlap the music.
				MxSound.Instance.gameWin.Stop();
				MxSound.Instance.gameOver.Stop();
				audio.Play();
			}
			
		}
		if(!MxUIMgr.Instance.EnableMusic && audio.isPlaying){
			audio.Stop();
		}
	}
}
