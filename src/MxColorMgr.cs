/*
 * Singleton set in its constructor; SetLevelColor applies a level palette by giving the camera
 * clear colour the obstacle colour and recolouring both shared materials.
 */
using UnityEngine;

public class MxColorMgr : MonoBehaviour {
	public static MxColorMgr Instance;

	public Material BackgroundMaterial;
	public Material ObstacleMaterial;

	public MxColorMgr()
	{
		Instance = this;
	}

	void Start () {
	
	}

	void Update () {
	
	}

	public void SetLevelColor(Color p_backgroundColor, Color p_obstacleColor)
	{
		Camera.main.backgroundColor = p_obstacleColor;
		BackgroundMaterial.color = p_backgroundColor;
		ObstacleMaterial.color = p_obstacleColor;
	}
}
