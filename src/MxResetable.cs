using UnityEngine;

public class MxResetable : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public virtual void Reset()
	{

	}
}
