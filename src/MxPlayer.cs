/*
 * Handles the player's collisions. Touching anything on layer 0 sprays debris, respawns the player
 * through the game manager, resets the level's resettable objects, counts a death and plays the
 * death sound.
 */
using UnityEngine;

public class MxPlayer : MonoBehaviour {
	public GameObject smash;
	public ParticleSystem PassLevelEffect;
	void Start () {
		// Seeds Unity's random generator with the current millisecond.
		Random.seed = System.DateTime.Now.Millisecond;
	}
	
	void Update () {
	
	}

	void OnTriggerEnter(Collider p_other)
	{
		if(p_other.gameObject.layer != 0)
		{
			return;
		}
		PlayHitEffect();
		MxGameMgr.Instance.Reborn();
		MxGameMgr.Instance.OnDeath();
		MxLevel.Reset();
		MxGameMgr.Instance.DeadTimes+=1;
		MxSound.Instance.PlayDeathSound();
	}

	void PlayHitEffect()
	{
		int smashCount = 30;
		for(int i=0;i<smashCount;++i)
		{
			GameObject smashObj = Instantiate(smash,transform.position, Quaternion.identity) as GameObject;
			smashObj.SetActive(true);
			// Angles from 2.14 to 7.28 radians cover every direction except a wedge around
			// straight up, between roughly 1.0 and 2.14 radians.
			float angle = Random.Range(2.14f,7.28f);
			Vector3 direction = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0);
			float strength = Random.Range(2f, 10f);
			smashObj.rigidbody.AddForce(strength*direction, ForceMode.Impulse);
		}
	}

	public void PlayPassLevelEffect(Vector3 p_position)
	{
		PassLevelEffect.transform.position = p_position;
		PassLevelEffect.gameObject.SetActive(true);
		// Stopping first makes the effect restart from the beginning if it is already playing.
		PassLevelEffect.Stop();
		PassLevelEffect.Play();
	}
}
