using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the game as the example does: its levels, its typed commands.
static class Play
{
	// A chapter chosen in the menu, after the opening story.
	public static void Chapter(string level)
	{
		Program.Load("MainMenu");
		Run("click ChooseSceneButton", "click " + level + "Button", "hold space", "wait 0.1");
	}

	public static void Run(params string[] commands)
	{
		foreach (string command in commands) Program.Run(command);
	}

	public static GameObject Find(string name) { return GameObject.Find(name); }

	public static GameObject Player { get { return GameObject.FindGameObjectWithTag("Player"); } }

	public static bool Frozen { get { return Player.GetComponent<PlayerManager>().Frozen; } }

	public static void Put(GameObject go, float x, float y)
	{
		go.transform.position = new Vector3(x, y, 0);
		if (go.GetComponent<Rigidbody2D>() != null) go.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
		Engine.Frame();
	}

	// Brings the player beside a character and talks: Space, then the keys given, one a frame.
	public static void Talk(string character, params string[] keys)
	{
		Vector3 at = Find(character).transform.position;
		Put(Player, at.x, at.y - 4);
		Run("wait 0.1", "hold space");
		foreach (string key in keys) Run("hold " + key);
	}

	// The texts of the speech bubbles showing.
	public static string[] Bubbles
	{
		get { return Engine.Objects.Where(o => o.activeInHierarchy && o.GetComponent<SpeechBubble>() != null).Select(o => o.GetComponentInChildren<Text>().text).ToArray(); }
	}

	public static string[] Playing
	{
		get { return UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToArray(); }
	}

	public static void NoErrors()
	{
		Assert.DoesNotContain(Engine.Log, line => line.Contains("Exception"));
	}
}
