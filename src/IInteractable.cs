/// <summary>
/// Contract for objects the player can reach: toggle a prompt sign, and act.
/// </summary>
public interface IInteractable
{
	void ShowInteractionSign();
	void HideInteractionSign();
	void Interact();
}
