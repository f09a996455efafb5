// The game's levels, built in code from the objects, names, tags and inspector values that the
// scripts look up, in build order. The chapters lie one above the other, 200 apart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Anger;
using BarGaining;

/// <summary>
/// Builds each level's scene in code and registers each build with the engine under the name at the
/// same position in Order. Each build method makes GameObjects through the helpers at the bottom
/// (Make, Sprite, Add and the rest) and sets inspector values in a callback right after each
/// AddComponent. It also wires objects to one another through their fields. The four chapters share
/// Chapter, which gives each a root at 200 times its number, a star field, walls and a dialog
/// object, with a Player and camera beside the root. Menu and ending buttons are recorded in
/// Buttons with the action they trigger, so the host program can click them by name.
/// </summary>
public static class Levels
{
	/// <summary>
	/// A level's index here is what Engine.LevelIndex returns and what the menu's StartGame calls
	/// pass, since Register adds the levels in this order.
	/// </summary>
	public static readonly string[] Order = { "Intro", "MainMenu", "OpeningIntro", "Denial", "Anger", "BarGaining",
		"Acceptance", "DarcyCrying", "EndAnimation", "DialogInterfaceTest" };

	// Each button and the call that its level wires it to.
	public static readonly Dictionary<GameObject, Action> Buttons = new Dictionary<GameObject, Action>();

	public static void Register()
	{
		// Program.Load runs Register again after each Engine.Reset, so clearing keeps buttons from
		// an earlier run out of the map.
		Buttons.Clear();
		// Entry i is registered under Order[i], so this array must match Order in order and
		// length; a shorter one throws IndexOutOfRangeException in the loop.
		Action[] builds = { Intro, MainMenu, OpeningIntro, Denial, Anger, BarGaining, Acceptance, DarcyCrying, EndAnimation, DialogInterfaceTest };
		for (int i = 0; i < Order.Length; i++) Engine.AddLevel(Order[i], builds[i]);
	}

	static void Intro()
	{
		GameObject intro = Make("IntroHack");
		Add<AudioSource>(intro, s => s.clip = Clip("IntroTheme", 90));
		Add<IntroHack>(intro, h => { h.Logo = Sprite("Logo", null, 0, 3, 4); h.FakeUI = Sprite("FakeUI", null, 0, -3, 8); });
	}

	static void MainMenu()
	{
		GameObject manager = Make("GameManager");
		manager.tag = "GameManager";
		Add<GameManager>(manager);
		Song(manager, "MenuTheme");
		MenuActions menu = Add<MenuActions>(manager);
		menu.MenuCanvas = Canvas("MenuCanvas", manager);
		menu.ButtonCanvas = Canvas("ButtonCanvas", menu.MenuCanvas);
		menu.StartGameButton = Button("StartGameButton", menu.ButtonCanvas, "Start game", () => menu.StartGame(0));
		Button("ChooseSceneButton", menu.ButtonCanvas, "Choose scene", menu.ChooseScene);
		menu.ResumeButton = Button("ResumeButton", menu.ButtonCanvas, "Resume", menu.ResumeGame);
		menu.SettingsButton = Button("SettingsButton", menu.ButtonCanvas, "Settings", menu.ShowSettings);
		menu.ExitButton = Button("ExitButton", menu.ButtonCanvas, "Exit", menu.ExitGame);
		menu.SceneCanvas = Canvas("SceneCanvas", menu.MenuCanvas);
		foreach (string level in new[] { "Denial", "Anger", "BarGaining", "Acceptance", "DialogInterfaceTest" })
		{
			// Each pass declares its own index, so each lambda keeps its own level's index: Denial
			// 3, Anger 4, BarGaining 5, Acceptance 6, DialogInterfaceTest 9.
			int index = Array.IndexOf(Order, level);
			Button(level + "Button", menu.SceneCanvas, level, () => menu.StartGame(index));
		}
		menu.SettingsCanvas = Canvas("SettingsCanvas", menu.MenuCanvas);
		menu.bgmVolumeButton = Button("MusicVolumeButton", menu.SettingsCanvas, "100%", menu.AdjustMusicVolume);
		menu.sfxVolumeButton = Button("EffectsVolumeButton", menu.SettingsCanvas, "100%", menu.AdjustSFXVolume);
		menu.mouseControlButton = Button("MouseControlButton", menu.SettingsCanvas, "Mouse   Off", menu.ToggleMouseControls);
		menu.backButton = Button("BackButton", menu.SettingsCanvas, "Back", menu.HideSettings);

		GameObject audio = Make("AudioManager");
		Add<AudioManager>(audio, a => { a.AudioSource1 = Add<AudioSource>(audio); a.AudioSource2 = Add<AudioSource>(audio); a.BGMVolume = 1; a.SFXVolume = 1; });
	}

