/*
 * Tracks the Interactable-tagged trigger colliders the player overlaps and, each frame, picks the
 * nearest one and shows only its sign. PlayerInput calls Interact, which acts on that nearest
 * collider unless the player is frozen.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerInteract : MonoBehaviour {

	List<Collider2D> colliderList=new List<Collider2D>();
	PlayerManager playerManager;
	Collider2D nearest;

	void Awake()
	{
		playerManager=GetComponent<PlayerManager>();
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag=="Interactable"&&!colliderList.Contains(other))
		{
			colliderList.Add(other);
		}
	}
	
	void OnTriggerExit2D(Collider2D other)
	{
		if(colliderList.Contains(other))
		{
			colliderList.Remove(other);
			nearest=new Collider2D();
			IInteractable e=(IInteractable)other.GetComponent(typeof(IInteractable));
			e.HideInteractionSign();
		}
	}

	void Update ()
	{
		if(colliderList.Count!=0)
		{
			nearest=new Collider2D();
			float nearestDistance=float.MaxValue;
			foreach(Collider2D col in colliderList)
			{
				// Compares squared distance in the XY plane only. This orders the colliders the
				// same way as true distance without taking a square root.
				float currentDistance=((Vector2)(col.transform.position-transform.position)).sqrMagnitude;
				if(currentDistance<nearestDistance)
				{
					nearestDistance=currentDistance;
					nearest=col;
				}
				IInteractable e=(IInteractable)col.GetComponent(typeof(IInteractable));
				e.HideInteractionSign();
			}
			// The loop has already hidden every sign, so a frozen player sees none.
			if(!playerManager.Frozen)
			{
				IInteractable e=(IInteractable)nearest.GetComponent(typeof(IInteractable));
				e.ShowInteractionSign();
			}
		}
	}
	
	public void Interact()
	{
		if(nearest!=null&&!playerManager.Frozen)
		{
			IInteractable e=(IInteractable)nearest.GetComponent(typeof(IInteractable));
			e.Interact();
		}
	}
}
