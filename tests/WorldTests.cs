/*
 * Plays the Denial and DialogInterfaceTest chapters to check flight, turning and camera zoom, the
 * play area's limits, interaction range, the parallax star field, a star path, and the follower
 * and waypoint behaviours. Interactables, followers and a backdrop are built at run time, and
 * turning is measured through Heading.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
	/// <summary>
	/// Gives the angle of the player's local up from world up in degrees, counterclockwise
	/// positive. Facing up gives 0, facing right gives Atan2(-1, 0) = -90, and facing left gives
	/// +90.
	/// </summary>
	static float Heading { get { Vector3 up = Play.Player.transform.rotation * Vector3.up; return Mathf.Atan2(-up.x, up.y) * Mathf.Rad2Deg; } }

	[Fact]
	public void ThePlayerFliesAndTurnsWithKeysOrTheMouseAndTheCameraFollowsAndZooms()
	{
		Play.Chapter("DialogInterfaceTest");
		Camera camera = Play.Find("Main Camera").GetComponent<Camera>();
		Play.Player.transform.rotation = Quaternion.Euler(0, 0, 180);
		// After the 180° turn the player faces down, and holding up carries it below -40. The
		// camera stays centred on the player and widens to nearly 25, then eases back to 20 after
		// ten idle seconds.
		Play.Run("hold up 150");
		Assert.True(Play.Player.transform.position.y < -40);
		Assert.InRange(camera.orthographicSize, 24.9f, 25);
		Assert.Equal((Vector2)Play.Player.transform.position, (Vector2)camera.transform.position);
		Play.Run("wait 10");
		Assert.InRange(camera.orthographicSize, 20, 20.1f);
		Play.Player.transform.rotation = Quaternion.identity;
		// Key a turns the heading positive and right turns it negative.
		Play.Run("hold a 25");
		Assert.True(Heading > 5);
		Play.Run("hold right 80");
		Assert.True(Heading < -5);

		Play.Player.GetComponent<PlayerManager>().Freeze();
		Vector3 before = Play.Player.transform.position;
		Play.Run("wait 2", "hold w d 20");
		Assert.True(Vector3.Distance(before, Play.Player.transform.position) < 1);
		Play.Player.GetComponent<PlayerManager>().UnFreeze();

		Play.Put(Play.Player, 0, -10);
		Play.Player.transform.rotation = Quaternion.identity;
		Play.Run("hold escape", "click SettingsButton", "click MouseControlButton", "click BackButton", "click ResumeButton");
		// After one step of mouse control, holding the button with the cursor at (812, 384) is
		// expected to end near heading -90 with x past 5. The next step ends within a degree of 0.
		Play.Run("mouse 812 384", "hold mouse0 100");
		Assert.InRange(Heading, -91, -85);
		Assert.True(Play.Player.transform.position.x > 5);
		Play.Run("hold escape", "click SettingsButton", "click MouseControlButton", "click BackButton", "click ResumeButton");
		Play.Run("mouse 150 300", "hold mouse0 150");
		Assert.InRange(Heading, -1, 1);

		Play.Chapter("Denial");
		Play.Put(Play.Player, -38, 0);
		// A placement at -39.5 is pushed back to -38.5 within the frame Put runs.
		Play.Put(Play.Player, -39.5f, 0);
		Assert.Equal(-38.5f, Play.Player.transform.position.x, 2);
		// At full speed into RightLimit, and into its corner with TopLimit.
		foreach (float heading in new[] { -90f, -45f })
		{
			// Each run restarts at the origin with no velocity. After 200 frames of thrust, x must
			// be in 30 to 40 and y in -1 to 40.
			Play.Put(Play.Player, 0, 0);
			Play.Player.transform.rotation = Quaternion.Euler(0, 0, heading);
			Play.Run("hold w 200");
			Assert.InRange(Play.Player.transform.position.x, 30, 40);
			Assert.InRange(Play.Player.transform.position.y, -1, 40);
		}
		Play.NoErrors();
	}

	/// <summary>
	/// Builds a tagged interactable at (x, -25) with a radius 3 circle collider, a body and a child
	/// sign. T is added last so that, when Unity wakes it during AddComponent, the collider, body
	/// and sign already exist.
	/// </summary>
	static GameObject Usable<T>(string name, float x) where T : Component
	{
		GameObject thing = new GameObject(name) { tag = "Interactable" };
		thing.transform.position = new Vector3(x, -25, 0);
		thing.AddComponent<CircleCollider2D>().radius = 3;
		thing.AddComponent<Rigidbody2D>();
		new GameObject("InteractionSign").transform.parent = thing.transform;
		thing.AddComponent<T>();
		return thing;
	}

	[Fact]
	public void OnlyTheNearestThingInReachShowsItsSignAndIsUsed()
	{
		Play.Chapter("Denial");
		GameObject sphere = Usable<SphereInteraction>("Sphere", 3), moon = Usable<MoonInteraction>("Moon", -3.5f);
		Play.Run("wait 0.1");
		// Only the sphere's sign shows; the paths use GameObject.Find's Parent/Child form.
		Assert.Equal(new[] { "Sphere/InteractionSign" }, new[] { "Sphere/InteractionSign", "Moon/InteractionSign" }.Where(s => Play.Find(s) != null));
		Play.Player.GetComponent<PlayerManager>().Freeze();
		Play.Run("wait 0.1");
		// A frozen player hides the sign, and Space then leaves the sphere still.
		Assert.Null(Play.Find("Sphere/InteractionSign"));
		Play.Run("hold space");
		Assert.Equal(0, sphere.GetComponent<Rigidbody2D>().velocity.magnitude);
		Play.Player.GetComponent<PlayerManager>().UnFreeze();
		Play.Run("hold space");
		// Unfrozen, Space launches the sphere at (40, 0). A second later the sphere is out of
		// reach, so the moon shows its sign, and Space deactivates it.
		Assert.Equal(new Vector2(40, 0), sphere.GetComponent<Rigidbody2D>().velocity);
		Play.Run("wait 1");
		Assert.Null(Play.Find("Sphere/InteractionSign"));
		Assert.NotNull(Play.Find("Moon/InteractionSign"));
		Play.Run("hold space");
		Assert.False(moon.activeSelf);
		Play.NoErrors();
	}

	[Fact]
	public void TheStarFieldMovesAgainstThePlayerWrapsAroundAndLightsATouchedStar()
	{
		Play.Chapter("Denial");
		GameObject field = Play.Find("DenialScene/StarField");
		Assert.Equal(50, field.transform.Cast<Transform>().Count(t => t.GetComponent<ParallaxStar>() != null));
		ParallaxMist[] mists = field.transform.Cast<Transform>().Select(t => t.GetComponent<ParallaxMist>()).Where(m => m != null).ToArray();
		Assert.Equal(7, mists.Length);
		foreach (ParallaxMist mist in mists)
		{
			Color c = mist.GetComponent<SpriteRenderer>().color;
			Assert.InRange(c.r, 0.1f, 0.5f);
			Assert.InRange(c.a, 0.3f, 0.5f);
			Assert.InRange(mist.transform.localScale.x, 8, 10);
		}
		Transform[] stars = field.transform.Cast<Transform>().Where(t => t.GetComponent<ParallaxStar>() != null).ToArray();
		float[] xs = stars.Select(s => s.localPosition.x).ToArray();
		Play.Put(Play.Player, 1, -25);
		Play.Run("wait 0.02");
		// After one frame with the player at x 1, each star has moved left by more than 0.04 or
		// wrapped over 70 to the right. The field itself follows to x 1.
		Assert.All(stars.Select((s, i) => xs[i] - s.localPosition.x), moved => Assert.True(moved > 0.04f || moved < -70));
		Assert.Equal(1, field.transform.position.x);
		Play.Put(Play.Player, 300, 75);
		Play.Run("wait 0.5");
		// After a far jump, wrapping keeps each star within ±40 by ±25 of the field.
		Assert.All(stars, s => Assert.True(System.Math.Abs(s.localPosition.x) <= 40 && System.Math.Abs(s.localPosition.y) <= 25));

		Transform star = stars[0];
		Vector3 scale = star.localScale;
		// A touched star turns yellow at 1.5 times its scale and is back to white and its own
		// scale once the player is 30 away.
		Play.Put(Play.Player, star.position.x, star.position.y);
		Assert.Equal(Color.yellow, star.GetComponent<SpriteRenderer>().color);
		Assert.Equal(scale.x * 1.5f, star.localScale.x, 3);
		Play.Put(Play.Player, star.position.x + 30, star.position.y);
		Assert.Equal(Color.white, star.GetComponent<SpriteRenderer>().color);
		Assert.Equal(scale.x, star.localScale.x, 3);

		GameObject backdrop = new GameObject("Backdrop");
		Renderer picture = backdrop.AddComponent<Renderer>();
		picture.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(0.25f, 0));
		ParallaxScroll scroll = backdrop.AddComponent<ParallaxScroll>();
		scroll.scrollSpeed = 0.01f;
		Play.Put(Play.Player, 150, 20);
		// The expected offsets equal the player position times scrollSpeed with the whole part
		// dropped: 150 × 0.01 = 1.5 gives 0.5, and 20 × 0.01 = 0.2. The 0.25 set beforehand is not
		// added, and disabling restores it.
		Assert.Equal(0.5f, picture.sharedMaterial.GetTextureOffset("_MainTex").x, 3);
		Assert.Equal(0.2f, picture.sharedMaterial.GetTextureOffset("_MainTex").y, 3);
		scroll.enabled = false;
		Assert.Equal(0.25f, picture.sharedMaterial.GetTextureOffset("_MainTex").x);
		Play.NoErrors();
	}

	[Fact]
	public void APathsGlowsComeOnOneByOneAndATouchedStarChimesYellow()
	{
		Play.Chapter("Denial");
		GameObject path = Play.Find("DenialScene").GetComponent<DenialSceneController>().StarGroup;
		Renderer[] glows = path.transform.Cast<Transform>().Select(s => s.Find("Sphere").GetComponent<Renderer>()).ToArray();
		Assert.DoesNotContain(glows, g => g.enabled);
		// Activating the group lights the glows one at a time: the first by 0.1 s and the second
		// by 0.6 s, with the third still off.
		path.SetActive(true);
		Play.Run("wait 0.1");
		Assert.Equal(new[] { true, false, false }, glows.Select(g => g.enabled));
		Play.Run("wait 0.5");
		Assert.Equal(new[] { true, true, false }, glows.Select(g => g.enabled));
		Transform star = path.transform.Find("Star2");
		Play.Put(Play.Player, star.position.x, star.position.y);
		// Touching Star2 colours its sprite yellow and plays exactly one one-shot, taken from the
		// star's own clips.
		Assert.Equal(new Color(1, 1, 0, 1), star.Find("Sprite").GetComponent<SpriteRenderer>().color);
		Assert.Contains(star.GetComponent<AudioSource>().OneShots.Single(), star.GetComponent<Star>().audioClips);
		Play.NoErrors();
	}

	[Fact]
	public void FollowersArePulledBeyondTheirDistanceBrakedWithinAndWalkTheirWaypoints()
	{
		Play.Chapter("Denial");
		GameObject follower = new GameObject("Follower");
		follower.transform.position = new Vector3(20, -25, 0);
		Rigidbody2D body = follower.AddComponent<Rigidbody2D>();
		SmoothFollow follow = follower.AddComponent<SmoothFollow>();
		follow.MaximumDistance = 5;
		follow.BrakingFactor = 0.5f;
		follow.Force = 10;
		Play.Run("wait 1");
		// The follower takes the player as its target by itself and is pulled toward it.
		Assert.Same(Play.Player, follow.Target);
		Assert.True(body.velocity.x < -1);
		Play.Put(follower, 3, -25);
		body.velocity = new Vector2(4, 0);
		Play.Run("wait 0.02");
		// Within reach, one 0.02 s step brakes a velocity of 4 to below 2.
		Assert.True(body.velocity.x < 2);

		GameObject walker = new GameObject("Walker");
		walker.transform.position = new Vector3(0, 50, 0);
		walker.AddComponent<Rigidbody2D>().drag = 4;
		FollowWaypoints walk = walker.AddComponent<FollowWaypoints>();
		walk.MovementSpeed = 10;
		walk.Waypoints = new[] { new GameObject("A"), new GameObject("B") };
		walk.Waypoints[0].transform.position = new Vector3(5, 50, 0);
		walk.Waypoints[1].transform.position = new Vector3(10, 51, 0);
		int reached = 0;
		walk.OnReachLastWaypoint += () => reached++;
		Play.Run("wait 2.5");
		Vector2 heading = walker.GetComponent<Rigidbody2D>().velocity.normalized;
		// By 2.5 s the walker heads from A (5,50) toward B (10,51). That direction is (5,1)/√26,
		// whose y is 1/√26 ≈ 0.196.
		Assert.Equal(0.196f, heading.y, 2);
		Play.Run("wait 5");
		// Reaching the last waypoint fires the event once and disables the walker, leaving it
		// within 0.1 of B.
		Assert.Equal(1, reached);
		Assert.False(walk.enabled);
		Assert.True(Vector3.Distance(walker.transform.position, new Vector3(10, 51, 0)) < 0.1f);
		Play.NoErrors();
	}
}