	static void OpeningIntro()
	{
		GameObject opening = Make("OpeningSceneIntro");
		Song(opening, "OpeningTheme");
		Add<OpeningScene>(opening);
		Add<IntroStoryUp>(opening);
	}

	static void Denial()
	{
		GameObject dialogs;
		// Chapter 0 puts the root at y 0 and returns the dialog object through dialogs, which
		// Character needs for its DialogController and bubbles.
		GameObject root = Chapter("DenialScene", 0, out dialogs);
		GameObject laika = Character("Laika", "Laika", root, dialogs, 0, 10, 3);
		Add<ParticleSystem>(laika);
		foreach (string part in new[] { "Torso", "FrontLeftLeg", "FrontRightLeg", "RearLeftLeg", "RearRightLeg" }) Sprite(part, laika, 0, 0, 1);
		// Engine.Asset takes the cannonball out of the scene as a prefab; the tag, body and
		// collider added afterwards stay on it and are copied with it.
		GameObject cannonball = Engine.Asset(Sprite("Cannonball", null, 0, 0, 1.5f));
		cannonball.tag = "Cannonball";
		Add<Rigidbody2D>(cannonball);
		Circle(cannonball, 0.5f);
		Add<Laika>(laika, l =>
		{
			l.Cannonball = cannonball;
			l.LaikaTorso = LaikaPart("LaikaTorso");
			l.LaikaFrontLeftLeg = LaikaPart("LaikaFrontLeftLeg");
			l.LaikaFrontRightLeg = LaikaPart("LaikaFrontRightLeg");
			l.LaikaRearLeftLeg = LaikaPart("LaikaRearLeftLeg");
			l.LaikaRearRightLeg = LaikaPart("LaikaRearRightLeg");
		});
		StarPath("StarGroup", root, -15, 15, 3, 15, 0);
		StarPath("StarPathToAnger", root, 0, 25, 4, 0, 20);
		Add<DenialSceneController>(root, c =>
		{
			c.DialogControllerObject = dialogs;
			c.Laika = laika;
			c.LaikaFirstDialog = DialogFile("LaikaFirstDialog");
			c.LaikaBonesNotCollectedDialog = DialogFile("LaikaBonesNotCollectedDialog");
			c.LaikaBonesCollectedDialog = DialogFile("LaikaBonesCollectedDialog");
			c.LaikaThankYouDialog = DialogFile("LaikaThankYouDialog");
			c.LaikaTaskCompletedDialog = DialogFile("LaikaTaskCompletedDialog");
		});
		Add<DenialScene>(root);
	}

	static GameObject LaikaPart(string name)
	{
		// A separate prefab out of the scene for each part, reachable only through the Laika field
		// it is stored in.
		GameObject part = Engine.Asset(Sprite(name, null, 0, 0, 1.5f));
		Add<Rigidbody2D>(part, b => b.drag = 5);
		Circle(part, 0.5f);
		Add<Halo>(part);
		Add<AudioSource>(part);
		Add<LaikaBone>(part, b => b.bonePickup = Clip("BonePickup", 1));
		return part;
	}

