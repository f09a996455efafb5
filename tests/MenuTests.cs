/*
 * Drives the intro, main menu, opening story, ending and AudioManager through Program.Load and the
 * Play helper. Each test then reads its results off the engine: loaded levels, playing clips,
 * button labels, time scale and the quit request. Tests that end in Play.NoErrors also fail on any
 * logged line that mentions an exception.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Reads a button's label from the first Text found under it.
	/// </summary>
	static string Label(string button) { return Play.Find(button).GetComponentInChildren<Text>().text; }

	[Fact]
	public void TheIntroPlaysItsClipInPartsShowsTheLogoAfterTwelveSecondsAndAKeyOpensTheMenu()
	{
		Program.Load("Intro");
		AudioSource clip = Play.Find("IntroHack").GetComponent<AudioSource>();
		Assert.Null(Play.Find("Logo"));
		Assert.Null(Play.Find("FakeUI"));
		Assert.True(clip.isPlaying);
		// The clip starts about 7 s in and stops after 5 s. At the 12 s mark it plays again from
		// 25 s, barely audible, with the logo and fake interface now shown.
		Assert.InRange(clip.time, 7, 7.1f);
		Play.Run("wait 5");
		Assert.False(clip.isPlaying);
		Play.Run("wait 7");
		Assert.True(clip.isPlaying);
		Assert.InRange(clip.time, 25, 25.1f);
		Assert.InRange(clip.volume, 0.00001f, 0.001f);
		Assert.NotNull(Play.Find("Logo"));
		Assert.NotNull(Play.Find("FakeUI"));
		// Any key then loads the main menu.
		Play.Run("hold x");
		Assert.Equal(new[] { "MainMenu" }, Engine.LoadedLevels);
	}

	[Fact]
	public void TheMenuStartsTheGameSetsVolumesAndMouseControlAndPausesWithEscape()
	{
		Program.Load("MainMenu");
		AudioManager audio = Play.Find("AudioManager").GetComponent<AudioManager>();
		Assert.Equal(new[] { "MenuTheme" }, Play.Playing);
		Assert.False(Play.Find("ResumeButton").GetComponent<Button>().interactable);

		// Four clicks on the music button leave it at 60 %, which sets BGMVolume to 0.6.
		Play.Run("click SettingsButton", "click MusicVolumeButton", "click MusicVolumeButton", "click MusicVolumeButton", "click MusicVolumeButton");
		Assert.Equal("60%", Label("MusicVolumeButton"));
		Assert.Equal(0.6f, audio.BGMVolume, 3);
		Play.Run("click EffectsVolumeButton");
		Assert.Equal("0%", Label("EffectsVolumeButton"));
		Assert.Equal(0, AudioListener.volume);
		// Mouse control changes state on each click: the second click shows the thumb mode and the
		// third turns it off.
		Play.Run("click MouseControlButton", "click MouseControlButton");
		Assert.Equal("Mouse   Thumb", Label("MouseControlButton"));
		Play.Run("click MouseControlButton");
		Assert.Equal(MenuActions.MouseState.off, Play.Find("GameManager").GetComponent<MenuActions>().MouseControlState);
		Play.Run("click BackButton", "click ChooseSceneButton");
		Assert.Equal(new[] { "DenialButton", "AngerButton", "BarGainingButton", "AcceptanceButton", "DialogInterfaceTestButton" },
			Levels.Buttons.Keys.Where(b => b.activeInHierarchy).Select(b => b.name));

		// A chapter goes through the opening intro first, keeping its index, 4, in SceneToLoad.
		Play.Run("click AngerButton");
		Assert.Equal(new[] { "OpeningIntro" }, Engine.LoadedLevels);
		Assert.Equal(4, Play.Find("GameManager").GetComponent<GameManager>().SceneToLoad);
		Assert.True(Play.Find("ResumeButton") == null);
		// Space leaves the intro, and escape then pauses at time scale 0 with Resume enabled. Each
		// further escape toggles the pause, and resuming closes the menu canvas.
		Play.Run("hold space", "hold escape");
		Assert.Equal(0, Time.timeScale);
		Assert.True(Play.Find("ResumeButton").GetComponent<Button>().interactable);
		Play.Run("click ResumeButton");
		Assert.Equal(1, Time.timeScale);
		Play.Run("hold escape");
		Assert.Equal(0, Time.timeScale);
		Play.Run("hold escape");
		Assert.Equal(1, Time.timeScale);
		Assert.Null(Play.Find("MenuCanvas"));
		Play.Run("hold escape", "click ExitButton");
		Assert.True(Engine.QuitRequested);
		Play.NoErrors();
	}

	[Fact]
	public void TheOpeningStoryPlaysItsSongAndAKeyLoadsDenial()
	{
		Program.Load("MainMenu");
		// StartGameButton plays the opening story with only its theme. Any key then loads Denial
		// and removes the story.
		Play.Run("click StartGameButton", "wait 1");
		Assert.Equal(new[] { "OpeningTheme" }, Play.Playing);
		Play.Run("hold w");
		Assert.Equal(new[] { "Denial" }, Engine.LoadedLevels);
		Assert.Null(Play.Find("OpeningSceneIntro"));
		Assert.Contains("DenialTheme", Play.Playing);
		Play.NoErrors();
	}

	[Fact]
	public void TheEndingRestartsTheMenuAndTogglesItsParticles()
	{
		Play.Chapter("Denial");
		Application.LoadLevel("EndAnimation");
		Play.Run("wait 0.1");
		// The particles button toggles emission on each click.
		Play.Run("click ParticlesButton");
		ParticleSystem particles = Play.Find("EndingParticles").GetComponent<ParticleSystem>();
		Assert.False(particles.enableEmission);
		Play.Run("click ParticlesButton");
		Assert.True(particles.enableEmission);
		// Restarting must leave exactly one GameManager and one AudioManager, and a fresh menu
		// with Resume disabled and the menu theme playing.
		Play.Run("click RestartButton");
		Assert.Equal(new[] { "MainMenu" }, Engine.LoadedLevels);
		Assert.Single(Engine.Objects, o => o.name == "GameManager");
		Assert.Single(Engine.Objects, o => o.name == "AudioManager");
		Assert.NotNull(Play.Find("StartGameButton"));
		Assert.False(Play.Find("ResumeButton").GetComponent<Button>().interactable);
		Assert.Contains("MenuTheme", Play.Playing);
		Play.NoErrors();
	}

	[Fact]
	public void TheAudioManagerFadesTheOldSongOutWhileTheNewOnePlaysOnTheFreeSource()
	{
		Program.Load("MainMenu");
		AudioManager audio = Play.Find("AudioManager").GetComponent<AudioManager>();
		AudioSource song = Play.Find("GameManager").GetComponent<AudioSource>();
		Assert.Same(song.clip, audio.AudioSource1.clip);
		audio.SetBGMVolume(0.5f);
		Assert.Equal(0.4f, audio.AudioSource1.volume, 3);

		GameObject other = new GameObject("Song");
		AudioSource next = other.AddComponent<AudioSource>();
		next.clip = AudioClip.Create("Next", 441000, 1, 44100, false);
		next.volume = 0.6f;
		audio.PlaySong(next);
		Assert.Same(next.clip, audio.AudioSource2.clip);
		// A new song goes on the free source at its own volume times BGMVolume: 0.6 × 0.5 = 0.3.
		Assert.Equal(0.3f, audio.AudioSource2.volume, 3);
		// The old song fades while still playing and has stopped 0.6 s after the switch. Stop
		// fades the other source out within 0.5 s.
		Play.Run("wait 0.1");
		Assert.True(audio.AudioSource1.volume < 0.4f && audio.AudioSource1.isPlaying);
		Play.Run("wait 0.5");
		Assert.False(audio.AudioSource1.isPlaying);
		audio.Stop();
		Play.Run("wait 0.5");
		Assert.False(audio.AudioSource2.isPlaying);

		// Volumes are clamped to 0 to 1, so 3 becomes 1 and -1 becomes 0.
		audio.SetBGMVolume(3);
		Assert.Equal(1, audio.BGMVolume);
		// While SFXMuted is set, SetSFXVolume leaves AudioListener.volume at 1. Once unmuted, it
		// applies 0.4.
		audio.SFXMuted = true;
		audio.SetSFXVolume(-1);
		Assert.Equal(0, audio.SFXVolume);
		Assert.Equal(1, AudioListener.volume);
		audio.SetSFXVolume(0.4f);
		Assert.Equal(1, AudioListener.volume);
		audio.SFXMuted = false;
		audio.SetSFXVolume(0.4f);
		Assert.Equal(0.4f, AudioListener.volume);
		// Both music sources ignore the listener volume, so the effects volume does not scale the
		// music.
		Assert.True(audio.AudioSource1.ignoreListenerVolume && audio.AudioSource2.ignoreListenerVolume);
	}

	[Fact]
	public void AClickThenTheCursorOverTheObjectRemovesIt()
	{
		Program.Load("MainMenu");
		GameObject target = new GameObject("Target");
		target.AddComponent<ClickTest>();
		Play.Run("wait 0.1");
		// A mouse-over with no click before it leaves the target active.
		target.SendMessage("OnMouseOver");
		Assert.True(target.activeSelf);
		// Time stopped: a frame with no physics step.
		Time.timeScale = 0;
		// A click followed by the cursor over the target deactivates it even with time stopped.
		Play.Run("click Target");
		Assert.False(target.activeSelf);
	}
}
