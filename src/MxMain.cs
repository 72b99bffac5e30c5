/*
 * Caps the frame rate at 60 and routes input. Any held touch calls Jump every frame, a touch that
 * has just begun also calls BeginJump, and Escape quits only while the main UI is visible.
 */
using UnityEngine;

public class MxMain : MonoBehaviour {
	void Start () {
		Application.targetFrameRate = 60;
	}
	
	void Update () {
		if(Input.touchCount > 0)
		{
			MxGameMgr.Instance.Jump();
			Touch touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Began && MxGameMgr.Instance != null)
			{
				MxGameMgr.Instance.BeginJump();
			}
		}
		CheckEscape ();
	}

	void CheckEscape()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{ 
			if (MxUIMgr.Instance.MainUI.activeSelf){
				Application.Quit();
			}
		}
	}
}