	static void Anger()
	{
		GameObject dialogs;
		GameObject root = Chapter("AngerScene", 1, out dialogs);
		// The trigger sits at local y -150, so at world y 50 under this root at 200.
		Switch<SwitchToAngerScene>(root);
		GameObject babushka = Character("Babushka", "Babushka", root, dialogs, -15, 0, 3);
		Add<Rigidbody2D>(babushka, b => b.drag = 5);
		// The follow starts disabled, and nothing in this build enables it.
		Add<SmoothFollow>(babushka, f => { f.MaximumDistance = 3; f.BrakingFactor = 0.9f; f.Force = 40; f.enabled = false; });
		// Named CaptainColer but speaking as Coler, so its bubble is named "Coler Speech Bubble".
		GameObject coler = Character("CaptainColer", "Coler", root, dialogs, 15, 26, 3);
		Add<AudioSource>(coler, s => s.clip = Clip("ColerGrumble", 2));
		GameObject ship = Sprite("Ship", root, 27, 15, 6);
		Add<Rigidbody2D>(ship, b => b.drag = 2);
		Add<AudioSource>(ship, s => s.clip = Clip("ShipEngine", 4));
		// Local (0, 0.8) at scale 0.2 under the ship's scale 6 puts the sign 4.8 above the ship's
		// centre at size 1.2.
		GameObject tooltip = Sprite("QuestTooltipSign", ship, 0, 0.8f, 0.2f);
		Add<InteractionSign>(tooltip);
		GameObject laika = Sprite("Laika", root, -25, 25, 3);
		Add<Rigidbody2D>(laika, b => b.drag = 4);
		// Children of the root, so at world y 225, 224 and 221 for this chapter at 200.
		GameObject[] waypoints = { Make("Waypoint1", root, -10, 25), Make("Waypoint2", root, 5, 24), Make("Waypoint3", root, 17, 21) };
		Add<FollowWaypoints>(laika, f => { f.Waypoints = waypoints; f.MovementSpeed = 10; });
		// Laika's Conversationalist is a child at her centre, so it travels with her along the
		// waypoints while the Laika object itself has none.
		GameObject laikaSpeaker = Character("LaikaConversationalist", "Laika", laika, dialogs, 0, 0, 1);
		StarPath("StarPathToBarGaining", root, 0, 30, 4, 0, 20);
		Add<AngerSceneController>(root, c =>
		{
			c.DialogControllerObject = dialogs;
			c.Babushka = babushka;
			c.Ship = ship;
			c.CaptainColer = coler;
			c.Laika = laika;
			c.LaikaConversationalist = laikaSpeaker;
			c.QuestTooltipSign = tooltip;
			c.BabushkaDialog = DialogFile("BabushkaDialog");
			c.ColerHelpDialog = DialogFile("ColerHelpDialog");
			c.ColerApologyDialog = DialogFile("ColerApologyDialog");
			c.ColerMoveDialog = DialogFile("ColerMoveDialog");
		});
	}

	static void BarGaining()
	{
		GameObject dialogs;
		GameObject root = Chapter("BarGainingScene", 2, out dialogs);
		Switch<SwitchToBarGainingScene>(root);
		GameObject death = Character("Death", "Death", root, dialogs, 0, 10, 4);
		StarPath("StarPathToAcceptance", root, 0, 30, 4, 0, 20);
		Add<BarGainingSceneController>(root, c => { c.DialogControllerObject = dialogs; c.Death = death; c.DeathDialog = DialogFile("DeathDialog"); });
	}

