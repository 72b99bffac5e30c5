/*
 * Holds one level's movement and colour settings, registers itself as Instance on Awake and
 * notifies the game manager. Start applies its colours, and Reset calls Reset on every MxResetable
 * beneath the level object.
 */
using UnityEngine;

public class MxLevel : MonoBehaviour {
	public static MxLevel Instance;
	public float JumpSpeed = 7;
	public float MoveSpeed = 8;
	public float Gravity = 13;

	public Color BackgroundColor = Color.black;
	public Color ObstacleColor = Color.white;

	void Awake()
	{
		Instance = this;
		// Instance is assigned first so OnLoadLevel can read this level's settings.
		MxGameMgr.Instance.OnLoadLevel();
	}

	void Start () {
		MxColorMgr.Instance.SetLevelColor(BackgroundColor, ObstacleColor);
	}
	
	void Update () {
	
	}


	public static void Reset()
	{
		if(Instance.gameObject == null)
			return;
		// Includes components on the level object itself and all its descendants.
		MxResetable[] resetables = Instance.gameObject.GetComponentsInChildren<MxResetable> ();

		foreach (MxResetable resetable in resetables) {
			resetable.Reset();		
		}
	}
}
