using UnityEngine;

/// <summary>
/// Moves the object back and forth along direction on a sine wave, on top of any other movement.
/// </summary>
public class MxOscillate : MonoBehaviour {
	float m_timer;
	float m_amount;
	Vector3 m_truePos;

	public float offset;
	public float freq = 1.0f;
	public float amp = 1.0f;
	public Vector3 direction = new Vector3(0, 1, 0);
	void Update(){
		m_timer +=Time.deltaTime;
		// Subtracts last frame's offset to recover the base position, so movement applied
		// elsewhere is kept.
		m_truePos = transform.position - m_amount * direction;
		// freq is in cycles per second and offset is a phase in degrees.
		m_amount = Mathf.Sin((m_timer*360*freq + offset)*Mathf.Deg2Rad)*amp;
		transform.position = m_truePos + m_amount*direction;
	}
}
