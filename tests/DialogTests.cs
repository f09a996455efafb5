/*
 * Checks how Dialog.Parse turns dialog text into speakers, lines and links, and how a dialog
 * advances choice by choice. It also checks the keyboard-driven DialogController in the
 * DialogInterfaceTest chapter and the older panel controller, which the last test builds by hand.
 * Parsing results are read directly off Dialog and DialogLine. The play tests drive the game
 * through the Play helper's typed commands and read back bubble texts, the frozen flag and the
 * finish events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogTests
{
	[Fact]
	public void ADialogFileGivesItsSpeakersLinesAndLinks()
	{
		Dialog dialog = Dialog.Parse("// who speaks\r\nAnn, Bo // two\nAnn: Hi // a greeting\nBo: Yes\nBo: No\n\n0 -> 1,2\n");
		Assert.Equal(new[] { "Ann", "Bo" }, dialog.Owners.Select(o => o.Name).OrderBy(n => n));
		Assert.Equal("Hi", dialog.FirstDialogLine.Content);
		Assert.Equal(new[] { "Yes", "No" }, dialog.FirstDialogLine.Children.Select(l => l.Content));
		Assert.Equal(3, dialog.DialogLines.Count);
		// After parsing, the current choices are the first line's own children list, the same
		// instance.
		Assert.Same(dialog.FirstDialogLine.Children, dialog.CurrentDialogLines);
		DialogLine no = dialog.FirstDialogLine.Children[1];
		// Advancing to a line with no children leaves the choices empty, and a line no longer
		// among them is refused.
		dialog.AdvanceDialog(no);
		Assert.Empty(dialog.CurrentDialogLines);
		Assert.Throws<ArgumentException>(() => dialog.AdvanceDialog(no));

		// A link back to an earlier line.
		Dialog again = Dialog.Parse("Ann\nAnn: Again?\nAnn: Yes\n\n0 -> 1\n1 -> 0\n");
		// Links may point backwards: 0 -> 1 and 1 -> 0 form a loop, each line is counted once, and
		// the loop leads back to the very same first instance.
		Assert.Equal(2, again.DialogLines.Count);
		Assert.Same(again.FirstDialogLine, again.FirstDialogLine.Children[0].Children[0]);
	}

	[Fact]
	public void ADialogFileWithAnUnknownSpeakerOrLinkIsRefused()
	{
		// A line by an undeclared speaker fails the name lookup, and a link to index 3 fails when
		// only index 0 exists. A speakers line with no dialog lines yields null.
		Assert.Throws<KeyNotFoundException>(() => Dialog.Parse("Ann\nBo: Hi\n"));
		Assert.Throws<ArgumentOutOfRangeException>(() => Dialog.Parse("Ann\nAnn: Hi\n\n0 -> 3\n"));
		Assert.Null(Dialog.Parse("Ann\n\n"));
	}

	[Fact]
	public void ACharacterIsTalkedToWithTheKeysAndTheFinishEventGetsTheLastLine()
	{
		Play.Chapter("DialogInterfaceTest");
		DialogController controller = Play.Find("DialogController").GetComponent<DialogController>();
		List<string> finished = new List<string>();
		controller.OnDialogFinish += line => finished.Add(line.Content);
		Play.Put(Play.Player, 0, 30);
		Assert.Null(Play.Find("InteractionSign"));
		Play.Put(Play.Player, 0, 4);
		Play.Run("wait 0.1");
		Assert.Equal(new Vector3(0, 6.5f, 0), Play.Find("InteractionSign").transform.position);
		Cursor.visible = false;
		// A number key pressed before the dialog does not skip its first line.
		Play.Run("hold 1", "hold space");
		Assert.True(Play.Frozen && Cursor.visible);
		Assert.Equal(new[] { "Hello there. Do you like the stars?" }, Play.Bubbles);
		// With one line shown, key 1 moves on to the player's three answers, and the next step
		// shows Space and key 9 changing nothing.
		Play.Run("hold 1");
		Assert.Equal(new[] { "Yes, very much.", "Not really.", "I have not looked." }, Play.Bubbles);
		Play.Run("hold space", "hold 9");
		Assert.Equal(3, Play.Bubbles.Length);
		// Keypad 2 picks the second answer, and the stranger's reply follows.
		Play.Run("hold [2]");
		Assert.Equal(new[] { "Then look up sometimes." }, Play.Bubbles);
		// Clicking the last bubble ends the talk: the bubbles go, the player is unfrozen, the
		// cursor hides, and OnDialogFinish gets that last line.
		Play.Run("click Stranger Speech Bubble");
		Assert.Empty(Play.Bubbles);
		Assert.False(Play.Frozen || Cursor.visible);
		Assert.Equal(new[] { "Then look up sometimes." }, finished);
	}

	[Fact]
	public void TheDialogTestLevelMakesItsControllerAndPassesOnItsEvents()
	{
		Play.Chapter("DialogInterfaceTest");
		DialogInterfaceTest level = Play.Find("DialogController").GetComponent<DialogInterfaceTest>();
		int started = 0;
		DialogLine last = null;
		level.OnDialogStart += () => started++;
		level.OnDialogFinish += line => last = line;
		// The characters given again, with an empty slot, twice.
		GameObject[] characters = { level.NPCObjects[0], null };
		// Initializing twice with a null character slot must not fail or double the start event,
		// which is counted once below.
		for (int i = 0; i < 2; i++) Play.Find("DialogController").GetComponent<DialogController>().Initialize(level.PlayerObject, characters, level.InteractionSign, 15);
		Play.Put(Play.Player, 0, 4);
		Play.Run("wait 0.1", "click InteractionSign");
		Assert.Equal(1, started);
		Play.Run("hold space", "click Player Speech Bubble 3");
		Assert.Equal("I have not looked.", last.Content);
	}

	[Fact]
	public void TheOldPanelShowsTheOtherSpeakerFirstAndHandsOnAFinishingLinesValue()
	{
		Program.Load("MainMenu");
		GameObject player = new GameObject("Player") { tag = "Player" };
		GameObject other = new GameObject("Other");
		other.transform.position = new Vector3(10, 0, 0);
		GameObject panel = new GameObject("Panel") { tag = "DialogController" };
		OldDialogController controller = panel.AddComponent<OldDialogController>();
		Func<string, GameObject> bubble = name =>
		{
			GameObject b = new GameObject(name);
			b.AddComponent<OldSpeechBubble>();
			return b;
		};
		controller.PlayerName = "Me";
		controller.PlayerSpeechBubbles = new[] { bubble("Mine 1"), bubble("Mine 2") };
		controller.PlayerSpeechBubbleOffsets = new[] { new Vector2(-1, 2), new Vector2(1, 2) };
		controller.OtherSpeechBubble = bubble("Theirs");
		controller.OtherSpeakerSpeechBubbleOffset = new Vector2(0, 3);
		controller.OtherSpeaker = other;
		object result = "none";
		bool started = false;
		controller.OnDialogStart += () => started = true;
		controller.OnDialogFinish += value => result = value;

		DialogLine.DialogLineOwner me = new DialogLine.DialogLineOwner("Me"), them = new DialogLine.DialogLineOwner("Them");
		DialogLine end = new DialogFinishingLine(me, "Deal", 42);
		DialogLine first = new DialogLine(them, "Deal?", new List<DialogLine> { end, new DialogLine(me, "No") });
		controller.Dialog = new Dialog(first);
		// Setting Dialog already writes the first line into the other speaker's bubble, while the
		// player's bubbles stay hidden.
		Assert.Equal("Deal?", controller.OtherSpeechBubble.GetComponent<Text>().text);
		Assert.False(controller.PlayerSpeechBubbles[0].activeSelf);
		controller.ShowDialog();
		Play.Run("wait 0.1");
		Assert.True(started);
		// The bubble sits at the speaker's position plus its offset: (10,0,0) + (0,3) = (10,3,0).
		Assert.Equal(new Vector3(10, 3, 0), controller.OtherSpeechBubble.transform.position);
		Play.Run("click Theirs");
		// Answers fill the bubbles in order, so No, the second child, lands in the second bubble
		// at the player's origin plus (1,2).
		Assert.Equal("No", controller.PlayerSpeechBubbles[1].GetComponent<Text>().text);
		Assert.True(controller.PlayerSpeechBubbles[1].activeSelf && !controller.OtherSpeechBubble.activeSelf);
		Assert.Equal(new Vector3(1, 2, 0), controller.PlayerSpeechBubbles[1].transform.position);
		Play.Run("click Mine 1");
		// Deal is a DialogFinishingLine, so choosing it raises OnDialogFinish with 42. Hiding
		// raises the event again, with null.
		Assert.Equal(42, result);
		controller.HideDialog();
		Assert.Null(result);
		Assert.False(controller.DialogVisible);

		// A dialog that holds a finishing line: its lines, and advancing to it.
		Dialog dialog = new Dialog(first);
		Assert.Equal(3, dialog.DialogLines.Count);
		dialog.AdvanceDialog(end);
		// The dialog counts the three lines reachable from first. Advancing to a finishing line
		// leaves the choices null, not empty as after a plain childless line.
		Assert.Null(dialog.CurrentDialogLines);
	}
}
