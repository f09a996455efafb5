using UnityEngine;

public class MoonInteraction : MonoBehaviour, IInteractable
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
		// Deactivating the whole object also hides its sign, so it can be used only once.
		gameObject.SetActive(false);
	}
}
