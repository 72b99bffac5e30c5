/*
 * Blinks the shared background material between the level's background colour in the light phase
 * and its obstacle colour in the dark phase, holding each phase for its interval in seconds.
 */
using UnityEngine;

public class MxDark : MonoBehaviour {
	float m_currentTime;

	public float lightInterval = 1f;
	public float darkInterval = 1f;
	bool m_isLight = true;

	void Start () {
	
	}
	
	void Update () {
		float ratio;
		if(m_isLight){
			ratio = 0;
			// The phase flips after this frame's ratio is chosen, so the new colour appears from
			// the next frame.
			if(m_currentTime > lightInterval){
				m_currentTime = 0;
				m_isLight = false;
			}
		}else{
			ratio = 1.0f;
			if(m_currentTime > darkInterval){
				m_currentTime = 0;
				m_isLight = true;
			}
		}
		Color background = MxLevel.Instance.BackgroundColor;
		Color obstacle = MxLevel.Instance.ObstacleColor;
		// Ratio is only 0 or 1, so each lerp returns one colour exactly.
		float r = Mathf.Lerp(background.r, obstacle.r, ratio);
		float g = Mathf.Lerp(background.g, obstacle.g, ratio);
		float b = Mathf.Lerp(background.b, obstacle.b, ratio);

		MxColorMgr.Instance.BackgroundMaterial.color = new Color(r,g,b,1.0f);
		m_currentTime+=Time.deltaTime;
	}
}
