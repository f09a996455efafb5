using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The dialog controller is a central piece in the dialog system. It handles the properties of the conversation characters,
// the ability to interact with these characters and coordinates the conversation between them and the player. An instance
// of this class should exist in a scene.
public class DialogController : MonoBehaviour {

	// Controls how close the player needs to be to interact with a character.
	public float InteractionDistance = 20f;
	// Controls whether or not the cursor (mouse) should appear while the dialog is active.
	public bool ShowCursor = true;

	public event System.Action OnDialogStart;
	public event DialogLineChosenEvent OnDialogFinish;

	// The keys the player presses to interact with NPCs. Currently the space bar.
	private KeyCode InteractionKey = KeyCode.Space;
	// Maps the character GameObjects to their Conversationalist components.
	private Dictionary<GameObject, Conversationalist> Characters = new Dictionary<GameObject, Conversationalist>();
	private Dictionary<GameObject, float> CharacterSizes = new Dictionary<GameObject, float>();
	// The height of the Speech Bubbles that are going to appear above characters. Because of arbitrary prefab size, will modify for game.
	private float SpeechBubbleHeight = 2f;
	// The size of Speech Bubbles.
	private float SpeechBubbleDiameter;
	// Indicates whether or not the dialog is active. During the active dialog period, a player cannot speak to
	// other characters.
	private bool _DialogActive;
	// Signifies the time when the interaction key was first pressed down so that it does not occur over and over
	// during the down press.
	private bool InteractionKeyDown;
	// List of keys that can be pressed to select a particular line. Only handles 9 for now.
	private KeyCode[][] SelectionKeys;
	// List of booleans to specify whether or not a selection key has been pressed down (for the same reason as
	// the InteractionKeyDown boolean).
	private bool[] SelectionKeysDown;
	// Lists and positions used to determine which character is in the convesersation and calculating the position of the speech bubbles.
	private Vector3 PlayerPosition;
	// Remainder of the GameObjects controlling the UI for this dialog system.
    private GameObject InteractionSign;
	private List<Conversationalist> CurrentDialogCharacters = new List<Conversationalist>();
	private IList<DialogLine> CurrentLines;
	// Helps to determine whether or not the player is able to initiate a conversation with the NPCs. This opimizes the
	// dialog controller, as calling the initiation method repeatedly will call dialog when there is already another
	// dialog active.
	private bool CanStartDialog;
	// Keeps track of cursor visibility before dialog has begun (in order to return it to normal).
	private bool CursorWasVisible;
	// The Dialog that is currently in use. Also specifies characters that should appear in the conversation.
	private Dialog _Dialog;        
	// GameObject variables that are set in the Initialize method.
	private GameObject _PlayerObject;
	private GameObject[] _NPCObjects;

	// Getters and setters for all four of the used variables that are encapsulated.
    public bool DialogActive {
		get {
			return _DialogActive;
		}
		private set {
			_DialogActive = value;
		}
	}
	private GameObject PlayerObject
    {
		get { 
            return _PlayerObject; 
		}
        set { 
			// Removing the old player first keeps Characters from holding stale keys when the
			// player is replaced.
			if (_PlayerObject != null && Characters.ContainsKey(_PlayerObject)) {
				Characters.Remove (_PlayerObject);
			}
			UpdateCharacters(value);
            _PlayerObject = value; 
		}
	}
	private GameObject[] NPCObjects {
		get {
			return _NPCObjects;
		}
		set {
			if (_NPCObjects != null) {
				foreach (GameObject obj in _NPCObjects) {
					if (obj != null) {
						Characters.Remove(obj);
					}
				}
			}

			if (value != null) {
				foreach (GameObject obj in value) {
					if (obj != null) {
						// Add throws if an NPC appears twice or is the player object.
						Characters.Add (obj, obj.GetComponent<Conversationalist>());
					}
				}
			}

			_NPCObjects = value;
		}
	}
	/// <summary>
	/// Nearest NPC with a non-null dialog, or null. Distance alone decides; InteractionDistance is
	/// checked elsewhere.
	/// </summary>
	private GameObject ClosestNPCWithDialog {
		get {
			if (this.InteractionSign != null && PlayerObject != null && NPCObjects != null) {
				Vector3 playerPosition = PlayerObject.GetComponent<Transform>().position;

				float closestDistance = Mathf.Infinity;
				int closestNPCIndex = -1;
				for (int i = 0; i < NPCObjects.Length; i++) {
					Conversationalist npc = NPCObjects[i] != null ? Characters [NPCObjects[i]] : null;
					if (npc != null && npc.Dialog != null)
					{
						Vector3 npcPosition = NPCObjects [i].GetComponent<Transform>().position;
						float currentDistance = Vector3.Distance (playerPosition, npcPosition);
						if (currentDistance < closestDistance) {
							closestDistance = currentDistance;
							closestNPCIndex = i;
						}
					}
				}

				if (closestNPCIndex >= 0) {
					return NPCObjects [closestNPCIndex];
				}
			}

			return null;
		}
	}
	private Dialog Dialog {
		get {
			return _Dialog; 
		}
		set {
			_Dialog = value;
			// The participant list is rebuilt on every dialog change, because bubble positions
			// depend on it.
			UpdateCurrentDialogCharacters ();
		}
	}

