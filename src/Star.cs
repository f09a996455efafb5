using UnityEngine;

public class Star : MonoBehaviour {

	public AudioClip[] audioClips;

	public float angle;
	public float period;
	private float time;
	private Transform tr;
	AudioSource source;

	// Use this for initialization
	void Start ()
	{
		source = GetComponent<AudioSource>();
		tr = transform;

		// hide the light of the star
		gameObject.transform.Find("Sphere").GetComponent<Renderer> ().enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		time += Time.deltaTime;
		// Sways between -angle and +angle on z, and a full swing takes 2π·period seconds.
		float sin = Mathf.Sin(time / period);
		tr.localRotation = Quaternion.Euler(new Vector3(0, 0, angle * sin));
	}

	/// <summary>
	/// Any trigger entry plays a random clip and lights the sprite yellow. The integer Random.Range
	/// excludes its upper bound, so every index is valid.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other)
	{
		// Play audio and light up the star
		source.PlayOneShot(audioClips[Random.Range(0, audioClips.Length)]);
		gameObject.transform.Find ("Sprite").GetComponent<Renderer> ().enabled = true;
		gameObject.transform.Find ("Sprite").GetComponent<SpriteRenderer> ().color = new Color32(255, 255, 0, 255); 
	}
}
