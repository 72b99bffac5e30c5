/*
 * A pickup that, once the player touches it, grows or shrinks the linked box's height from `from`
 * toward `to` at `speed` units per second, then hides itself. It spins around its forward axis
 * every frame. Reset restores the pickup and the box height.
 */
using UnityEngine;

public class MxTriger : MxResetable  
{
	public float from = 3.0f;
	public float to ;
	public float speed = 3.0f;
	public GameObject box;

	private bool trigered = false;
	// Use this for initialization
	void Start () 
	{
		Vector3 scale = box.transform.localScale;
		scale.y = from;
		box.transform.localScale = scale;
		scaleEnableCollider ();
	}
	
	// Update is called once per frame
	void Update () 
	{

		if (trigered) 
		{
			Vector3 scale = box.transform.localScale;

			// The direction comes from comparing from and to; e.g. from 3, to 0, speed 3 makes y
			// drop 3 per second, so the box is flat after about one second.
			if(from > to)
			{
				scale.y -= Time.deltaTime * speed;
				if(scale.y < to)
				{
					trigered = false;
					scale.y = to;
				}
			}
			else
			{
				scale.y += Time.deltaTime * speed;
				if(scale.y >= to)
				{
					trigered = false;
					scale.y = to;
				}
			}
			box.transform.localScale = scale;
			scaleEnableCollider();
		}

		transform.Rotate (Vector3.forward, Time.deltaTime * 200);
	}

	void OnTriggerEnter(Collider p_other)
	{
		if (p_other.gameObject == MxGameMgr.Instance.Player.gameObject) 
		{			
			trigered = true;			
			collider.enabled = false;
			renderer.enabled = false;
		}
	}

	private void scaleEnableCollider()
	{
		Vector3 scale = box.transform.localScale;
		// Deactivates the box once its height is near zero, so a fully shrunk box stops showing
		// and colliding.
		box.SetActive (scale.y > 0.001f);
	}

	public override void Reset ()
	{
		trigered = false;
		// Reuses Start to put the box back at its from height.
		Start ();
		collider.enabled = true;
		renderer.enabled = true;
	}
}