	// Initialization of GameObjects, stating them as variables so that references to GameObjects are not necessarily static.
	public void Initialize(GameObject player, GameObject[] nonPlayerCharacters, GameObject interactionSign, float interactionDistance)
	{
		this.PlayerObject = player;
		this.NPCObjects = nonPlayerCharacters;
		this.InteractionSign = interactionSign;
		this.InteractionDistance = interactionDistance;
	}

	// Starts the conversation/dialog. Given a Dialog object (the conversation), the player is frozen and the mouse cursor is made
	// visible. Updates the character sizes and the size of the speech bubbles. The beginning of the dialog (the first line) will
	// become the CurrentLines that need to be displayed.
	public void StartDialog(Dialog dialog)
	{
		// Only a different dialog resets the participants. Restarting the same one keeps them.
		if (this.Dialog != dialog) {
			this.Dialog = dialog;
		}

		if (OnDialogStart != null) {
			OnDialogStart ();
		}

		// The player must have a PlayerManager, or this throws.
		if (this.PlayerObject != null) {
			PlayerObject.GetComponent<PlayerManager> ().Freeze ();
		}

		if (ShowCursor) {
			this.CursorWasVisible = Cursor.visible;
			Cursor.visible = true;
		}

		UpdateCharacterSizes();
		UpdateSpeechBubbleSize();

		if (this.Dialog != null) {
			this.DialogActive = true;
			HideInteractionSign();

			// Null means start from FirstDialogLine.
			AdvanceDialog(null);
		}
	}

	public void SpeechBubbleClicked (GameObject sender) {
        DialogLine line = sender.GetComponent<SpeechBubble>().DialogLine;
        AdvanceDialog(line);
	}

	public void UpdateInteractionSignPositionAndVisibility () {
		UpdateNPCSizes ();
		GameObject closestNpc = ClosestNPCWithDialog;

		if (this.InteractionSign != null && closestNpc != null && this.CharacterSizes.ContainsKey (closestNpc)) {
			Vector3 position = closestNpc.GetComponent<Transform> ().position;
			// Puts the sign half the NPC's size below its centre. A size of 4 gives an offset of
			// -2.
			Vector3 offset = new Vector3 (0, -(this.CharacterSizes [closestNpc] / 2f), 0);
			InteractionSign.GetComponent<Transform> ().position = position + offset;

			if (PlayerObject != null) {
				// Uses last frame's PlayerPosition from Update, so the reading can lag by one
				// frame.
				if (Vector3.Distance (PlayerPosition, position) < InteractionDistance) {
					ShowInteractionSign ();
				}
				else {
					HideInteractionSign ();
				}
			}
		}
		else if (this.InteractionSign != null) {
			HideInteractionSign ();
		}
	}

	// Use this for initialization.
	void Start () {
		InitializeSelectionKeys ();
	}

	// Initializes the keys used to select different dialog options. Currently only 9 options will be shown, starting from key code 1,
	// which corresponds to keypad 1 and keyboard 1. 
	void InitializeSelectionKeys() {
		// Each row pairs both keys for choice i + 1.
		KeyCode keyboardBaseValue = KeyCode.Alpha1;
		KeyCode keyPadBaseValue = KeyCode.Keypad1;
		int maxLines = 9;

		this.SelectionKeys = new KeyCode[maxLines][];
		for (int i = 0; i < maxLines && i < 10; i++) {
			this.SelectionKeys [i] = new KeyCode[2];
			this.SelectionKeys [i] [0] = keyboardBaseValue + i;
			this.SelectionKeys [i] [1] = keyPadBaseValue + i;
		}

		this.SelectionKeysDown = new bool[maxLines];
		for (int i = 0; i < maxLines; i++) {
			this.SelectionKeysDown[i] = false;
		}
	}

