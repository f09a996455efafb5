/*
 * Spawns 50 stars within ±40 by ±25 and 7 mists within ±80 by ±50 as children, then moves with the
 * player every frame. It publishes the player's per-frame movement, negated, as
 * PlayerDeltaPosition. Each child adds that delta times its own speed to its position. Because the
 * children also ride along with this transform, a child with speed s moves about (1 − s) of the
 * player's motion in the world, giving the layered parallax.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParallaxStarfield : MonoBehaviour
{
	public List<GameObject> starPrefabs;
	public List<GameObject> mistPrefabs;
	public Color mistColor1;
	public Color mistColor2;

	private float depth;

	private int numberOfStars = 50;
	private int numberOfMists = 7;
	private float height = 25;
	private float width = 40;

	private Transform tr;
	private Transform playerTR;

	private Vector3 playerPosition;
	private Vector3 playerLastPosition;
	private Vector3 playerDeltaPosition;

	public Vector3 PlayerDeltaPosition
	{
		get { return playerDeltaPosition; }
	}

	public float Height
	{
		get { return height; }
	}

	public float Width
	{
		get { return width; }
	}

	void Start ()
	{
		tr = transform;
		playerTR = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
		playerLastPosition = playerTR.position;

		InstantiateStars ();
		InstantiateMist ();
	}

	void Update ()
	{
		playerPosition = playerTR.position;	
		// Last minus current, so the value points opposite to the player's movement.
		playerDeltaPosition = playerLastPosition - playerPosition;
		playerLastPosition = playerPosition;

		tr.position = playerPosition;
	}

	void InstantiateStars()
	{
		for (int i = 0; i < numberOfStars; ++i)
		{
			Vector3 randomPos = new Vector3(Random.Range(-width, width), 									
			                                Random.Range(-height, height),
			                                Random.Range(0, depth));

			// Random.Range with ints excludes the upper bound, so any prefab may be picked; an
			// empty list makes the index lookup throw.
			GameObject star = Instantiate(starPrefabs[Random.Range(0, starPrefabs.Count)], 
			                              randomPos,
			                              Quaternion.identity) as GameObject;

			star.transform.parent = tr;
		}
	}

	void InstantiateMist()
	{
		for (int i = 0; i < numberOfMists; ++i)
		{
			Vector3 randomPos = new Vector3(Random.Range(-width*2, width*2), 									
			                                Random.Range(-height*2, height*2),
			                                Random.Range(0, depth));
			
			GameObject mist = Instantiate(mistPrefabs[Random.Range(0, mistPrefabs.Count)], 
			                              randomPos, 
			                              Quaternion.identity) as GameObject;

			mist.transform.parent = tr;
		}
	}
}
