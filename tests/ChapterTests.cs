/*
 * Play-through tests of the game's chapters. Each test starts a chapter with Play.Chapter, then
 * drives it by placing the player, talking to characters and running timed input scripts. Between
 * steps the tests check quest states, objects found by name or path, bubble texts, playing sounds
 * and Engine.LoadedLevels. Each test finishes with Play.NoErrors.
 */
using System.Linq;
using Anger;
using UnityEngine;
using Xunit;

public class ChapterTests
{
	/// <summary>
	/// Denial is checked in order: the cannonball scatters Laika, then a first dialog, collecting
	/// her parts, healing her, and a last dialog that loads Anger beside Denial.
	/// </summary>
	[Fact]
	public void DenialBreaksLaikaAndHealsHerThenOpensThePathToAnger()
	{
		Play.Chapter("Denial");
		DenialSceneController denial = Play.Find("DenialScene").GetComponent<DenialSceneController>();
		// Reaching (0, 8) must freeze the player and spawn the cannonball before any time passes.
		Play.Put(Play.Player, 0, 8);
		Assert.True(Play.Frozen);
		Assert.NotNull(Play.Find("Cannonball(Clone)"));
		Play.Run("wait 3");
		string[] parts = { "LaikaTorso(Clone)", "LaikaFrontLeftLeg(Clone)", "LaikaFrontRightLeg(Clone)", "LaikaRearLeftLeg(Clone)", "LaikaRearRightLeg(Clone)" };
		// After three seconds every part must lie more than 5 units from (0, 10), the whole Torso
		// must be gone and the player must be free again.
		Assert.All(parts, p => Assert.True(Vector3.Distance(Play.Find(p).transform.position, new Vector3(0, 10)) > 5));
		Assert.False(Play.Find("Torso") != null);
		Assert.False(Play.Frozen);
		Assert.Equal(DenialSceneController.QuestState.HitByCannonball, denial.State);

		Play.Talk("Laika", "space", "space");
		Assert.Contains("Ugh.. Uh.. Sure, I will look for them.", Play.Bubbles);
		Play.Run("hold 1");
		Assert.Equal(DenialSceneController.QuestState.FirstDialogDone, denial.State);

		// parts.Concat(parts) makes ten visits, two to each of the five parts, and after each
		// visit the player steps 8 units up and right, away from the part.
		foreach (string part in parts.Concat(parts))
		{
			Vector3 at = Play.Find(part).transform.position;
			Play.Put(Play.Player, at.x, at.y);
			Play.Put(Play.Player, at.x + 8, at.y + 8);
		}
		Assert.All(parts, p => Assert.False(Play.Find(p).GetComponent<SpriteRenderer>().enabled));
		Assert.Equal(DenialSceneController.QuestState.BonesCollected, denial.State);

		Play.Talk("Laika", "space", "[2]");
		Assert.Equal(DenialSceneController.QuestState.HealLaika, denial.State);
		Assert.NotNull(Play.Find("DenialScene/Laika/Torso"));
		Play.Run("wait 2.1");
		Assert.Equal(DenialSceneController.QuestState.LaikaHealed, denial.State);

		// TopLimit's x is read before the last talk, so the finish can be checked as exactly 180
		// more.
		float topLimit = Play.Find("TopLimit").transform.position.x;
		Play.Talk("Laika", "space", "space", "1");
		Assert.Equal(DenialSceneController.QuestState.Finished, denial.State);
		Assert.Equal(topLimit + 180, Play.Find("DenialScene/LevelLimits/TopLimit").transform.position.x);
		Assert.NotNull(Play.Find("StarPathToAnger"));
		Assert.Equal(new[] { "Denial", "Anger" }, Engine.LoadedLevels);
		Play.Talk("Laika");
		Assert.Contains("Go on, the path upwards is open.", Play.Bubbles);
		Play.NoErrors();
	}

