using UnityEngine;

public class OpeningScene : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		// This object's AudioSource is handed over to play as the scene's song.
		GameObject.Find("AudioManager").GetComponent<AudioManager>().PlaySong(this.gameObject.GetComponent<AudioSource>());
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
