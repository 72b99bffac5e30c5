/*
 * Destroys its game object once MaxLifeTime seconds of real time have passed since Start, so slow
 * motion or pausing does not extend it.
 */
using UnityEngine;

public class MxLifeTime : MonoBehaviour {
	float startTime;
	public float MaxLifeTime = 5f;
	void Start () {
		startTime = Time.realtimeSinceStartup;
	}
	
	void Update () {
		if(Time.realtimeSinceStartup - startTime >= MaxLifeTime)
		{
			Destroy(gameObject);
		}
	}
}
