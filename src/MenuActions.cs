/*
 * Drives the menu canvases and the settings they expose: music and effect volume steps and the
 * mouse steering mode. Start finds the GameManager and AudioManager objects by name and calls
 * RestartGame to show the menu, while StartGame hides it, stores the chosen scene on the
 * GameManager and loads the intro level. ShowMenu and HideMenu pause and resume play through
 * Time.timeScale, and ToggleMenu switches between them using menuIsVisible. PlayerInput and
 * PlayerMovement read MouseControlState to decide how the mouse steers.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuActions : MonoBehaviour {
	public GameObject MenuCanvas;
	public GameObject ButtonCanvas;
	public GameObject SceneCanvas;
	public GameObject SettingsCanvas;
	public GameObject StartGameButton,ResumeButton,SettingsButton,ExitButton;
	public GameObject bgmVolumeButton,sfxVolumeButton,mouseControlButton,backButton;

	public enum MouseState
	{
		off,
		centerOfScreen,
		thumbstick
	}
	
	/// <summary>
	/// Volume in percent. Only the Adjust methods change it, so it stays on the 0, 20, 40, 60, 80,
	/// 100 grid.
	/// </summary>
	int BGMVolume=100;
	int SFXVolume=100;
	
	MouseState mouseState;
	public MouseState MouseControlState
	{
		get
		{
			return mouseState;
		}
		set
		{
			mouseState=value;
		}
	}
	
	GameManager gameManager;
	AudioManager audioManager;
	
	/// <summary>
	/// Awake runs before any Start, so Resume is disabled and the scene chooser is hidden before
	/// the menu is first drawn.
	/// </summary>
	void Awake ()
	{
		ResumeButton.GetComponent<Button>().interactable=false;
		SceneCanvas.SetActive(false);
	}
	
	// Use this for initialization
	void Start () {
		Cursor.visible=true;
		// Both managers are found by object name, so the scene must contain objects named
		// GameManager and AudioManager.
		gameManager=GameObject.Find("GameManager").GetComponent<GameManager>();
		audioManager=GameObject.Find("AudioManager").GetComponent<AudioManager>();
		// Start forces mouse steering off, but the button label keeps the text the scene gave it
		// until the first toggle.
		mouseState=MouseState.off;
		// Reuses RestartGame to put the canvases into their opening state and start the menu
		// music.
		RestartGame();
	}
	
	public void StartGame(int sceneToload)
	{
		GameObject.Find("AudioManager").GetComponent<AudioManager>().Stop();
		HideMenu();
		// After a game has started, Resume stays available until RestartGame disables it again.
		ResumeButton.GetComponent<Button>().interactable=true;
		gameManager.SceneToLoad=sceneToload;
		Application.LoadLevel("OpeningIntro");
	}
	
	public void RestartGame()
	{
		// Frees assets left over from a previous game before the menu is rebuilt.
		Resources.UnloadUnusedAssets();
		Cursor.visible=true;
		MenuCanvas.SetActive(true);
		ButtonCanvas.SetActive(true);
		SceneCanvas.SetActive(false);
		SettingsCanvas.SetActive(false);
		ResumeButton.GetComponent<Button>().interactable=false;
		// The menu music comes from the AudioSource on this same object.
		audioManager.PlaySong(this.gameObject.GetComponent<AudioSource>());
	}
	
	public void ChooseScene()
	{
		ButtonCanvas.SetActive(false);
		SceneCanvas.SetActive(true);
	}
	
	public void ResumeGame()
	{
		HideMenu();
	}
	
	public void ShowSettings()
	{
		ButtonCanvas.SetActive(false);
		SettingsCanvas.SetActive(true);
	}
	
	public void HideSettings()
	{
		SettingsCanvas.SetActive(false);
		ButtonCanvas.SetActive(true);
	}
	
	public void ExitGame()
	{
		Application.Quit();
	}

	/// <summary>
	/// Closes every menu canvas and sets timeScale back to 1, so physics and timed waits run again.
	/// </summary>
	void HideMenu()
	{
		menuIsVisible=false;
		Time.timeScale=1;
		MenuCanvas.SetActive(false);
		ButtonCanvas.SetActive(false);
		SceneCanvas.SetActive(false);
		SettingsCanvas.SetActive(false);
	}
	
	/// <summary>
	/// Pauses by setting timeScale to 0 and reopens only the root and button canvases.
	/// </summary>
	void ShowMenu()
	{
		menuIsVisible=true;
		Time.timeScale=0;
		MenuCanvas.SetActive(true);
		ButtonCanvas.SetActive(true);
		Cursor.visible=true;
	}
	
	/// <summary>
	/// RestartGame does not touch this flag. Only ShowMenu, HideMenu and ToggleMenu write it.
	/// </summary>
	bool menuIsVisible;
	public void ToggleMenu()
	{
		if(menuIsVisible)
		{
			menuIsVisible=false;
			HideMenu();
		}
		else
		{
			menuIsVisible=true;
			ShowMenu();
		}
	}
	
	/// <summary>
	/// Each call steps music volume to the next value on the 20-step grid and wraps after 100. For
	/// example, at 80 it becomes 100, the label reads "100%" and the AudioManager receives 1.0.
	/// </summary>
	public void AdjustMusicVolume()
	{
		switch(BGMVolume)
		{
		case 0:
			BGMVolume=20;
			bgmVolumeButton.GetComponentInChildren<Text>().text=BGMVolume+"%";
			// Divides by 100f so that 40 becomes 0.4. Integer division would give 0 for every step
			// below 100.
			audioManager.SetBGMVolume(BGMVolume/100f);
			break;
		case 20:
			BGMVolume=40;
			bgmVolumeButton.GetComponentInChildren<Text>().text=BGMVolume+"%";
			audioManager.SetBGMVolume(BGMVolume/100f);
			break;
		case 40:
			BGMVolume=60;
			bgmVolumeButton.GetComponentInChildren<Text>().text=BGMVolume+"%";
			audioManager.SetBGMVolume(BGMVolume/100f);
			break;
		case 60:
			BGMVolume=80;
			bgmVolumeButton.GetComponentInChildren<Text>().text=BGMVolume+"%";
			audioManager.SetBGMVolume(BGMVolume/100f);
			break;
		case 80:
			BGMVolume=100;
			bgmVolumeButton.GetComponentInChildren<Text>().text=BGMVolume+"%";
			audioManager.SetBGMVolume(BGMVolume/100f);
			break;
		case 100:
			BGMVolume=0;
			bgmVolumeButton.GetComponentInChildren<Text>().text=BGMVolume+"%";
			audioManager.SetBGMVolume(BGMVolume/100f);
			break;
		}
	}
	
	/// <summary>
	/// Follows the same cycle as AdjustMusicVolume for sound effects. From the starting 100, one
	/// press gives 0 (silent) and a second gives 0.2.
	/// </summary>
	public void AdjustSFXVolume()
	{
		switch(SFXVolume)
		{
		case 0:
			SFXVolume=20;
			sfxVolumeButton.GetComponentInChildren<Text>().text=SFXVolume+"%";
			audioManager.SetSFXVolume(SFXVolume/100f);
			break;
		case 20:
			SFXVolume=40;
			sfxVolumeButton.GetComponentInChildren<Text>().text=SFXVolume+"%";
			audioManager.SetSFXVolume(SFXVolume/100f);
			break;
		case 40:
			SFXVolume=60;
			sfxVolumeButton.GetComponentInChildren<Text>().text=SFXVolume+"%";
			audioManager.SetSFXVolume(SFXVolume/100f);
			break;
		case 60:
			SFXVolume=80;
			sfxVolumeButton.GetComponentInChildren<Text>().text=SFXVolume+"%";
			audioManager.SetSFXVolume(SFXVolume/100f);
			break;
		case 80:
			SFXVolume=100;
			sfxVolumeButton.GetComponentInChildren<Text>().text=SFXVolume+"%";
			audioManager.SetSFXVolume(SFXVolume/100f);
			break;
		case 100:
			SFXVolume=0;
			sfxVolumeButton.GetComponentInChildren<Text>().text=SFXVolume+"%";
			audioManager.SetSFXVolume(SFXVolume/100f);
			break;
		}
	}
	
	/// <summary>
	/// Cycles off, then screen centre, then thumbstick, then off again, and relabels the button.
	/// PlayerInput picks up the new mode on its next Update.
	/// </summary>
	public void ToggleMouseControls()
	{
		switch(mouseState)
		{
		case MouseState.off:
			mouseState=MouseState.centerOfScreen;
			mouseControlButton.GetComponentInChildren<Text>().text="Mouse   Center";
			break;
		case MouseState.centerOfScreen:
			mouseState=MouseState.thumbstick;
			mouseControlButton.GetComponentInChildren<Text>().text="Mouse   Thumb";
			break;
		case MouseState.thumbstick:
			mouseState=MouseState.off;
			mouseControlButton.GetComponentInChildren<Text>().text="Mouse   Off";
			break;
		}
	}

}
