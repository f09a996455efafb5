/*
 * Interactable that toggles a child InteractionSign as its prompt. On interact it knocks itself
 * away from the player with an impulse of 40.
 */
using UnityEngine;

public class SphereInteraction : MonoBehaviour, IInteractable
{
	GameObject interactionSign;
	
	void Start ()
	{
		interactionSign=transform.FindChild("InteractionSign").gameObject;
		interactionSign.SetActive(false);
	}
	
	public void ShowInteractionSign()
	{
		interactionSign.SetActive(true);
	}
	
	public void HideInteractionSign()
	{
		interactionSign.SetActive(false);
	}
	
	public void Interact()
	{
		GameObject player=GameObject.FindGameObjectWithTag("Player");
		// Normalizing the direction makes the push the same size at any distance.
		Vector2 direction=transform.position-player.transform.position;
		GetComponent<Rigidbody2D>().AddForce(direction.normalized*40f, ForceMode2D.Impulse);
	}
}