	[Fact]
	public void AngerPushesTheShipAwayWithColerAndBabushkaAndLoadsBarGaining()
	{
		Play.Chapter("Anger");
		AngerSceneController anger = Play.Find("AngerScene").GetComponent<AngerSceneController>();
		Play.Talk("Babushka", "space", "1");
		Assert.Equal(AngerSceneController.QuestState.SpokeToBabushka, anger.State);
		Assert.True(Play.Find("Babushka").GetComponent<SmoothFollow>().enabled);

		Play.Talk("CaptainColer");
		Assert.Contains("ColerGrumble", Play.Playing);
		// Coler's grumble plays as soon as he is spoken to; after the input and six seconds,
		// Babushka no longer follows.
		Play.Run("hold space", "hold 1", "wait 6");
		Assert.Equal(AngerSceneController.QuestState.SpokeToColer, anger.State);
		Assert.False(Play.Find("Babushka").GetComponent<SmoothFollow>().enabled);

		// This point, 4.8 units above the ship's current position, is computed once and reused for
		// the second push.
		Vector3 sign = Play.Find("Ship").transform.position + new Vector3(0, 4.8f);
		Play.Put(Play.Player, sign.x, sign.y);
		Play.Run("hold space", "wait 0.6");
		Assert.Equal(AngerSceneController.QuestState.TriedToPushTheShip, anger.State);
		Play.Talk("CaptainColer", "space");
		Assert.Contains("Then I will help you push it!", Play.Bubbles);
		Play.Run("hold space", "hold 1");
		Assert.Equal(AngerSceneController.QuestState.SpokeToColerAgain, anger.State);
		Play.Run("wait 25");
		Assert.Equal(AngerSceneController.QuestState.LaikaReachedTheShip, anger.State);
		Assert.True(Vector3.Distance(Play.Find("AngerScene/Laika").transform.position, Play.Find("Waypoint3").transform.position) < 0.2f);

		Play.Put(Play.Player, sign.x, sign.y);
		Play.Run("hold space", "wait 10");
		Assert.Equal(AngerSceneController.QuestState.BabushkaReachedTheShip, anger.State);
		Play.Talk("CaptainColer", "space", "1");
		Assert.Equal(AngerSceneController.QuestState.Finished, anger.State);
		Assert.Contains("ShipEngine", Play.Playing);
		// One second after the finish TopLimit is removed; after twenty more seconds the Ship is
		// gone.
		Play.Run("wait 1");
		Assert.Null(Play.Find("AngerScene/LevelLimits/TopLimit"));
		Assert.NotNull(Play.Find("StarPathToBarGaining"));
		Assert.Equal(new[] { "Anger", "BarGaining" }, Engine.LoadedLevels);
		Play.Run("wait 20");
		Assert.Null(Play.Find("Ship"));
		Play.NoErrors();
	}

	[Fact]
	public void BargainingEndsOnceWithAnyOfDeathsEndingsAndLoadsAcceptance()
	{
		// Death's third answer must open the path within 0.1 seconds, while Acceptance loads only
		// after a second talk from (0, 380).
		Play.Chapter("BarGaining");
		Play.Talk("Death", "space", "3");
		Assert.Contains("Well, well. Even I do not know that.", Play.Bubbles);
		Play.Run("hold space", "wait 0.1");
		Assert.Null(Play.Find("BarGainingScene/LevelLimits/TopLimit"));
		Assert.NotNull(Play.Find("StarPathToAcceptance"));
		Play.Put(Play.Player, 0, 380);
		Play.Talk("Death", "space", "1", "space");
		Assert.Equal(new[] { "BarGaining", "Acceptance" }, Engine.LoadedLevels);
		Play.NoErrors();
	}

