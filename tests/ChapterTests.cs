using System.Linq;
using Anger;
using UnityEngine;
using Xunit;

public class ChapterTests
{
	[Fact]
	public void DenialBreaksLaikaAndHealsHerThenOpensThePathToAnger()
	{
		Play.Chapter("Denial");
		DenialSceneController denial = Play.Find("DenialScene").GetComponent<DenialSceneController>();
		Play.Put(Play.Player, 0, 8);
		Assert.True(Play.Frozen);
		Assert.NotNull(Play.Find("Cannonball(Clone)"));
		Play.Run("wait 3");
		string[] parts = { "LaikaTorso(Clone)", "LaikaFrontLeftLeg(Clone)", "LaikaFrontRightLeg(Clone)", "LaikaRearLeftLeg(Clone)", "LaikaRearRightLeg(Clone)" };
		Assert.All(parts, p => Assert.True(Vector3.Distance(Play.Find(p).transform.position, new Vector3(0, 10)) > 5));
		Assert.False(Play.Find("Torso") != null);
		Assert.False(Play.Frozen);
		Assert.Equal(DenialSceneController.QuestState.HitByCannonball, denial.State);

		Play.Talk("Laika", "space", "space");
		Assert.Contains("Ugh.. Uh.. Sure, I will look for them.", Play.Bubbles);
		Play.Run("hold 1");
		Assert.Equal(DenialSceneController.QuestState.FirstDialogDone, denial.State);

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
}
