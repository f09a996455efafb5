using UnityEngine;

// A character can be in conversation if it has a Dialog. Conversationalist provides this functionality, including
// adding a ProximityDetector to the GameObject (triggers events for entering and exiting the range) that this script is
// attached to, along with controlling the interactable status of the character. Upon entering the range of a character
// that could be in conversation, a ProximityEvent is raised, which the DialogController acts on.
[RequireComponent (typeof(Renderer))]
public class Conversationalist : MonoBehaviour {

    /// <summary>
    /// Forwards subscriptions to the ProximityDetector. It exists only after Start, so subscribing
    /// earlier throws.
    /// </summary>
    public event System.Action OnEnterRange
    {
        add
        {
            ProximityDetector.OnEnter += value;
        }
        remove
        {
            ProximityDetector.OnEnter -= value;
        }
    }

    public event System.Action OnExitRange
    {
        add
        {
            ProximityDetector.OnExit += value;
        }
        remove
        {
            ProximityDetector.OnExit -= value;
        }
    }
    public event System.Action OnStartDialog;

    public string Name;
    public GameObject[] SpeechBubbles;
    public float DetectionDistance = 1f;
    public bool isInteractable = true;

    public DialogController DialogController;
    private ProximityDetector ProximityDetector;

    private Dialog _Dialog;
    public Dialog Dialog
    {
        get
        {
            return _Dialog;
        }
        set
        {
            _Dialog = value;
        }
    }

    // Starts the dialog. Passes the Dialog to the DialogController that this character has been given.
    public void StartDialog()
    {
        if (DialogController != null)
        {
            // The start event fires only when there is a dialog. The controller is still called
            // with a null dialog, and then it only freezes the player and shows the cursor.
            if (OnStartDialog != null && Dialog != null)
            {
                OnStartDialog();
            }
            DialogController.StartDialog(Dialog);
        }
    }

	// Use this for initialization
	void Start ()
    {
        InitializeProximityDetector();
        FindDialogController();
    }

    void Update()
    {
    }

    // Sets up the proximity detector script. Requires a target, that is the player (Finds with GameObject tag Player).
    void InitializeProximityDetector()
    {
        // Adds a new detector on each Start. Its target is whatever holds the Player tag at that
        // moment.
        ProximityDetector = gameObject.AddComponent<ProximityDetector>();
        ProximityDetector.Target = GameObject.FindGameObjectWithTag("Player");
        ProximityDetector.DetectionDistance = DetectionDistance;
    }

    // Helpful if a Dialog Controller was not provided
    public void FindDialogController()
    {
        if (DialogController == null)
        {
            GameObject DialogControllerObject = GameObject.FindGameObjectWithTag("DialogController");
            if (DialogControllerObject != null)
            {
                DialogController = DialogControllerObject.GetComponent<DialogController>();
            }
            else
            {
                Debug.LogWarning("No game object found with the tag 'DialogController");
            }
        }
    }
}