	static void Acceptance()
	{
		GameObject dialogs;
		GameObject root = Chapter("AcceptanceScene", 3, out dialogs);
		Switch<SwitchToAcceptanceScene>(root);
		Add<AcceptanceSceneController>(root);
		GameObject tree = Sprite("GrowingTree", root, 0, 10, 8);
		tree.tag = "Interactable";
		Circle(tree, 0.5f);
		Add<AudioSource>(tree);
		Add<Animator>(tree);
		Add<TreeInteraction>(tree, t => t.treeGrowing = Clip("TreeGrowing", 3));
		// Local y -0.6 at scale 0.1 under the tree's scale 8 gives 4.8 below the tree's centre at
		// size 0.8.
		Sprite("InteractionSign", tree, 0, -0.6f, 0.1f);
		GameObject memories = Make("Memories", root);
		float[] xs = { -30, -15, 0, 15, 30 };
		foreach (float x in xs)
		{
			// y is 25 - |x| except at x 0, which goes to -20: x ±30 gives -5 and x ±15 gives 10.
			GameObject memory = Sprite("Memory", memories, x, x == 0 ? -20 : 25 - Math.Abs(x), 2);
			Circle(memory, 0.5f);
			Add<Memory>(memory);
		}
		GameObject door = Sprite("Door", root, 0, 32, 4);
		Circle(door, 0.5f);
		Add<Door>(door);
		// White at alpha 0, so it starts fully transparent while covering 100 units around the
		// root's centre.
		Add<SpriteRenderer>(Make("WhiteScreen", root, 0, 0, 100), s => s.color = new Color(1, 1, 1, 0));
	}

	static void DarcyCrying()
	{
		GameObject crying = Make("DarcyCryingScene");
		Sprite("Darcy", crying, 0, 0, 3);
		// The camera here is a child made inside the callback, with no MainCamera tag.
		Add<CryingScene>(crying, c => c.cryingCamera = Add<Camera>(Make("CryingCamera", crying)));
	}

	static void EndAnimation()
	{
		EndingScene ending = Add<EndingScene>(Make("EndingScene"));
		GameObject particles = Make("EndingParticles");
		// The ParticleSystem goes on the same object, added and stored in partsys from inside
		// EndingParticles' callback.
		EndingParticles fireworks = Add<EndingParticles>(particles, p => p.partsys = Add<ParticleSystem>(particles));
		Button("RestartButton", ending.gameObject, "Restart", ending.RestartGame);
		Button("ParticlesButton", ending.gameObject, "Particles", fireworks.FireParticles);
	}

	static void DialogInterfaceTest()
	{
		// With no DialogController component, the GetComponent lookups in Player and Character
		// find no controller; the tag, sign and three player bubbles are still made.
		GameObject dialogs = DialogObjects(null, false);
		GameObject player = Player(dialogs, 0, 0);
		Camera(0);
		GameObject stranger = Character("Stranger", "Stranger", null, dialogs, 0, 8, 3);
		Add<DialogInterfaceTest>(dialogs, d =>
		{
			d.DialogFile = DialogFile("TestDialog");
			// Relies on the exact name given in DialogObjects; if Find returns null, reading
			// gameObject throws NullReferenceException.
			d.InteractionSign = dialogs.transform.Find("InteractionSign").gameObject;
			d.PlayerObject = player;
			d.NPCObjects = new[] { stranger };
		});
	}

	// A chapter's root with its song, star field, limits and dialog controller, and its own Player
	// and camera beside it.
	static GameObject Chapter(string name, int number, out GameObject dialogs)
	{
		// Root y is 200 × number: Denial 0, Anger 200, BarGaining 400, Acceptance 600.
		GameObject root = Make(name, null, 0, 200 * number);
		Song(root, name.Replace("Scene", "Theme"));
		GameObject star = Engine.Asset(Sprite("Star", null, 0, 0, 0.5f));
		Circle(star, 0.5f);
		Add<AudioSource>(star);
		Add<ParallaxStar>(star, s => { s.Angle = 20; s.InitialPeriod = 1; });
		GameObject mist = Engine.Asset(Sprite("Mist", null, 0, 0, 1));
		Add<ParallaxMist>(mist);
		Add<ParallaxStarfield>(Make("StarField", root), f =>
		{
			f.starPrefabs = new List<GameObject> { star };
			f.mistPrefabs = new List<GameObject> { mist };
			f.mistColor1 = new Color(0.1f, 0.1f, 0.3f);
			f.mistColor2 = new Color(0.5f, 0.2f, 0.6f);
		});
		GameObject limits = Make("LevelLimits", root);
		// Top wall: centre y 90, height 100, so it covers y 40 to 140 and x -90 to 90 around the
		// root.
		Limit(limits, "TopLimit", LevelLimit.Limits.Top, 0, 90, 180, 100);
		Limit(limits, "BottomLimit", LevelLimit.Limits.Bottom, 0, -90, 180, 100);
		Limit(limits, "LeftLimit", LevelLimit.Limits.Left, -90, 0, 100, 180);
		Limit(limits, "RightLimit", LevelLimit.Limits.Right, 90, 0, 100, 180);
		// Made before Player, whose Conversationalist looks up the dialog object's controller and
		// its three player bubbles.
		dialogs = DialogObjects(root, true);
		// Player and camera have no parent, so this y is a world position 25 below the root: 175
		// for Anger.
		Player(dialogs, 0, 200 * number - 25);
		Camera(200 * number - 25);
		return root;
	}

