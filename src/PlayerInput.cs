/*
 * Turns keyboard and mouse input into player actions, split across Unity's two loops. Update
 * samples the keys each frame into request flags and handles Escape and mouse look directly.
 * FixedUpdate consumes those flags in the physics step by calling PlayerMovement and
 * PlayerInteract. Movement flags follow the held keys, while the interact flag is a one-shot that
 * FixedUpdate clears.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour {
    private MenuActions menuActions;
	private PlayerMovement playerMovement;
	private PlayerInteract playerInteract;
	private bool playerMoveForwardRequested,playerTurnLeftRequested,playerTurnRightRequested,playerInteractRequested,playerIsMoving;
	private bool mouseButtonDown;
	public string ForwardKey1,TurnLeftKey1,TurnRightKey1,InteractKey1;
	public string ForwardKey2,TurnLeftKey2,TurnRightKey2;

	/// <summary>
	/// True only while forward is held and the last physics step actually applied thrust, meaning
	/// the player was not frozen.
	/// </summary>
	public bool PlayerIsMoving
	{
		get
		{
			return playerMoveForwardRequested && playerIsMoving;
		}
	}

	void Awake ()
	{
		playerMovement=GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>();
		playerInteract=GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerInteract>();
	}
	
	void Start ()
	{
        menuActions = GameObject.FindGameObjectWithTag("GameManager").GetComponent<MenuActions>();
	}
	
	void Update ()
	{
		if(menuActions!=null)
        {
			// With mouse steering on, holding the left button counts as forward. The flag stays
			// false until the menu has been found.
			if(menuActions.MouseControlState!=MenuActions.MouseState.off&&Input.GetMouseButton(0))
			{
				mouseButtonDown=true;
			}
			else
			{
				mouseButtonDown=false;
			}
		}
		if(Input.GetKey(ForwardKey1)||Input.GetKey(ForwardKey2)||mouseButtonDown)
		{
			playerMoveForwardRequested=true;
		}
		else
		{
			playerMoveForwardRequested=false;
			// Releasing forward clears playerIsMoving at once, so PlayerIsMoving drops without
			// waiting for a physics step.
			playerIsMoving=false;
		}
		if(Input.GetKey(TurnLeftKey1)||Input.GetKey(TurnLeftKey2))
		{
			playerTurnLeftRequested=true;
		}
		else
		{
			playerTurnLeftRequested=false;
		}
		if(Input.GetKey(TurnRightKey1)||Input.GetKey(TurnRightKey2))
		{
			playerTurnRightRequested=true;
		}
		else
		{
			playerTurnRightRequested=false;
		}
		
		// Only InteractKey1 triggers interaction; there is no second interact key.
		// The press is kept until the next physics step uses it.
		if(Input.GetKeyDown(InteractKey1))
		{
			playerInteractRequested=true;
		}
		if(Input.GetKeyDown("escape"))
		{
			menuActions.ToggleMenu();
		}
		if(menuActions.MouseControlState!=MenuActions.MouseState.off)
		{
			playerMovement.HandleMouseLook(Input.mousePosition);
		}
	}
	
	void FixedUpdate ()
	{
		if(playerMoveForwardRequested)
		{
			playerIsMoving=playerMovement.MoveForward();
		}
		if(playerTurnLeftRequested)
		{
			playerMovement.TurnLeft();
		}
		if(playerTurnRightRequested)
		{
			playerMovement.TurnRight();
		}
		if(playerInteractRequested)
		{
			// Cleared before the call, so one key press yields exactly one interaction across the
			// following physics steps.
			playerInteractRequested=false;
			playerInteract.Interact();
		}
	}
}
