/*
 * Drifts a mist sprite behind the player. Start picks a random size of 8 to 10 times its scale and
 * a colour between the starfield's two mist colours with alpha 0.3 to 0.5. It also picks a
 * parallax speed from 0.0005 to 4. Update moves the mist by the starfield's player delta times
 * that speed. It wraps the local position around a region twice the starfield's size.
 */
using UnityEngine;

public class ParallaxMist : MonoBehaviour
{
	private float speed;
	private Vector3 scale;

	private float starfieldWidth;
	private float starfieldHeight;

	private Transform tr;
	private SpriteRenderer sr;
	private ParallaxStarfield starfield;

	void Awake()
	{
	}

	void Start()
	{
		// Start, not Awake, reads the parent starfield, so it is found once this object has been
		// parented.
		starfield = GetComponentInParent<ParallaxStarfield> ();

		tr = transform;
		sr = GetComponent<SpriteRenderer> ();

		scale = tr.localScale * Random.Range (8.0f, 10.0f);
		tr.localScale = scale;

		Color color1 = starfield.mistColor1;
		Color color2 = starfield.mistColor2;

		sr.color = new Color (Random.Range (color1.r, color2.r),
		                      Random.Range (color1.g, color2.g),
		                      Random.Range (color1.b, color2.b),
		                      Random.Range(0.3f, 0.5f));
		   
		speed = Random.Range (0.0005f, 4.0f);

		starfieldWidth = starfield.Width * 2;
		starfieldHeight = starfield.Height * 2;
	}

	void Update ()
	{
		tr.position += starfield.PlayerDeltaPosition * speed;

		// With a starfield Width of 40 the limit is 80, so a mist at x -81 jumps by 160 to x 79.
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
	}
}
