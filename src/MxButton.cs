/*
 * Makes an object with a box collider act as a button that shrinks when pressed and grows back
 * when released or left. Click callbacks run only after a real release, once the grow-back tween
 * completes. On iPhone and Android, the static ButtonInfo fields let one button own the touch at a
 * time: OnMouseDown claims it and clears ClickAble, and Update watches the first touch to release
 * or drop that claim. ClickAble is set again by CheckClick after the scale-up, or by OnMouseUp
 * when no press was active.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ButtonInfo {
	public static GameObject CurrentButton;
	public static bool ClickAble = true;
}

public class MxButton : MonoBehaviour {
	GameObject m_button;
	float m_scaleValue;
	bool m_isButtonClick;
	bool m_isClicked;	

	Rect m_buttonRect;

	List<Action<MxButton>> m_clickEvents;

	BoxCollider m_collider;
	Transform m_transform;

	Vector3 m_orginScale;

	void Awake(){
		m_button = gameObject;
		m_clickEvents = new List<Action<MxButton>>();
		m_collider  = collider as BoxCollider;
		m_transform = transform;

		
		// The rect is built after a short delay rather than in Awake.
		Invoke("getRect",0.1f);
		
	}
	void Start () {
		m_scaleValue = 1.0f;
		m_isButtonClick = false;
		m_isClicked = false;
		m_orginScale = m_transform.localScale;
	}

	void getRect(){
		// Adds half the screen size to the collider's world bounds, so it lines up with touch
		// pixels only if world units equal pixels with the origin at screen centre. For example, x
		// 0, centre 0, size 100 and width 640 give x 270 and a span of 270 to 370.
		m_buttonRect = new Rect(m_transform.position.x + m_collider.center.x - m_collider.size.x * 0.5f + Screen.width / 2,
				                m_transform.position.y + m_collider.center.y - m_collider.size.y * 0.5f + Screen.height / 2,
				                m_collider.size.x,m_collider.size.y);
	}

	void Update(){
		if(ButtonInfo.CurrentButton == m_button&&Input.touchCount>0){
			Touch touch = Input.touches[0];
			switch (touch.phase){
				case TouchPhase.Moved:
					// A touch that drags outside the rect gives up ownership and restores the
					// scale without firing a click.
					if (touch.position.x < m_buttonRect.x || touch.position.x > m_buttonRect.xMax 
						|| touch.position.y < m_buttonRect.y || touch.position.y > m_buttonRect.yMax) {
						ButtonInfo.CurrentButton = null;
						OnMouseExit();
					}
					break;
				case TouchPhase.Ended:
					OnMouseUp();
					break;
				case TouchPhase.Canceled:
					ButtonInfo.CurrentButton = null;
					OnMouseExit();
					break;
			}
		}


	}
	public void AddClickEvent(Action<MxButton> p_clickEvent)
	{
		m_clickEvents.Add(p_clickEvent);
	}

	void triggerEvent(List<Action<MxButton>> p_events)
	{
		foreach(Action<MxButton> action in p_events)
		{
			action(this);
		}
	}

	public void OnMouseDown()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer
			||Application.platform == RuntimePlatform.Android){
			// Ignores the press while another button owns the touch or a previous click has not
			// finished.
			if(ButtonInfo.CurrentButton||!ButtonInfo.ClickAble){
				return;
			}

			ButtonInfo.ClickAble = false;
			ButtonInfo.CurrentButton = gameObject;
		}
		m_isButtonClick = true;
		ScaleDown();

	}
	
	void OnMouseExit()
	{
		if(m_isButtonClick)
		{
			ButtonInfo.CurrentButton = null;
			m_isButtonClick = false;
			ScaleUp();
		}
	}

	void OnMouseUp()
	{
		ButtonInfo.CurrentButton = null;
		if(m_isButtonClick)
		{
			m_isClicked = true;
			m_isButtonClick = false;
			ScaleUp();
		}else{
			ButtonInfo.ClickAble = true;
		}
	}

	void ScaleDown(){
		// Starts from the current scale value, so pressing during a grow-back continues from the
		// size the button has reached.
		iTween.ValueTo(m_button, iTween.Hash("from", m_scaleValue, "to", 0.85f, "time", 0.15f, "onupdate", "UpdateScale"
			, "easetype", "easeoutquart","ignoretimescale",true));
	}
	void ScaleUp(){
		iTween.ValueTo(m_button, iTween.Hash("from", 0.85f, "to", 1.0f, "time", 0.15f, "onupdate", "UpdateScale",
			"oncomplete", "CheckClick", "easetype", "easeoutquart","ignoretimescale",true));
	}
	void UpdateScale(float p_updatedValue){
		m_scaleValue = p_updatedValue;
		// Scales the original size captured in Start, so repeated tweens never compound.
		m_button.transform.localScale = m_orginScale * p_updatedValue;
	}

	/// <summary>
	/// Called by iTween when ScaleUp finishes; m_isClicked is set only by OnMouseUp, so an exit
	/// restores the size without invoking callbacks.
	/// </summary>
	void CheckClick(){
		ButtonInfo.ClickAble = true;
		if(m_isClicked){

			m_isClicked = false;
			
			triggerEvent(m_clickEvents);
			
		}
	}
}