	// Function that updates every frame. 
	void Update () {

		// Waits until one of the keys is pressed down. This way the interaction cannot happen every frame.
		if (Input.GetKeyDown (InteractionKey)) {
			InteractionKeyDown = true;
		}

		// Checks to see if any of the the key codes for dialog selections have been pressed.
		for (int i = 0; i < SelectionKeys.Length && i < SelectionKeysDown.Length; i++) {
			SelectionKeysDown[i] = false;
			foreach (KeyCode keyCode in SelectionKeys[i]) {
				if (Input.GetKeyDown(keyCode)) {
					SelectionKeysDown[i] = true;
				}
			}
		}

		// Order matters. Keys are latched before the sign sets CanStartDialog, and choices are
		// handled after positions update.
		UpdatePlayerPosition ();

		UpdateInteractionSignPositionAndVisibility ();

		if (DialogActive) {
			UpdateSpeechBubblePositions ();
		}

		// Handles the keys that were pressed.
		HandleInteractionKeyDown();
		HandleSelectionKeysDown();
	}

	// If the button is pressed, according to the logic below and the application of ClosestNPCWithDialog, the player is able to interact
	// with the closest NPC to it that has a dialog available.
	void HandleInteractionKeyDown() {
		if (InteractionKeyDown) {
			Interact ();
		}
		// Cleared every frame, so one press acts at most once.
		InteractionKeyDown = false;
	}

    public void Interact()
    {
        if (!DialogActive && CanStartDialog)
        {
        	GameObject npc = ClosestNPCWithDialog;

        	if (npc != null) {
            	Characters[npc].StartDialog();
        	}
        }
        else if (CurrentLines != null && CurrentLines.Count == 1)
        {
            AdvanceDialog(CurrentLines[0]);
        }
    }

	// Handles the issue of someone pressing one of the keys to select a particular dialog option. The selection is interpreted as the
	// name of the dialog assuming that less than 10 lines are present.
	void HandleSelectionKeysDown() {
		if (DialogActive) {
			// A key beyond the shown choices does nothing; keys count only in the frame they are
			// pressed.
			for (int i = 0; i < SelectionKeysDown.Length && i < CurrentLines.Count; i++) {
				if (SelectionKeysDown[i]) {
					SelectionKeysDown[i] = false;
					AdvanceDialog(CurrentLines[i]);
					break;
				}
			}
		}
	}

	void UpdatePlayerPosition () {
		if (PlayerObject != null) {
			PlayerPosition = PlayerObject.GetComponent<Transform> ().position;
		}
	}

	void UpdateCurrentDialogCharacters()
    {
		CurrentDialogCharacters.Clear ();

		if (Dialog == null) {
			return;
		}

		IEnumerable<DialogLine.DialogLineOwner> dialogCharacters = Dialog.Owners;

		foreach (Conversationalist conversationalist in Characters.Values)
        {
			foreach (DialogLine.DialogLineOwner dialogCharacterName in dialogCharacters)
            {
				// Matches by the Name field. Characters that share a name are all treated as
				// taking part.
				if (conversationalist.Name.Equals (dialogCharacterName.Name)) {
					CurrentDialogCharacters.Add (conversationalist);
					break;
				}
			}
		}
	}

	// Updates the sizes of the player and the NPCs.
	void UpdateCharacterSizes()
    {
		UpdatePlayerSize();
		UpdateNPCSizes ();
	}

	// If the player exists, updates its size.
    void UpdatePlayerSize()
    {
		if (PlayerObject != null) {
			UpdateCharacterSize (PlayerObject);
		}
    }
		
	// Makes sure that all NPCs exist to have their sides updated properly. Then updates them.
	void UpdateNPCSizes() {
		// Copies the keys first, because removing them while looping over the dictionary would
		// throw.
		ICollection<GameObject> characterSizeKeys = new List<GameObject>(CharacterSizes.Keys);
		foreach (GameObject objKey in characterSizeKeys) {
			if (objKey != PlayerObject) {
				CharacterSizes.Remove (objKey);
			}
        }

		if (NPCObjects == null) {
			return;
		}

		foreach (GameObject npc in NPCObjects) {
			if (npc != null) {
				UpdateCharacterSize (npc);
			}
        }
	}

	// Determines the size of the NPC from its renderer, and then uses that size for the NPC.
    void UpdateCharacterSize(GameObject o)
    {
		if (o == null) {
			return;
		}

		float size = GetObjectSize(o);

		if (CharacterSizes.ContainsKey(o))
        {
			CharacterSizes[o] = size;
		}
		else
        {
			CharacterSizes.Add(o, size);
		}
    }

