/*
 * Runs the quest in this scene as a state machine over Laika. Setting State replaces the dialog on
 * Laika's Conversationalist with the text asset for that stage. The dialog controller's finish
 * event feeds back into State by matching the last line spoken. LoadNextLevel is reached through
 * the Finished state.
 */
using UnityEngine;
using UnityEngine.UI;

public class DenialSceneController : MonoBehaviour {

	/// <summary>
	/// The State setter has no case for InitialState, so assigning it only stores the value.
	/// </summary>
	public enum QuestState {
		InitialState,
		HitByCannonball,
		FirstDialogDone,
		BonesCollected,
		HealLaika,
		LaikaHealed,
		Finished
	}

	public GameObject Cannonball;
	public GameObject LaikaTorso;
	public GameObject LaikaFrontLeftLeg;
	public GameObject LaikaFrontRightLeg;
	public GameObject LaikaRearLeftLeg;
	public GameObject LaikaRearRightLeg;

	public GameObject DialogControllerObject;
	public GameObject Laika;
	public TextAsset LaikaFirstDialog;
	public TextAsset LaikaBonesNotCollectedDialog;
	public TextAsset LaikaBonesCollectedDialog;
	public TextAsset LaikaThankYouDialog;
	public TextAsset LaikaTaskCompletedDialog;

	private GameObject cannonball;

	private Laika laika;

	private GameObject laikaTorso;
	private GameObject laikaFrontLeftLeg;
	private GameObject laikaFrontRightLeg;
	private GameObject laikaRearLeftLeg;
	private GameObject laikaRearRightLeg;

	private DialogController DialogController;

	private GameObject Player;

	private QuestState _State;

	private GameObject starGroup;
	private GameObject starPathToAnger;


	public QuestState State {
		get {
            return _State;
		}
		set {
			_State = value;

			switch (value) {
				case QuestState.HitByCannonball:
					this.Laika.GetComponent<Conversationalist>().Dialog = Dialog.Parse (LaikaFirstDialog.text);
					break;
				case QuestState.FirstDialogDone:
					this.Laika.GetComponent<Conversationalist>().Dialog = Dialog.Parse (LaikaBonesNotCollectedDialog.text);
					break;
				case QuestState.BonesCollected:
					this.Laika.GetComponent<Conversationalist>().Dialog = Dialog.Parse (LaikaBonesCollectedDialog.text);
					break;
				case QuestState.HealLaika:
					// With no dialog, ClosestNPCWithDialog skips Laika, so she cannot be talked to
					// while being healed.
					this.Laika.GetComponent<Conversationalist>().Dialog = null;
					laika.HealLaika ();
					break;
				case QuestState.LaikaHealed:
					this.Laika.GetComponent<Conversationalist>().Dialog = Dialog.Parse (LaikaThankYouDialog.text);
					break;
				case QuestState.Finished:
					// LoadNextLevel uses the star objects found in Start, so Finished can only be
					// set after Start has run.
					LoadNextLevel();
					this.Laika.GetComponent<Conversationalist>().Dialog = Dialog.Parse (LaikaTaskCompletedDialog.text);
					break;
			}
		}
	}

	public GameObject StarGroup {
		get { return this.starGroup; }
	}

	// Use this for initialization
	void Start () {
		Resources.UnloadUnusedAssets();
		if (DialogControllerObject != null) {
			this.DialogController = DialogControllerObject.GetComponent<DialogController>();
		}

		// Have the audio manager play the song for this level.  
		//
		GameObject audioManagerObj = GameObject.Find ("AudioManager");
		if(audioManagerObj != null)
			audioManagerObj.GetComponent<AudioManager>().PlaySong(GetComponent<AudioSource>());
		else{
			// Otherwise revert to the original
			//
			GetComponent<AudioSource>().Play ();
		}

		// This is the Laika component, used for HealLaika, while the Laika field is the GameObject
		// whose Conversationalist holds the dialog.
		laika = GameObject.Find("Laika").GetComponent<Laika>();
		Player = GameObject.FindGameObjectWithTag("Player");

		InitializeDialogController();

        // GameObject.Find does not return inactive objects, so both star objects are found while
        // active and kept here for LoadNextLevel to reactivate.
        starGroup = GameObject.Find("StarGroup");
        starGroup.SetActive(false);

        starPathToAnger = GameObject.Find("StarPathToAnger");
        starPathToAnger.SetActive(false);

        GameObject.Find("AudioManager").GetComponent<AudioManager>().PlaySong(gameObject.GetComponent<AudioSource>());
	}

    public void LoadNextLevel()
    {
        starGroup.SetActive(false);
        starPathToAnger.SetActive(true);

		GameObject limit = GameObject.Find("TopLimit");
		limit.transform.position = new Vector2(limit.transform.position.x+180, limit.transform.position.y);

        // Loads the Anger scene on top of this one without unloading it.
        Application.LoadLevelAdditiveAsync("Anger");
    }

	/***** Dialog stuff *****/

	// Sets up the dialog controller with game objects
	void InitializeDialogController() {
		if (this.DialogController == null) {
			return;
		}

		GameObject[] npcs = { this.Laika };
		// The Canvas found under the controller object becomes the interaction sign; 5 is the
		// interaction distance.
		GameObject controllerCanvas = DialogControllerObject.GetComponentInChildren<Canvas>().gameObject;

		this.DialogController.Initialize(this.Player, npcs, controllerCanvas, 5f);
		this.DialogController.OnDialogFinish += DialogFinished;

		// Laika starts with no dialog, so she cannot be talked to until State gives her one.
		this.Laika.GetComponent<Conversationalist>().Dialog = null;
	}

	/// <summary>
	/// Picks the next state from the start of the last line, so a final line beginning "Oh right!
	/// Here" leads to HealLaika; any other ending leaves State unchanged.
	/// </summary>
	void DialogFinished(DialogLine lastLine) {
		// Conditionals for which dialog was selected

		if (lastLine.Content.StartsWith("Ugh.. Uh.. Sure") ||
			lastLine.Content.StartsWith("Sorry. I got") ||
			lastLine.Content.StartsWith("Great..")) {
			State = QuestState.FirstDialogDone;
		}
		else if (lastLine.Content.StartsWith("Yes, I did.") ||
			lastLine.Content.StartsWith("Oh right! Here")) {
			State = QuestState.HealLaika;
		}
		else if (lastLine.Content.StartsWith("Sure.")) {
			State = QuestState.Finished;
		}
	}
}
