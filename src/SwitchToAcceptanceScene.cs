/*
 * Trigger that runs when the player enters it. It starts the acceptance scene's star field, moves
 * that scene's bottom limit, removes the bargaining scene and this trigger, and switches the music
 * to the acceptance scene's AudioSource.
 */
using UnityEngine;

public class SwitchToAcceptanceScene : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag=="Player")
		{
            GameObject acceptance = GameObject.Find("AcceptanceScene");
			acceptance.GetComponent<AcceptanceSceneController> ().EnableStarField();
			Transform limit=GameObject.Find ("AcceptanceScene/LevelLimits/BottomLimit").transform;
			limit.localPosition=new Vector3(199,limit.localPosition.y);
			//deletes old scene first
			Destroy (GameObject.Find ("BarGainingScene"));


			Destroy(gameObject);

            GameObject.Find("AudioManager").GetComponent<AudioManager>().PlaySong(acceptance.GetComponent<AudioSource>());


			Resources.UnloadUnusedAssets();
		}
	}
}
