/*
 * Trigger that moves play from the denial scene to the anger scene on player contact. It enables
 * the anger star field, moves that scene's bottom limit and destroys the denial scene. It then
 * points the player's Conversationalist at the anger scene's dialog controller and its three
 * player speech bubbles. Finally it destroys itself and passes the anger music to the
 * AudioManager.
 */
using UnityEngine;
using Anger;
public class SwitchToAngerScene : MonoBehaviour {
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag=="Player")
		{
            GameObject anger=GameObject.Find ("AngerScene");
            anger.GetComponent<AngerSceneController> ().EnableStarField();
			Transform limit=GameObject.Find ("AngerScene/LevelLimits/BottomLimit").transform;
			limit.localPosition=new Vector3(210,limit.localPosition.y);

			//deletes old scene first
			Destroy (GameObject.Find ("DenialScene"));

            //reinitialize player speech bubbles
            var conversationalist = GameObject.Find("Player").GetComponent<Conversationalist>();
            var dialogController = GameObject.Find("AngerScene/DialogController");
            conversationalist.DialogController = dialogController.GetComponent<DialogController>();
            // Slots are filled by index, so SpeechBubbles must already hold at least three
            // entries.
            conversationalist.SpeechBubbles[0] = GameObject.Find("AngerScene/DialogController/Player Speech Bubble 1");
            conversationalist.SpeechBubbles[1] = GameObject.Find("AngerScene/DialogController/Player Speech Bubble 2");
            conversationalist.SpeechBubbles[2] = GameObject.Find("AngerScene/DialogController/Player Speech Bubble 3");

            Destroy(gameObject);

            GameObject.Find("AudioManager").GetComponent<AudioManager>().PlaySong(anger.GetComponent<AudioSource>());

			Resources.UnloadUnusedAssets();
		}
	}
}