	[Fact]
	public void AChapterOnTopWaitsForItsSwitchAndAChapterAloneStartsAtOnce()
	{
		Play.Chapter("Denial");
		GameObject player = Play.Player;
		// Loading from the controller must not switch yet: the same player remains, Anger's star
		// field is absent and only DenialTheme plays.
		Play.Find("DenialScene").GetComponent<DenialSceneController>().LoadNextLevel();
		Play.Run("wait 0.1");
		Assert.Same(player, Play.Player);
		Assert.Null(Play.Find("AngerScene/StarField"));
		Assert.Equal(new[] { "DenialTheme" }, Play.Playing);

		// Reaching y 44.5 completes the switch: Denial and its switch object go, and the player's
		// Conversationalist is rewired to Anger's DialogController and third bubble, index 2.
		Play.Put(player, 0, 44.5f);
		Play.Run("wait 0.1");
		Assert.NotNull(Play.Find("AngerScene/StarField"));
		Assert.Equal(210, Play.Find("AngerScene/LevelLimits/BottomLimit").transform.localPosition.x);
		Assert.Null(Play.Find("DenialScene"));
		Assert.Null(Play.Find("SwitchToAngerScene"));
		Conversationalist speaker = player.GetComponent<Conversationalist>();
		Assert.Same(Play.Find("AngerScene/DialogController").GetComponent<DialogController>(), speaker.DialogController);
		Assert.Same(Play.Find("AngerScene/DialogController/Player Speech Bubble 3"), speaker.SpeechBubbles[2]);
		Assert.Contains("AngerTheme", Play.Playing);
		Play.Talk("Babushka");
		Assert.Contains("You there! My grandson Coler is stuck with his ship. Will you help him?", Play.Bubbles);

		Play.Chapter("Acceptance");
		Assert.NotNull(Play.Find("AcceptanceScene/StarField"));
		Assert.Contains("AcceptanceTheme", Play.Playing);
		Play.NoErrors();
	}

	[Fact]
	public void AcceptanceGrowsTheTreeAfterDarcyCriesAndTheDoorEndsTheGame()
	{
		Play.Chapter("Acceptance");
		Play.Put(Play.Player, 0, 606);
		Assert.NotNull(Play.Find("GrowingTree/InteractionSign"));
		Play.Run("hold space");
		Assert.Equal(new[] { "Acceptance", "DarcyCrying" }, Engine.LoadedLevels);
		Assert.True(Play.Frozen);
		Play.Run("wait 0.1");
		// With 1024 and 768 this expects (204.8, 153.6, 682.67, 512), compared field by field and
		// exactly, because the stub Rect defines no equality of its own.
		Assert.Equal(new Rect(1024 / 5f, 768 / 5f, 1024 / 1.5f, 768 / 1.5f), Play.Find("CryingCamera").GetComponent<Camera>().pixelRect);
		Assert.Null(Play.Find("GrowingTree/InteractionSign"));
		// Sixteen seconds on, the tree grows with its one-shot sounding, yet the player stays
		// frozen for two more seconds.
		Play.Run("wait 16");
		Assert.Null(Play.Find("DarcyCryingScene"));
		Assert.Equal(1, Play.Find("GrowingTree").GetComponent<Animator>().speed);
		Assert.Contains("TreeGrowing", Play.Find("GrowingTree").GetComponent<AudioSource>().OneShots.Select(c => c.name));
		Assert.True(Play.Frozen);
		Play.Run("wait 2");
		Assert.False(Play.Frozen);

		// Five memories must be active, and each visit deactivates one; the Door must be missing
		// before every visit, so it can appear only after the last visit.
		GameObject[] memories = Engine.Objects.Where(o => o.name == "Memory").ToArray();
		Assert.Equal(5, memories.Count(m => m.activeInHierarchy));
		foreach (GameObject memory in memories)
		{
			Assert.Null(Play.Find("Door"));
			Vector3 at = memory.transform.position;
			Play.Put(Play.Player, at.x, at.y);
			Assert.False(memory.activeSelf);
		}
		Assert.NotNull(Play.Find("Door"));
		// The door at (0, 632) freezes the player and shows the white screen; five seconds later
		// only EndAnimation is loaded.
		Play.Put(Play.Player, 0, 632);
		Assert.True(Play.Frozen);
		Assert.NotNull(Play.Find("WhiteScreen"));
		Play.Run("wait 5");
		Assert.Equal(new[] { "EndAnimation" }, Engine.LoadedLevels);
		Play.NoErrors();
	}
}
