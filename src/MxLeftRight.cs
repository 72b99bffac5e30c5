/*
 * Sways the object left and right by up to displacement around its start position, using a random
 * phase; Reset leaves it unchanged.
 */
using UnityEngine;

public class MxLeftRight : MxResetable {
	Vector3 m_originalPos;
	float m_randomTime;
	
	public float displacement = 1f;
	public float frequency = 10f;
	
	void Start () {
		m_originalPos = transform.position;
		m_randomTime = Random.Range (0, 10);
	}
	
	void Update () {
		// The lerp spans -displacement to +displacement, so with displacement 1 the object moves
		// between x - 1 and x + 1.
		float x = Mathf.Lerp(-displacement, displacement, (Mathf.Sin(frequency * (Time.time + m_randomTime)) + 1f) * 0.5f);
		Vector3 pos = m_originalPos;
		pos.x += x;
		transform.position = pos;
		
	}

	public override void Reset ()
	{
	}
	
}
