/*
 * Animates one star in the parallax starfield. Awake picks a random speed and scales the star in
 * proportion to it, so slow stars are smaller. Update shifts the star by the player delta times
 * speed and wraps it within the starfield bounds. It also rocks the star by up to Angle degrees on
 * a sine of period InitialPeriod. Touching a trigger turns the star yellow, grows it and speeds
 * its swing until the contact ends.
 */
using UnityEngine;

public class ParallaxStar : MonoBehaviour
{
	public float Angle;
	public float InitialPeriod;

	private float time;
	private float period;

	private float speed;
	private Vector3 scale; 
	
	private float starfieldWidth;
	private float starfieldHeight;
	
	private Transform tr;
	private SpriteRenderer sr;
	private AudioSource source;
	private ParallaxStarfield starfield;

	private Color normalColor = Color.white;
	private Color touchingColor = Color.yellow;

	void Awake()
	{
		tr = transform;
		sr = GetComponent<SpriteRenderer>();
		source = GetComponent<AudioSource>();

		speed = Random.Range (0.050f, 1.5f);
		// The stored scale is what OnTriggerExit2D restores after a touch enlarges the star.
		scale =  tr.localScale * Random.Range(1.0f, 2.0f) * speed;

		tr.localScale = scale;
		
		sr.color = normalColor;
	}

	void Start()
	{
		starfield = GetComponentInParent<ParallaxStarfield>();
	
		starfieldWidth = starfield.Width;
		starfieldHeight = starfield.Height;

		period = InitialPeriod;
	}

	void Update ()
	{
		tr.position += starfield.PlayerDeltaPosition * speed;
		
		// Stars wrap at the starfield's own Width and Height, half the range used for mist; at
		// Width 40, x -41 becomes 39.
		if (tr.localPosition.x < -starfieldWidth)
		{
			tr.localPosition = new Vector3 (tr.localPosition.x + starfieldWidth*2, tr.localPosition.y, tr.localPosition.z); 
		}

		if (tr.localPosition.x > starfieldWidth)
		{
			tr.localPosition = new Vector3 (tr.localPosition.x - starfieldWidth*2, tr.localPosition.y, tr.localPosition.z); 
		}

		if (tr.localPosition.y < -starfieldHeight)
		{
			tr.localPosition = new Vector3 (tr.localPosition.x, tr.localPosition.y + starfieldHeight*2, tr.localPosition.z); 
		}

		if (tr.localPosition.y > starfieldHeight)
		{
			tr.localPosition = new Vector3 (tr.localPosition.x, tr.localPosition.y - starfieldHeight*2, tr.localPosition.z); 
		}

		time += Time.deltaTime;
		// The angle follows sin(time / period) times Angle, so halving period doubles the rocking
		// speed.
		float sin = Mathf.Sin(time / period);

		tr.localRotation = Quaternion.Euler(new Vector3(0, 0, sin*Angle));
	}

	void OnTriggerEnter2D(Collider2D other) 
	{
		if (other != null)
		{
			sr.color = touchingColor;
			period /= 2;
			tr.localScale *= 1.5f;
		}
	}

	void OnTriggerExit2D(Collider2D other) 
	{
		sr.color = normalColor;
		tr.localScale = scale;
		period = InitialPeriod; 
	}

}