	// A wall 100 thick whose inner side is 40 from the centre; the walls meet at the corners.
	static void Limit(GameObject limits, string name, LevelLimit.Limits side, float x, float y, float width, float height)
	{
		GameObject limit = Make(name, limits, x, y);
		Add<LevelLimit>(limit, l => l.Limit = side);
		Add<BoxCollider2D>(limit, b => b.size = new Vector2(width, height));
	}

	// The switch into a chapter, in the way up from the last one, below the chapter's bottom limit.
	static void Switch<T>(GameObject root) where T : Component
	{
		GameObject trigger = Make(typeof(T).Name, root, 0, -150);
		Circle(trigger, 5);
		Add<T>(trigger);
	}

	static GameObject DialogObjects(GameObject root, bool withController)
	{
		GameObject dialogs = Make("DialogController", root);
		dialogs.tag = "DialogController";
		if (withController) Add<DialogController>(dialogs);
		// The sign starts at local y -1000, far outside the walls' inner sides at ±40.
		GameObject sign = Sprite("InteractionSign", dialogs, 0, -1000, 1);
		Add<Canvas>(sign);
		Add<InteractionSign>(sign);
		for (int i = 1; i <= 3; i++) Bubble("Player Speech Bubble " + i, dialogs);
		return dialogs;
	}

	static GameObject Bubble(string name, GameObject dialogs)
	{
		GameObject bubble = Sprite(name, dialogs, 0, 0, 2);
		Add<SpeechBubble>(bubble);
		Add<Text>(Make("Text", bubble));
		return bubble;
	}

	static GameObject Character(string name, string speaker, GameObject parent, GameObject dialogs, float x, float y, float size)
	{
		GameObject character = Sprite(name, parent, x, y, size);
		Circle(character, 0.5f);
		Add<Conversationalist>(character, c =>
		{
			c.Name = speaker;
			// Runs at once inside Add, so dialogs must already hold its DialogController; Chapter
			// makes it before any character.
			c.DialogController = dialogs.GetComponent<DialogController>();
			c.SpeechBubbles = new[] { Bubble(speaker + " Speech Bubble", dialogs) };
		});
		return character;
	}

	static GameObject Player(GameObject dialogs, float x, float y)
	{
		GameObject player = Sprite("Player", null, x, y, 2);
		player.tag = "Player";
		// Top speed 30 / 1.5 = 20 a second: under half of a limit's push of 1 in each fixed step.
		Add<Rigidbody2D>(player, b => { b.drag = 1.5f; b.angularDrag = 4; });
		Circle(player, 0.5f);
		Add<PlayerManager>(player);
		Add<PlayerMovement>(player, m => { m.acceleration = 30; m.turnSpeed = 2; });
		Add<PlayerInput>(player, i =>
		{
			i.ForwardKey1 = "w"; i.ForwardKey2 = "up";
			i.TurnLeftKey1 = "a"; i.TurnLeftKey2 = "left";
			i.TurnRightKey1 = "d"; i.TurnRightKey2 = "right";
			i.InteractKey1 = "space";
		});
		Add<PlayerInteract>(player);
		Add<Conversationalist>(player, c =>
		{
			c.Name = "Player";
			c.DialogController = dialogs.GetComponent<DialogController>();
			// Range(1, 3) gives 1, 2 and 3, the bubbles DialogObjects made by these exact names; a
			// missing one makes Find return null and this line throw.
			c.SpeechBubbles = Enumerable.Range(1, 3).Select(i => dialogs.transform.Find("Player Speech Bubble " + i).gameObject).ToArray();
		});
		return player;
	}

