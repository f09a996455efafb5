/*
 * Plays a timed intro. The logo and menu UI start hidden, and the music plays a short excerpt,
 * pauses, then resumes from a later point while fading in. After 12 seconds the logo and UI
 * appear. Any key press skips to build index 1.
 */
using UnityEngine;
using System.Collections;

public class IntroHack : MonoBehaviour {


    public GameObject Logo;
    public GameObject FakeUI;

	void Start () {
	    Logo.SetActive(false);
        FakeUI.SetActive(false);

        StartCoroutine(AudioPlay());
        StartCoroutine(ShowMainScreen());

	}
	
	// Update is called once per frame
	void Update () {
	 if(Input.anyKeyDown)
        {
            Application.LoadLevel(1);
        }
	}

    IEnumerator AudioPlay()
    {
        GetComponent<AudioSource>().Play();
        // The clip is started and then moved to the 7-second mark, so the excerpt heard runs from
        // 7 to 12 seconds of the clip.
        this.GetComponent<AudioSource>().time = 7;
        yield return new WaitForSeconds(5);

        GetComponent<AudioSource>().Stop();
        // Five seconds of play plus seven of silence match the 12-second delay in ShowMainScreen,
        // so the UI appears as the music restarts.
        yield return new WaitForSeconds(7);


        this.GetComponent<AudioSource>().Play();
        this.GetComponent<AudioSource>().time = 25;
        GetComponent<AudioSource>().volume = 0;

        while(GetComponent<AudioSource>().volume != 1)
        {
            // Volume rises by 0.01 per second, so full volume takes about 100 seconds; the loop
            // relies on AudioSource clamping volume at 1.
            GetComponent<AudioSource>().volume += 0.01f*Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator ShowMainScreen()
    {
        yield return new WaitForSeconds(12);
        Logo.SetActive(true);
        FakeUI.SetActive(true);
    }
}
