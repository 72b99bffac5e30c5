/*
 * A resettable flyer that waits delayTime seconds, then drifts left at speed while bobbing on a
 * sine wave. The wave is centred Height units above the background's bottom edge.
 */
using UnityEngine;

public class MxFly : MxResetable {
	public float delayTime = 0;
	float m_currentTime;
	float m_randomTime;

	public float speed = 3;
	public float swing = 3;
	public float frequency = 5f;

	public float Height = 3;
	void Start () {
		Reset ();
	}
	
	void Update () {
		if (m_currentTime > delayTime) {

			// With a background Y scale of 10 and Height 3, the wave centres on -5 + 3 = -2,
			// swinging by swing above and below.
			float y = Mathf.Sin ((Time.time + m_randomTime) * frequency) * swing 
					- MxGameMgr.Instance.Background.transform.localScale.y * 0.5f 
					+ Height;
			Vector3 pos= transform.position;
			pos.x -= Time.deltaTime * speed;
			pos.y = y;
			transform.position = pos;
		}

		m_currentTime+=Time.deltaTime;


	}
	public override void Reset ()
	{
		// Reset places the flyer at the background's right edge, half its X scale from the origin.
		Vector3 pos = new Vector3 (MxGameMgr.Instance.Background.transform.localScale.x * 0.5f, 0, 0);
		// A random phase between 0 and 10 for each reset keeps several flyers from bobbing in
		// step.
		m_randomTime = Random.RandomRange (0, 10);
		transform.position = pos;
		m_currentTime = 0;
	}

}
