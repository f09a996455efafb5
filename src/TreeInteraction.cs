/*
 * Runs a one-time tree event. Interacting loads a level additively and freezes the player. After
 * 16 seconds it removes that level's root object and plays the growth animation and sound, then
 * two seconds later it unfreezes the player and reveals the memories. From the fifth
 * MemoryPickedUp call onward, the door is shown.
 */
using UnityEngine;
using System.Collections;

public class TreeInteraction : MonoBehaviour, IInteractable
{
	AudioSource source;
	GameObject interactionSign;
	Animator animator;
	bool interactionDone;
	PlayerManager playerManager;
	GameObject door,memories;
	int numberOfMemoriesPickedUp;
	public AudioClip treeGrowing;

	void Start ()
	{
		source=GetComponent<AudioSource>();
		animator=gameObject.GetComponent<Animator>();
		playerManager=GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerManager>();
		animator.speed=0;
		// Speed 0 with normalized time 0.03 holds layer 0 at an early frame until DarcyCry sets
		// the speed back to 1.
		animator.Play(0,0,0.03f);
		interactionSign=transform.FindChild("InteractionSign").gameObject;
		interactionSign.SetActive(false);
		memories=GameObject.Find("Memories");
		// The memories and the door are found by name and hidden until the event reveals them.
		memories.SetActive(false);
		door=GameObject.Find("Door");
		door.SetActive(false);
	}
	
	public void ShowInteractionSign()
	{
		if(!interactionDone)
		{
			interactionSign.SetActive(true);
		}
	}
	
	public void HideInteractionSign()
	{
		interactionSign.SetActive(false);
	}
	
	public void Interact()
	{
		if(!interactionDone)
		{
			interactionDone=true;
			StartCoroutine(DarcyCry());
		}
	}
	
	private IEnumerator DarcyCry()
	{
		Application.LoadLevelAdditive("DarcyCrying");
		playerManager.Freeze();
		yield return new WaitForSeconds(16f);
		Destroy(GameObject.Find("DarcyCryingScene"));
		animator.speed=1;
		source.PlayOneShot(treeGrowing);
		yield return new WaitForSeconds(2f);
		playerManager.UnFreeze();
		memories.SetActive(true);
	}
	
	public void MemoryPickedUp()
	{
		numberOfMemoriesPickedUp++;
		if(numberOfMemoriesPickedUp>=5)
		{
			door.SetActive(true);
		}
	}
}
