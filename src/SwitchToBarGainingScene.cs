/*
 * Trigger that moves play from the anger scene to bargaining on player contact, following the same
 * steps as the anger switch. It turns on the star field, moves the bottom limit to x 210, destroys
 * the anger scene, and rebinds the player's Conversationalist to the bargaining dialog controller
 * and its three speech bubbles.
 */
using UnityEngine;
using BarGaining;
public class SwitchToBarGainingScene : MonoBehaviour {
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag=="Player")
		{
            GameObject barGaining=GameObject.Find ("BarGainingScene");
            barGaining.GetComponent<BarGainingSceneController> ().EnableStarField();
			Transform limit=GameObject.Find ("BarGainingScene/LevelLimits/BottomLimit").transform;
			limit.localPosition=new Vector3(210,limit.localPosition.y);

			//deletes old scene first
			Destroy (GameObject.Find ("AngerScene"));

            //reinitialize player speech bubbles
            var conversationalist = GameObject.Find("Player").GetComponent<Conversationalist>();
            var dialogController = GameObject.Find("BarGainingScene/DialogController");
            conversationalist.DialogController = dialogController.GetComponent<DialogController>();
            conversationalist.SpeechBubbles[0] = GameObject.Find("BarGainingScene/DialogController/Player Speech Bubble 1");
            conversationalist.SpeechBubbles[1] = GameObject.Find("BarGainingScene/DialogController/Player Speech Bubble 2");
            conversationalist.SpeechBubbles[2] = GameObject.Find("BarGainingScene/DialogController/Player Speech Bubble 3");

            // Unity destroys this object only at the end of the frame, so the music change and
            // asset unload below still run.
            Destroy(gameObject);

            GameObject.Find("AudioManager").GetComponent<AudioManager>().PlaySong(barGaining.GetComponent<AudioSource>());

			Resources.UnloadUnusedAssets();
		}
	}
}
