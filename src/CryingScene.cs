/*
 * Shrinks the crying camera's viewport to two thirds of the screen, offset by one fifth; a 1920 by
 * 1080 screen gets a 1280 by 720 rect at (384, 216).
 */
using UnityEngine;

public class CryingScene : MonoBehaviour
{
	public Camera cryingCamera;

	public Camera Camera
	{
		get
		{
			return cryingCamera;
		}
	}

	void Start ()
	{
		cryingCamera.pixelRect = new Rect (Screen.width / 5f, Screen.height / 5f, 
		                                   Screen.width / 1.5f, Screen.height / 1.5f);
	}

}
