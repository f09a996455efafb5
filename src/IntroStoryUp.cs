/*
 * Leaves the intro story on any key: it stops the shared audio, destroys the OpeningSceneIntro
 * object, frees unused assets and loads the scene named by GameManager.
 */
using UnityEngine;

public class IntroStoryUp : MonoBehaviour {

    GameManager gameManager;

	// Use this for initialization
	void Start () {
	   gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
	}
	
	// Update is called once per frame
	void Update () {
	    if(Input.anyKey)
        {
            LoadNextLevel();
        }
	}

    public void LoadNextLevel()
    {
        GameObject.Find("AudioManager").GetComponent<AudioManager>().Stop();
        Destroy(GameObject.Find("OpeningSceneIntro"));
        Resources.UnloadUnusedAssets();
        // A SceneToLoad of 0 means no scene was chosen, so the Denial scene loads by name instead.
        if (gameManager.SceneToLoad == 0)
        {
            Application.LoadLevel("Denial");
        }
        else
        {
            Application.LoadLevel(gameManager.SceneToLoad);
        }
    }
}