	// Updates the speech bubble size to the first speech bubble that has a size. Strictly for speech bubble prefabs.
	// These objects are, unlike characters, all of uniform size.
    void UpdateSpeechBubbleSize() 
    {		
		foreach (Conversationalist conversationalist in Characters.Values)
        {
			if (conversationalist.SpeechBubbles != null && conversationalist.SpeechBubbles.Length > 0) {
				foreach (GameObject child in conversationalist.SpeechBubbles) {
					float size = GetObjectSize (child);
					if (size > 0) {
						this.SpeechBubbleDiameter = size;
						return;
					}
				}
			}
		}

		SpeechBubbleDiameter = 0;
	}

	// Helper method to get the size of an object.
    float GetObjectSize(GameObject o)
    {
		Renderer renderer = o.GetComponent<Renderer> ();
		if (renderer != null) {
			Vector3 size = renderer.bounds.size;
			// The largest dimension of the renderer's world bounds. Bounds of 1×3×0 give 3.
			return Mathf.Max (size.x, size.y, size.z);
		}
		return 0;
    }
		
	// Adds a character to a dictionary that maps a GameObject name to the Conversationalist that is a component of the
	// GameObject that is the character in the scene. Useful for when the player interacts with an NPC. Maps GameObject to
	// behavior. To ensure updating when necessary.
    void UpdateCharacters(GameObject value)
    {
		if (value != null) {
			if (!Characters.ContainsKey(value))
			{
				Characters.Add(value, value.GetComponent<Conversationalist>());
			}
			else
			{
				Characters[value] = value.GetComponent<Conversationalist>();
			}
		}
    }

	// Updates the speech bubble positions of the player and npcs that are in the dialog, positions them in relation
	// to the center of the dialog.
	void UpdateSpeechBubblePositions()
    {
		List<GameObject> charactersInConversation = new List<GameObject>();

		if (PlayerObject != null && CurrentDialogCharacters.Contains (Characters [PlayerObject])) {
			charactersInConversation.Add (PlayerObject);
		}

		if (NPCObjects != null) {
			foreach (GameObject npc in NPCObjects) {
				if (npc != null && CurrentDialogCharacters.Contains (Characters [npc])) {
					charactersInConversation.Add (npc);
				}
			}
		}

		Vector3 center = CalculateObjectsCenter (charactersInConversation);

		if (PlayerObject != null) {
			Transform playerTransform = PlayerObject.GetComponent<Transform> ();
			GameObject[] speechBubbles = PlayerObject.GetComponent<Conversationalist>().SpeechBubbles;

			int numActive = 0;
			// Counts active bubbles and then positions the first numActive of them. This assumes
			// they were activated in order, as ShowPlayerSpeechBubbles does.
			foreach (GameObject speechBubble in speechBubbles) {
				if (speechBubble.activeSelf) {
					numActive++;
				}
			}

			for (int j = 0; j < numActive; j++) {
				GameObject speechBubble = speechBubbles [j];
				Transform speechBubbleTransform = speechBubble.GetComponent<Transform> ();

				float heightOffset = this.CharacterSizes.ContainsKey (PlayerObject) ? this.CharacterSizes [PlayerObject] : 0;
				// Spreads active bubbles around the player. With 3 active and a diameter of 2, the
				// x offsets are -2, 0 and 2.
				Vector3 xOffsetFromPlayer = SpeechBubbleDiameter * (j - (numActive - 1) / 2f) * Vector3.right;
				float totalHeightOffset = heightOffset + SpeechBubbleHeight;
				Vector3 offset = new Vector3 (0, totalHeightOffset, 0) + xOffsetFromPlayer;
				UpdateSpeechBubblePositionWithOffset (speechBubbleTransform, playerTransform, offset);
			}
		}

		if (NPCObjects != null) {
			foreach (GameObject npc in NPCObjects) {
				if (npc != null) {
					// Every NPC needs at least one speech bubble, or this throws.
					Transform speechBubbleTransform = npc.GetComponent<Conversationalist> ().SpeechBubbles [0].GetComponent<Transform> ();
					float heightOffset = this.CharacterSizes.ContainsKey (npc) ? this.CharacterSizes [npc] : 0;
					Vector3 offset = (heightOffset + SpeechBubbleHeight) * Vector3.up;
					UpdateSpeechBubblePositionWithOffset (speechBubbleTransform, npc.GetComponent<Transform> (), offset);
				}
			}
		}
	}