	static void Camera(float y)
	{
		GameObject camera = Make("Main Camera");
		camera.transform.position = new Vector3(0, y, -10);
		camera.tag = "MainCamera";
		Add<Camera>(camera, c => c.orthographicSize = 20);
		Add<CameraManager>(camera);
	}

	// A path of stars; the stars are made before their group, so each hides its glow before the
	// group lights them.
	static void StarPath(string name, GameObject root, float x, float y, int count, float dx, float dy)
	{
		List<GameObject> stars = new List<GameObject>();
		for (int i = 0; i < count; i++)
		{
			GameObject star = Make("Star" + (i + 1), root, x + i * dx, y + i * dy);
			Circle(star, 1);
			Add<AudioSource>(star);
			Add<Star>(star, s => { s.audioClips = new[] { Clip("ChimeLow", 2), Clip("ChimeHigh", 2) }; s.angle = 10; s.period = 0.5f; });
			Add<Renderer>(Make("Sphere", star, 0, 0, 3));
			Sprite("Sprite", star, 0, 0, 1);
			stars.Add(star);
		}
		GameObject group = Make(name, root);
		Add<StarControl>(group, c => c.interval = 0.5f);
		// The group sits at the root's origin with scale 1, so moving the stars under it keeps
		// their positions.
		foreach (GameObject star in stars) star.transform.parent = group.transform;
	}

	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float size = 1)
	{
		GameObject go = new GameObject(name);
		// The parent is set first, so x and y are local to it; with no parent they are world
		// coordinates, and z is always 0.
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		go.transform.localScale = Vector3.one * size;
		return go;
	}

	static GameObject Sprite(string name, GameObject parent, float x, float y, float size)
	{
		GameObject go = Make(name, parent, x, y, size);
		Add<SpriteRenderer>(go);
		return go;
	}

	static GameObject Canvas(string name, GameObject parent)
	{
		GameObject canvas = Make(name, parent);
		Add<Canvas>(canvas);
		return canvas;
	}

	static GameObject Button(string name, GameObject parent, string label, Action click)
	{
		GameObject button = Make(name, parent);
		Add<Button>(button);
		// The label goes on a child named Text; no listener is added to the Button component, so
		// the click action lives only in Buttons.
		Add<Text>(Make("Text", button), t => t.text = label);
		Buttons[button] = click;
		return button;
	}

	static void Circle(GameObject go, float radius)
	{
		Add<CircleCollider2D>(go, c => c.radius = radius);
	}

	static T Add<T>(GameObject go, Action<T> set = null) where T : Component
	{
		T component = go.AddComponent<T>();
		// The callback runs right after AddComponent; builds run inside Engine.LoadNow, which
		// wakes the level's objects once the whole build has returned.
		if (set != null) set(component);
		return component;
	}

	static void Song(GameObject go, string name)
	{
		Add<AudioSource>(go, s => { s.clip = Clip(name, 120); s.loop = true; s.volume = 0.8f; });
	}

	static AudioClip Clip(string name, float seconds)
	{
		// Samples are seconds × 44100, mono at 44100 Hz; a 2-second clip has 88200 samples, and
		// the cast drops any fraction.
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
	}

	static TextAsset DialogFile(string name)
	{
		// Reads Dialogs/NAME.txt under the base directory; a missing file throws from
		// File.ReadAllText, and LoadNow has no catch, so the build stops and the exception leaves
		// Engine.Frame.
		return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Dialogs", name + ".txt")));
	}
}
