/*
 * Holds the frozen flag that movement and interaction check. Freeze also cuts velocity to a third,
 * and any extra instance destroys its object in Awake.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
	Rigidbody2D rb;
	bool frozen;

	public bool Frozen
	{
		get
		{
			return frozen;
		}
	}

	public void Awake () 
	{
		if(FindObjectsOfType(GetType()).Length>1)
		{
			Destroy (gameObject);
		}
		rb=GetComponent<Rigidbody2D>();
	}

	public void Freeze()
	{
		frozen=true;
		rb.velocity/=3;
	}

	public void UnFreeze()
	{
		frozen=false;
	}
}