	// Determines the centre of the objects that are owned objects scene (as far as a DialogLine is concerned).
	Vector3 CalculateObjectsCenter(ICollection<GameObject> objects) {
		float x = 0;
		float y = 0;
		float z = 0;

		foreach (GameObject obj in objects) {
			if (obj != null) {
				Vector3 objPosition = obj.GetComponent<Transform> ().position;
				x += objPosition.x;
				y += objPosition.y;
				z += objPosition.z;
			}
		}

		// With an empty list this divides by zero, giving NaN. Nulls still count toward the
		// divisor. z is always 0.
		int count = objects.Count;

		return new Vector3 (x / count, y / count, 0);
	}

	// Fixes the speech bubbles' position with a particular offset.
	void UpdateSpeechBubblePositionWithOffset (Transform speechBubbleTransform, Transform objectTransform, Vector3 offset) {
		Vector3 origin = objectTransform.position;
		speechBubbleTransform.position = origin + offset;
	}

	// Hides the conversation characters' speech bubbles.
    void HideSpeechBubbles()
    {
		foreach (Conversationalist conversationalist in Characters.Values)
        {
			foreach (GameObject speechBubble in conversationalist.SpeechBubbles)
            {
				speechBubble.SetActive(false);
			}
		}
	}

	// When a line of dialog is chosen, advances the dialog.
	void AdvanceDialog(DialogLine selectedLine) {
		if (Dialog == null) {
			Debug.LogWarning("DialogController has been given no Dialog.");
			return;
		}

		HideSpeechBubbles ();

		if (selectedLine == null) {
			// At the start of the dialog, no line is selected.
			List<DialogLine> temporaryCollection = new List<DialogLine>();
			if (Dialog.FirstDialogLine != null) {
				temporaryCollection.Add (Dialog.FirstDialogLine);
			}

			CurrentLines = temporaryCollection;
		} else {
            // Otherwise select the children of the chosen line.
			CurrentLines = selectedLine.Children;
		}

		if (CurrentLines == null || CurrentLines.Count < 1) {
			// Ends the conversation on the line whose children ran out. At start-up with no first
			// line, this passes null.
			FinishDialog (selectedLine);
		} else {
			// assume owner is same for all current dialog lines
            string owner = CurrentLines [0].Owner.Name;
            
			if (owner.Equals (Characters[PlayerObject].Name)) {
                ShowPlayerSpeechBubbles (CurrentLines);
			} else
            {
				GameObject nextNPC = GetNextNPC(owner);
				if (nextNPC != null) {
					ShowNPCSpeechBubble (nextNPC, CurrentLines [0]);
				}
			}
		}
	}

	// At the end of the dialog the dialog is marked inactive, the cursor visibility is restored, the player
	// is unfrozen and the finish event is raised with the last line.
	void FinishDialog(DialogLine lastLine) {
		DialogActive = false;

		if (ShowCursor) {
            Cursor.visible = CursorWasVisible;
		}

		if (PlayerObject != null) {
			PlayerObject.GetComponent<PlayerManager> ().UnFreeze ();
		}

		if (OnDialogFinish != null)
        {
			OnDialogFinish (lastLine);
		}
	}

	// Returns the game object that is the NPC.
	GameObject GetNextNPC(string owner) {
		foreach (GameObject npc in NPCObjects) {
			if (npc != null && npc.GetComponent<Conversationalist>().Name.Equals(owner)) {
				return npc;
			}
		}
		return null;
	}

	// Displays the speech bubbles for the player (sets the text).
    void ShowPlayerSpeechBubbles(IList<DialogLine> linesToShow)
    {
		GameObject[] speechBubbles = Characters [PlayerObject].SpeechBubbles;
        // Choices beyond the number of bubbles are not shown.
        for (int i = 0; i < speechBubbles.Length && i < linesToShow.Count; i++)
        {
			GameObject speechBubble = speechBubbles[i];
            speechBubble.SetActive(true);
            speechBubble.GetComponentInChildren<SpeechBubble>().DialogLine = linesToShow[i];
		}
	}

	// Shows the speech bubble for the NPC (sets its text)
	void ShowNPCSpeechBubble(GameObject npc, DialogLine lineToShow)
  {
        GameObject npcSpeechBubble = Characters[npc].SpeechBubbles[0];
        npcSpeechBubble.SetActive(true);
        npcSpeechBubble.GetComponentInChildren<SpeechBubble>().DialogLine = lineToShow;
	}

	// If the dialog is not active, shows the interaction sign.
    void ShowInteractionSign()
    {
		if (!DialogActive) {
			// Starting a dialog is possible only after the sign has been shown, and only while no
			// dialog runs.
			CanStartDialog = true;
			InteractionSign.SetActive (true);
		}
	}

	// Hides the interaction sign and says that the player cannot yet start a dialog.
    void HideInteractionSign()
    {
		CanStartDialog = false;
		InteractionSign.SetActive (false);
	}
}
