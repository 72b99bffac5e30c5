/*
 * Holds the game's sound effect sources and plays each one on request, restarting it if it is
 * already playing. Jump, death and button sounds follow the sound toggle, while the game-over and
 * win jingles follow the music toggle.
 */
using UnityEngine;

public class MxSound : MonoBehaviour {
	public AudioSource jump;
	public AudioSource death;
	public AudioSource gameOver;
	public AudioSource gameWin;
	public AudioSource button;
	public static MxSound Instance;

	void Start () {
		// Instance is set in Start, so it is null until then.
		Instance = this;
	}
	
	void Update () {
	
	}

	public void PlayButtonSound(){
		if (!MxUIMgr.Instance.EnableSound)
						return;
		button.Stop ();
		button.Play ();
	}

	public void PlayJumpSound()
	{
		if(!MxUIMgr.Instance.EnableSound)
			return;
		jump.Stop();
		jump.Play();
	}

	public void PlayDeathSound()
	{
		if(!MxUIMgr.Instance.EnableSound)
			return;
		death.Stop();
		death.Play();
	}

	public void PlayGameOverSound(){
		// Uses the music toggle, unlike the effect sounds above.
		if(!MxUIMgr.Instance.EnableMusic)
			return;
		gameOver.Stop ();
		gameOver.Play ();
	}

	public void PlayGameWinSound()
	{
		if(!MxUIMgr.Instance.EnableMusic)
			return;
		gameWin.Stop ();
		gameWin.Play ();
	}
}
