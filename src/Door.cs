/*
 * Ends the level when the player walks into this trigger: the player is frozen, a hidden
 * full-screen white sprite is shown and faded toward opaque white each frame, and the EndAnimation
 * scene loads once it is nearly opaque.
 */
using UnityEngine;

public class Door : MonoBehaviour {

    private PlayerManager playerManager;
    private bool sceneIsEnding;

    private GameObject whiteScreen;
    private SpriteRenderer whiteScreenRenderer;

	// Use this for initialization
	void Start () {
	    playerManager = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerManager>();
        whiteScreen = GameObject.Find("WhiteScreen");
        whiteScreenRenderer = whiteScreen.GetComponent<SpriteRenderer>();
        // The white screen is looked up before it is hidden, because GameObject.Find does not
        // return inactive objects.
        whiteScreen.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	 if(sceneIsEnding == true)
        {
            // Lerp with t = deltaTime closes a fixed share of the remaining gap each frame, so
            // alpha only approaches 1; from alpha 0 at 60 fps, the 0.99 threshold is reached after
            // about 275 frames, roughly 4.6 seconds.
            whiteScreenRenderer.color = Color.Lerp(whiteScreenRenderer.color, Color.white, 1*Time.deltaTime);
            if(whiteScreenRenderer.color.a >= 0.99)
            {
                
                Application.LoadLevel("EndAnimation");
            }
        }
	}
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == Tags.Player)
        {
            playerManager.Freeze();
            this.sceneIsEnding = true;
            whiteScreen.SetActive(true);
            

            
        }
    }
}
