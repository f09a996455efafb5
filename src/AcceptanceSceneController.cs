/*
 * Sets up the acceptance scene. If the bar gaining scene is still loaded, its own star field is
 * hidden. Otherwise its music starts through the shared AudioManager, or plays directly when there
 * is none.
 */
using UnityEngine;

public class AcceptanceSceneController : MonoBehaviour 
{
	GameObject starField;

	void Start ()
	{
		Resources.UnloadUnusedAssets ();

		starField = GameObject.Find ("AcceptanceScene/StarField");

		if (GameObject.Find ("BarGainingScene") != null)
		{
			starField.SetActive (false);
		}
		else
		{
			GameObject audioManager = GameObject.Find ("AudioManager");
			
			if (audioManager != null)
			{
				audioManager.GetComponent<AudioManager> ().PlaySong (GetComponent<AudioSource> ());
			}
			else
			{
				GetComponent<AudioSource> ().Play ();
			}
		}
	}

	public void EnableStarField()
	{
		starField.SetActive (true);
	}
}
