/*
 * Stretches the object's height between Min and Max times its starting Y scale, following a sine
 * wave over time.
 */
using UnityEngine;

public class MxFlex : MonoBehaviour {
	Vector3 m_originalSize;
	
	public float Max = 3.0f;
	public float Min = 1.0f;
	public float frequency = 10f;
	
	void Start () {
		m_originalSize = transform.localScale;
	}
	
	void Update () {
		// Maps the sine from the range -1..1 to 0..1; frequency is in radians per second.
		float scale = Mathf.Lerp(Min, Max, (Mathf.Sin(frequency * Time.time) + 1f) * 0.5f);
		Vector3 localScale = m_originalSize;
		localScale.y *= scale;
		transform.localScale = localScale;
		
	}
}
