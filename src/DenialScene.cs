/*
 * Hands this object's AudioSource to the persistent AudioManager so its clip becomes the
 * background music.
 */
using UnityEngine;

public class DenialScene : MonoBehaviour 
{
	void Start () 
	{
		GameObject audioManager = GameObject.Find ("AudioManager");
		audioManager.GetComponent<AudioManager>().PlaySong (gameObject.GetComponent<AudioSource>());
	}

	void Update () 
	{
	}
}
