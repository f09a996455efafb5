/*
 * Runs the anger level as a quest state machine. The State setter applies each step's side
 * effects, such as swapping dialogs, enabling followers or pushing the ship. State is set by
 * dialog endings reported by the DialogController, by Laika's last waypoint and by the player's
 * key press at the tooltip sign. Update handles the tooltip and key input, while FixedUpdate
 * applies the forces that move Babushka to the ship and send the ship away. Reaching Finished
 * loads BarGaining additively.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Anger
{
public class AngerSceneController : MonoBehaviour 
{
	public GameObject DialogControllerObject;
	public GameObject Babushka;
	public GameObject Ship;
	public GameObject CaptainColer;
	public GameObject Laika;
	public GameObject LaikaConversationalist;
	public GameObject QuestTooltipSign;
	
	public TextAsset BabushkaDialog;
	public TextAsset ColerHelpDialog;
	public TextAsset ColerApologyDialog;
	public TextAsset ColerMoveDialog;

	/// <summary>
	/// Steps in the order the quest moves through them; every transition is made by assigning
	/// State, never by writing _State directly.
	/// </summary>
	public enum QuestState {
		InitialState = 0,
		SpokeToBabushka,
		SpokeToColer,
		TriedToPushTheShip,
		SpokeToColerAgain,
		LaikaReachedTheShip,
		PushedTheShip,
		BabushkaReachedTheShip,
		Finished
	}
	
	public float TooltipDistance = 8.0f;
	
	private DialogController DialogController;
	private GameObject Player;
	private QuestState _State;
	private bool TooltipEnabled = false;
	private KeyCode InteractionKey = KeyCode.Space;
	private bool InteractionKeyDown = false;
	private bool MoveBabushka = false;
	private bool ColerLeaves = false;
	
	GameObject starField;
	GameObject starPathToBarGaining;
	
	/// <summary>
	/// Assigning State always runs the matching case, even when the value is unchanged.
	/// </summary>
	public QuestState State
	{
		get
		{
			return _State;
		}
		
		private set
		{
			_State = value;
			switch (value)
			{
			case QuestState.InitialState:
				break;
				
			// Babushka's dialog is cleared so she cannot repeat it, and she starts following;
			// Coler now offers the help dialog.
			case QuestState.SpokeToBabushka:
				Babushka.GetComponent<Conversationalist>().Dialog = null;
				Babushka.GetComponent<SmoothFollow>().enabled = true;
				CaptainColer.GetComponent<Conversationalist>().Dialog = Dialog.Parse(ColerHelpDialog.text);
				break;
				
			case QuestState.SpokeToColer:
				CaptainColer.GetComponent<Conversationalist>().Dialog = null;
				TooltipEnabled = true;
				break;
				
			case QuestState.TriedToPushTheShip:
				StartCoroutine(TriedToPush());
				break;
				
			case QuestState.SpokeToColerAgain:
				CaptainColer.GetComponent<Conversationalist>().Dialog = null;
				Laika.GetComponent<FollowWaypoints>().enabled = true;
				break;
			
			case QuestState.LaikaReachedTheShip:
				TooltipEnabled = true;
				break;

			// 250 times the normalized (-1, 1) vector is about (-176.8, 176.8), a single push up
			// and to the left.
			case QuestState.PushedTheShip:
				TooltipEnabled = false;
				Ship.GetComponent<Rigidbody2D>().AddForce(250.0f * new Vector2(-1.0f, 1.0f).normalized);
				MoveBabushka = true;
				break;

			case QuestState.BabushkaReachedTheShip:
				CaptainColer.GetComponent<Conversationalist>().Dialog = Dialog.Parse(ColerMoveDialog.text);
				break;

			// Starts ColerLeaves, which FixedUpdate turns into forces on the ship, and begins
			// loading the next level.
			case QuestState.Finished:
				CaptainColer.GetComponent<Conversationalist>().Dialog = null;
				ColerLeaves = true;
				Ship.GetComponent<AudioSource>().Play();
				StartCoroutine(LoadNextLevel());
				break;

			default:
				break;
			}
		}
	}
	
	/// <summary>
	/// Hides the sign at once, then after half a second gives Coler the apology dialog whose ending
	/// leads to SpokeToColerAgain.
	/// </summary>
	IEnumerator TriedToPush()
	{
		TooltipEnabled = false;
		yield return new WaitForSeconds(0.5f);
		CaptainColer.GetComponent<Conversationalist>().Dialog = Dialog.Parse(ColerApologyDialog.text);
	}

	/// <summary>
	/// DialogController must be fetched before InitializeDialogController, which returns early when
	/// it is null.
	/// </summary>
	void Start()
	{
		Resources.UnloadUnusedAssets ();

		if (DialogControllerObject != null) 
		{
			DialogController = DialogControllerObject.GetComponent<DialogController>();
		}
		
		Player = GameObject.FindGameObjectWithTag("Player");
		
		InitializeDialogController ();
		HideTooltipSign();

		CaptainColer.GetComponent<Conversationalist> ().OnStartDialog += () => {
			CaptainColer.GetComponent<AudioSource> ().Play ();
		};
		
		State = QuestState.InitialState; 
		
		starField = GameObject.Find ("AngerScene/StarField");

		// When DenialScene is still loaded, this scene arrived additively, so its duplicate star
		// field is hidden and the music is not restarted.
		if (GameObject.Find ("DenialScene") != null)
		{
			starField.SetActive (false);
		}
		else
		{
			GameObject audioManager = GameObject.Find ("AudioManager");
			 
			if (audioManager != null)
			{
				audioManager.GetComponent<AudioManager> ().PlaySong (GetComponent<AudioSource> ());
			}
			else
			{
				GetComponent<AudioSource> ().Play ();
			}
		}

		// GameObject.Find only returns active objects, so the reference is kept before
		// deactivating it, letting LoadNextLevel show it again.
		starPathToBarGaining = GameObject.Find ("StarPathToBarGaining");
		starPathToBarGaining.SetActive (false);

		// Laika stays still until SpokeToColerAgain enables this component; reaching its last
		// waypoint advances the quest.
		FollowWaypoints followWaypoints = Laika.GetComponent<FollowWaypoints> ();
		followWaypoints.OnReachLastWaypoint += LaikaReachedTheShip;
		followWaypoints.enabled = false;
	}
	
	/// <summary>
	/// The key press is latched here and consumed in HandleInteractionKey, so a press made while
	/// the sign is hidden stays pending until the sign next shows.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyDown(InteractionKey))
		{
			InteractionKeyDown = true;
		}
	
		UpdateTooltipSignVisibility();
		HandleBabushkaFollow();
		HandleInteractionKey();
	}

	/// <summary>
	/// The sign shows only while the quest enables it and the player is within TooltipDistance of
	/// it; otherwise it is hidden every frame.
	/// </summary>
	void UpdateTooltipSignVisibility()
	{
		if (TooltipEnabled)
		{
			if (QuestTooltipSign != null && Player != null)
			{
				Vector3 playerPos = Player.GetComponent<Transform>().position;
				Vector3 tooltipPos = QuestTooltipSign.GetComponent<Transform>().position;
				float distanceFromSign = Vector3.Distance(playerPos, tooltipPos);
			
				if (distanceFromSign < TooltipDistance)
				{
					ShowTooltipSign();
				}
				else
				{
					HideTooltipSign();
				}
			}
			else
			{
				HideTooltipSign();
			}
		}
		else
		{
			HideTooltipSign();
		}
	}

	/// <summary>
	/// Babushka stops following once she is within 15 units of Coler and moving slower than 1 unit
	/// per second.
	/// </summary>
	void HandleBabushkaFollow()
	{
		if (State != QuestState.Finished)
		{
			Vector3 coler = CaptainColer.GetComponent<Transform>().position;
			Vector3 babushka = Babushka.GetComponent<Transform>().position;
			if (Vector3.Distance(coler, babushka) < 15f)
			{
				if (Babushka.GetComponent<Rigidbody2D>().velocity.magnitude < 1f)
				{
         	 	    Babushka.GetComponent<SmoothFollow>().enabled = false;
				}
			}
		}
	}

	void HandleInteractionKey()
	{
		if (InteractionKeyDown && QuestTooltipSign != null && QuestTooltipSign.activeSelf)
		{
			Interact ();
			InteractionKeyDown = false;
		}
	}

	/// <summary>
	/// Only two states react to the key: SpokeToColer leads to the first failed push, and
	/// LaikaReachedTheShip leads to the real push.
	/// </summary>
	public void Interact()
	{
		switch (State)
		{
		case QuestState.SpokeToColer:
			State = QuestState.TriedToPushTheShip;
			break;

		case QuestState.LaikaReachedTheShip:
			State = QuestState.PushedTheShip;
			break;

		default:
			break;
		}
	}

	void FixedUpdate()
	{
		HandleBabushkaMove ();
		HandleColerLeave ();
	}

	/// <summary>
	/// Pushes Babushka with a constant force toward a point 6 left and 4 above the ship until she
	/// is within 0.1 of it. Then her velocity is halved and the quest advances.
	/// </summary>
	void HandleBabushkaMove()
	{
		if (MoveBabushka)
		{
			Vector3 destination = Ship.GetComponent<Transform>().position + new Vector3(-6f, 4f, 0f);
			Vector3 babushka = Babushka.GetComponent<Transform>().position;

			if (Vector3.Distance(destination, babushka) > 0.1)		
			{
				Vector2 direction = (destination - babushka).normalized;
				Babushka.GetComponent<Rigidbody2D>().AddForce(20f * direction);
			}
			else
			{
				MoveBabushka = false;
				Babushka.GetComponent<Rigidbody2D>().velocity = Vector2.Scale(Babushka.GetComponent<Rigidbody2D>().velocity, new Vector2(0.5f, 0.5f));
				State = QuestState.BabushkaReachedTheShip;
			}
		}
	}

	/// <summary>
	/// While the player is within 50 units, the ship gets 15 times normalized (1, 2), about (6.7,
	/// 13.4), each physics step; past that it is destroyed.
	/// </summary>
	void HandleColerLeave()
	{
		if (ColerLeaves)
		{
			Vector3 playerPos = Player.GetComponent<Transform>().position;
			Vector3 shipPos = Ship.GetComponent<Transform>().position;

			if (Vector3.Distance(playerPos, shipPos) < 50)
			{
				Ship.GetComponent<Rigidbody2D>().AddForce(15.0f * new Vector2(1.0f, 2.0f).normalized);
			}
			else
			{
				Destroy(Ship);
				ColerLeaves = false;
			}
		}
	}
	
	void InitializeDialogController()
	{
		if (DialogController == null)
		{
			return;	
		}
		
		// The order of these speakers is the order handed to DialogController.Initialize.
		GameObject[] speakers = {Babushka, CaptainColer, LaikaConversationalist};
		GameObject uiObject = DialogControllerObject.GetComponentInChildren<Canvas>().gameObject;
		
		DialogController.Initialize(Player, speakers, uiObject, 5.0f);
		DialogController.OnDialogFinish += DialogFinished;
		
		Babushka.GetComponent<Conversationalist>().Dialog = Dialog.Parse(BabushkaDialog.text);
	}
	
	/// <summary>
	/// Quest progress is keyed on the opening words of the last spoken line, so editing these
	/// dialog texts changes which state is reached.
	/// </summary>
	void DialogFinished(DialogLine lastLine)
	{
		if (lastLine.Content.StartsWith("Uh sure") || lastLine.Content.StartsWith("I must go"))
		{
			State = QuestState.SpokeToBabushka;
		}
		else if (lastLine.Content.StartsWith("Yes indeed"))
		{
			State = QuestState.SpokeToColer;
		}
		else if (lastLine.Content.StartsWith("Apology accepted"))
		{
			State = QuestState.SpokeToColerAgain;
		}
		else if (lastLine.Content.StartsWith("Okay then"))
		{
			State = QuestState.Finished;
		}
	}
	
	void ShowTooltipSign()
	{
		if (QuestTooltipSign != null)
		{
			QuestTooltipSign.SetActive(true);
		}
	}
	
	void HideTooltipSign()
	{
		if (QuestTooltipSign != null)
		{
			QuestTooltipSign.SetActive(false);
		}
	}

	void LaikaReachedTheShip()
	{
		State = QuestState.LaikaReachedTheShip;
	}

	/// <summary>
	/// Removes the top level limit, reveals the star path and loads BarGaining additively, so this
	/// scene stays loaded.
	/// </summary>
	IEnumerator LoadNextLevel()
	{
		Destroy(GameObject.Find ("LevelLimits/TopLimit"));

		starPathToBarGaining.SetActive (true);

		yield return Application.LoadLevelAdditiveAsync("BarGaining");
	}
	
	/// <summary>
	/// Reactivates the AngerScene object and then destroys the object this controller sits on.
	/// </summary>
	void DestroyLevel()
	{
		GameObject angerScene = GameObject.Find ("AngerScene");
		angerScene.SetActive (true);
		
		Destroy (gameObject);
	}

	public void EnableStarField()
	{
		starField.SetActive (true);
	}
}
}
