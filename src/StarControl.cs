using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StarControl : MonoBehaviour {

	List<Transform> stars = new List<Transform>();

	public float interval;
	void Awake() {
		// get Stars into list
		foreach (Transform star in this.transform)
		{
			stars.Add(star.transform);

			// do not show the glow around the star
			star.Find("Sphere").GetComponent<Renderer> ().enabled = false;
		}
	}

	void Start () {
		// Start activating stars
		StartCoroutine(activateStars ());
	}

	/// <summary>
	/// Turns the glows on one at a time, interval seconds apart, in child order.
	/// </summary>
	public IEnumerator activateStars() {
		foreach (Transform star in stars)
		{
			// Show the glow around the star
			star.Find("Sphere").GetComponent<Renderer> ().enabled = true;

			// wait for some time
			yield return new WaitForSeconds(interval);
		}
	}
}
