/*
 * Runs the bar gaining scene, which holds a single dialog with Death. When that dialog ends on one
 * of its closing lines, the next level loads. On start, the scene hides its duplicate star field
 * if the anger scene is still loaded, or otherwise starts its own music.
 */
using UnityEngine;
using System.Collections;

namespace BarGaining
{
public class BarGainingSceneController : MonoBehaviour 
{
	public GameObject DialogControllerObject;
	public GameObject Death;
	
	public TextAsset DeathDialog;
	
	private DialogController DialogController;
	private GameObject Player;
	
	GameObject starField;
	GameObject starPathToAcceptance;
	
	/// <summary>
	/// Set once the next level begins loading, so further dialog endings cannot load Acceptance
	/// again.
	/// </summary>
	bool levelLoaded = false;

	void Start()
	{
		Resources.UnloadUnusedAssets ();

		if (DialogControllerObject != null) 
		{
			DialogController = DialogControllerObject.GetComponent<DialogController>();	
		}
		
		starField = GameObject.Find ("BarGainingScene/StarField");
		
		// An AngerScene object still present means this scene was loaded additively after it, so
		// its own star field and music are left out.
		if (GameObject.Find ("AngerScene") != null)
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

		// Found while active, then hidden; the stored reference lets LoadNextLevel reveal it.
		starPathToAcceptance = GameObject.Find ("StarPathToAcceptance");
		starPathToAcceptance.SetActive (false);

		Player = GameObject.FindGameObjectWithTag("Player");
		
		InitializeDialogController();
	}
	
	void Update()
	{
	}
	
	void InitializeDialogController()
	{
		if (DialogController == null)
		{
			return;	
		}
		
		GameObject[] speakers = {Death};
		GameObject uiObject = DialogControllerObject.GetComponentInChildren<Canvas>().gameObject;
		
		DialogController.Initialize(Player, speakers, uiObject, 5.0f);
		DialogController.OnDialogFinish += DialogFinished;
		
		Death.GetComponent<Conversationalist>().Dialog = Dialog.Parse(DeathDialog.text);
	}
	
	/// <summary>
	/// Any of the three closing lines of Death's dialog, matched by prefix, triggers the single
	/// transition.
	/// </summary>
	void DialogFinished(DialogLine lastLine)
	{
		if (!levelLoaded)
		{
			if (lastLine.Content.StartsWith ("You challenged faith") || 
			    lastLine.Content.StartsWith ("The past has") || 
			    lastLine.Content.StartsWith ("Well, well"))
			{
				levelLoaded = true;
				StartCoroutine(LoadNextLevel());
			}
		}
	}

	public void EnableStarField()
	{
		starField.SetActive (true);
	}

	/// <summary>
	/// Removes the top limit so the player can travel up the revealed star path, then loads
	/// Acceptance additively.
	/// </summary>
	IEnumerator LoadNextLevel()
	{
		Destroy(GameObject.Find ("LevelLimits/TopLimit"));
		
		starPathToAcceptance.SetActive (true);

		yield return Application.LoadLevelAdditiveAsync("Acceptance");
	}
}
}
