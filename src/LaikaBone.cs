/*
 * A collectable bone: the first player touch plays a pickup sound, reports the pickup to Laika and
 * hides the sprite.
 */
using UnityEngine;

public class LaikaBone : MonoBehaviour {

    AudioSource source;
    Laika laika;
    public AudioClip bonePickup;
    bool pickedUp = false;

	// Use this for initialization
	void Start () {
        source = GetComponent<AudioSource>();
        laika = GameObject.Find("Laika").GetComponent<Laika>();
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        // Only the sprite is hidden and the object stays active, so the sound can finish while
        // pickedUp stops later touches from counting again.
        if(other.tag == Tags.Player && !pickedUp)
        {
            pickedUp = true;
            source.PlayOneShot(bonePickup);
            laika.BonePickedUp();
            gameObject.GetComponent<SpriteRenderer>().enabled = false;
        }
    }
}
