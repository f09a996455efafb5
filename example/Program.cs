// The start: plays the engine's part. It registers the levels, loads level 0, runs frames of one
// fixed step and takes typed commands, one a line:
//   hold KEY... [FRAMES]   hold keys ("w", "up", "a", "d", "space", "escape", "1", "[1]", "mouse0")
//   wait SECONDS           let time pass
//   mouse X Y              put the mouse at that screen position
//   click NAME             a menu button by name, or an object by name or path
//   quit
// After each it prints what a player would see and hear.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	static int logShown;

	public static void Main()
	{
		Load(Levels.Order[0]);
		Console.WriteLine(Show());
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "quit") break;
			Run(line);
			Console.WriteLine(Show());
		}
	}

	// Starts the game afresh at the level. The level is built at the end of the first frame, and its
	// scripts start in the second.
	public static void Load(string level)
	{
		Engine.Reset();
		Levels.Register();
		Application.LoadLevel(level);
		Engine.Frame();
		Engine.Frame();
	}

	public static void Run(string line)
	{
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		string rest = string.Join(" ", words.Skip(1));
		switch (words[0])
		{
			case "hold":
				int frames = 1;
				bool counted = words.Length > 2 && int.TryParse(words.Last(), out frames);
				Hold(words.Skip(1).Take(words.Length - (counted ? 2 : 1)), counted ? frames : 1);
				break;
			case "wait":
				Hold(new string[0], (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / Time.fixedDeltaTime));
				break;
			case "mouse":
				Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0);
				break;
			case "click":
				Click(rest);
				break;
			default:
				Console.WriteLine("commands: hold KEY... [FRAMES] | wait SECONDS | mouse X Y | click NAME | quit");
				break;
		}
	}

	// Holds the keys for the frames, then lets go for one frame.
	static void Hold(IEnumerable<string> keys, int frames)
	{
		Engine.Held.UnionWith(keys);
		for (int i = 0; i < frames && !Engine.QuitRequested; i++) Engine.Frame();
		Engine.Held.Clear();
		Engine.Frame();
	}

	static void Click(string name)
	{
		KeyValuePair<GameObject, Action> button = Levels.Buttons.FirstOrDefault(b => b.Key != null && b.Key.name == name && b.Key.activeInHierarchy);
		if (button.Key != null)
		{
			if (button.Key.GetComponent<Button>().interactable) button.Value();
			Engine.Frame();
			return;
		}
		GameObject target = GameObject.Find(name);
		if (target == null)
		{
			Console.WriteLine("nothing called " + name + " is on screen");
			return;
		}
		Engine.Held.Add("mouse0");
		Engine.Frame();
		target.SendMessage("OnMouseDown");
		target.SendMessage("OnMouseOver");
		Engine.Held.Clear();
		Engine.Frame();
	}

	public static string Show()
	{
		List<string> lines = new List<string> { "levels: " + string.Join(", ", Engine.LoadedLevels) };
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (player != null)
		{
			Vector3 facing = player.transform.rotation * Vector3.up;
			float heading = (float)Math.Round(Math.Atan2(-facing.x, facing.y) * 180 / Math.PI);
			if (heading == 0) heading = 0;
			lines.Add("player: " + (Vector2)player.transform.position + " heading " + heading + (player.GetComponent<PlayerManager>().Frozen ? " (frozen)" : ""));
		}
		List<string> cameras = Live<Camera>().Select(c => c.name + " size " + c.orthographicSize
			+ (c.pixelRect.width < Screen.width ? " view " + c.pixelRect : "")).ToList();
		if (cameras.Count > 0) lines.Add("camera: " + string.Join(" | ", cameras));
		List<string> texts = Live<Text>().Where(t => !string.IsNullOrEmpty(t.text))
			.Select(t => t.transform.parent.name + ": \"" + t.text + "\"" + (t.GetComponentInParent<Button>() is Button b && !b.interactable ? " (off)" : "")).ToList();
		if (texts.Count > 0) lines.Add("on screen: " + string.Join(" | ", texts));
		GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
		List<string> signs = Engine.Objects.Where(o => o.activeInHierarchy && o.name.EndsWith("Sign") && InView(camera, o.transform.position))
			.Select(o => o.name + " at " + (Vector2)o.transform.position).ToList();
		if (signs.Count > 0) lines.Add("signs: " + string.Join(" | ", signs));
		List<string> sounds = Live<AudioSource>().Where(s => s.isPlaying)
			.Select(s => s.clip.name + " (" + s.name + ", volume " + s.volume.ToString("F2", CultureInfo.InvariantCulture) + ")")
			.Concat(Live<AudioSource>().SelectMany(s => s.OneShots).Select(c => c.name)).ToList();
		if (sounds.Count > 0) lines.Add("playing: " + string.Join(" | ", sounds));
		List<string> particles = Live<ParticleSystem>().Select(p => p.name + (p.enableEmission ? " on, " : " off, ") + p.particleCount + " emitted").ToList();
		if (particles.Count > 0) lines.Add("particles: " + string.Join(" | ", particles));
		List<string> seen = Live<Renderer>().Where(r => r.enabled && r.gameObject != player && InView(camera, r.transform.position)
				&& r.GetComponentInParent<ParallaxStarfield>() == null && r.GetComponent<SpeechBubble>() == null
				&& !r.name.EndsWith("Sign") && r.name != "WhiteScreen")
			.Select(r => r.name + " " + (Vector2)r.transform.position).ToList();
		if (seen.Count > 0) lines.Add("in view: " + string.Join(" | ", seen));
		foreach (string entry in Engine.Log.Skip(logShown)) lines.Add("log: " + entry);
		logShown = Engine.Log.Count;
		if (Engine.QuitRequested) lines.Add("the game has quit");
		return string.Join(Environment.NewLine, lines);
	}

	// Within the main camera's view; everything is, where a level has no camera.
	static bool InView(GameObject camera, Vector3 position)
	{
		if (camera == null) return true;
		Vector3 c = camera.transform.position;
		float h = camera.GetComponent<Camera>().orthographicSize, w = h * Screen.width / Screen.height;
		return Math.Abs(position.x - c.x) < w && Math.Abs(position.y - c.y) < h;
	}

	static IEnumerable<T> Live<T>() where T : Component
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>();
	}
}
