/*
 * Runs Laika's part of the Denial scene quest. On the player's first touch she freezes them and
 * fires a cannonball across herself. When it strikes, her parts are hidden and replaced by flung
 * physics copies, and a second later the quest moves to HitByCannonball and the player is
 * released. Bone pickups count toward BonesCollected, and HealLaika restores her and sets
 * LaikaHealed. Each stage writes DenialSceneController.State and toggles the controller's star
 * group.
 */
using UnityEngine;
using System.Collections;

public class Laika : MonoBehaviour {

	DenialSceneController denialSceneController;
	PlayerManager playerManager;

	Transform playerTR;
	GameObject cannonball;
	GameObject laikaTorso;
	GameObject laikaFrontLeftLeg;
	GameObject laikaFrontRightLeg;
	GameObject laikaRearLeftLeg;
	GameObject laikaRearRightLeg;

	/// <summary>
	/// Set on the first player touch and never cleared here, so only one cannonball is fired.
	/// </summary>
	bool hitByCannonball;
	int numberOfBonesPickedUp;

	GameObject starGroup;
	/// <summary>
	/// Prefabs for the cannonball and the flung body parts; each part prefab needs a Rigidbody2D, a
	/// CircleCollider2D and a Halo component.
	/// </summary>
	public GameObject Cannonball;
	public GameObject LaikaTorso;
	public GameObject LaikaFrontLeftLeg;
	public GameObject LaikaFrontRightLeg;
	public GameObject LaikaRearLeftLeg;
	public GameObject LaikaRearRightLeg;


	// Use this for initialization
	void Start () {
		denialSceneController = GameObject.Find("DenialScene").GetComponent<DenialSceneController>();
		playerManager = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerManager>();
		playerTR = GameObject.FindGameObjectWithTag(Tags.Player).GetComponent<Transform>();
		// The star group is shared with the scene controller; it is shown after the break-up and
		// hidden again once Laika is healed.
		starGroup = denialSceneController.StarGroup;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == Tags.Player)
		{
			if(!hitByCannonball)
			{
				this.hitByCannonball = true;
				this.playerManager.Freeze();
				// diff points from the player to Laika and is then rotated 90 degrees clockwise as
				// (y, -x); with the player directly to the left, (1, 0) becomes (0, -1).
				Vector3 diff = this.transform.position - this.playerTR.position;
				diff = new Vector3(diff.y, -diff.x, 0.0f);
				diff.Normalize();
				// The cannonball spawns 50 units along that perpendicular, which is below Laika in
				// the example.
				this.cannonball = (GameObject)Instantiate(this.Cannonball, this.transform.position + diff * 50.0f, Quaternion.identity);
				// The force points in the reverse direction, (0, 2000) in the example, so the ball
				// flies back across Laika; with identity rotation, relative force equals world
				// force.
				this.cannonball.GetComponent<Rigidbody2D>().AddRelativeForce(diff * -2000.0f);
			}
		}

		// A cannonball entering starts the break-up, independent of the player check above.
		if(other.tag == Tags.Cannonball)
		{
			this.StartCoroutine(Cannonballed());
		}
	}

	public void HealLaika()
	{
		// The coroutine is started by name, so it can also be stopped by name with StopCoroutine.
		this.StartCoroutine("LaikaHealer");
	}

	IEnumerator LaikaHealer()
	{
		GetComponent<ParticleSystem>().Emit(10);
		// Transform.Find locates child parts even while they are inactive, so they can be switched
		// back on here.
		this.transform.Find("Torso").gameObject.SetActive(true);
		this.transform.Find("FrontLeftLeg").gameObject.SetActive(true);
		this.transform.Find("FrontRightLeg").gameObject.SetActive(true);
		this.transform.Find("RearLeftLeg").gameObject.SetActive(true);
		this.transform.Find("RearRightLeg").gameObject.SetActive(true);

		// The two-second wait lets the particle burst play before the stars are hidden and the
		// quest state advances.
		yield return new WaitForSeconds(2);

		this.starGroup.SetActive(false);
		this.denialSceneController.State = DenialSceneController.QuestState.LaikaHealed;
	}

	IEnumerator Cannonballed()
	{
		// The short delay lets the ball visibly reach Laika before she breaks apart.
		yield return new WaitForSeconds(0.2f);
		GetComponent<ParticleSystem>().Emit(10);
		this.transform.Find("Torso").gameObject.SetActive(false);
		this.transform.Find("FrontLeftLeg").gameObject.SetActive(false);
		this.transform.Find("FrontRightLeg").gameObject.SetActive(false);
		this.transform.Find("RearLeftLeg").gameObject.SetActive(false);
		this.transform.Find("RearRightLeg").gameObject.SetActive(false);

		// Each copy gets a different force so the parts scatter in separate directions. Their
		// colliders and halos are off during the first second of flight. Halo is fetched by its
		// name string because Unity exposes no script type for it.
		this.laikaTorso = (GameObject)Instantiate(this.LaikaTorso, this.transform.position, Quaternion.identity);
		this.laikaTorso.GetComponent<Rigidbody2D>().AddRelativeForce(new Vector2(-4000.0f, 1000.0f));
		this.laikaTorso.GetComponent<CircleCollider2D>().enabled = false;
		(this.laikaTorso.GetComponent("Halo") as Behaviour).enabled = false;

		this.laikaFrontLeftLeg = (GameObject)Instantiate(this.LaikaFrontLeftLeg, this.transform.position, Quaternion.identity);
		this.laikaFrontLeftLeg.GetComponent<Rigidbody2D>().AddRelativeForce(new Vector2(3000.0f, -2000.0f));
		this.laikaFrontLeftLeg.GetComponent<CircleCollider2D>().enabled = false;
		(this.laikaFrontLeftLeg.GetComponent("Halo") as Behaviour).enabled = false;

		this.laikaFrontRightLeg = (GameObject)Instantiate(this.LaikaFrontRightLeg, this.transform.position, Quaternion.identity);
		this.laikaFrontRightLeg.GetComponent<Rigidbody2D>().AddRelativeForce(new Vector2(4000.0f, 4000.0f));
		this.laikaFrontRightLeg.GetComponent<CircleCollider2D>().enabled = false;
		(this.laikaFrontRightLeg.GetComponent("Halo") as Behaviour).enabled = false;

		this.laikaRearLeftLeg = (GameObject)Instantiate(this.LaikaRearLeftLeg, this.transform.position, Quaternion.identity);
		this.laikaRearLeftLeg.GetComponent<Rigidbody2D>().AddRelativeForce(new Vector2(1000.0f, 4000.0f));
		this.laikaRearLeftLeg.GetComponent<CircleCollider2D>().enabled = false;
		(this.laikaRearLeftLeg.GetComponent("Halo") as Behaviour).enabled = false;

		this.laikaRearRightLeg = (GameObject)Instantiate(this.LaikaRearRightLeg, this.transform.position, Quaternion.identity);
		this.laikaRearRightLeg.GetComponent<Rigidbody2D>().AddRelativeForce(new Vector2(-3000.0f, -3000.0f));
		this.laikaRearRightLeg.GetComponent<CircleCollider2D>().enabled = false;
		(this.laikaRearRightLeg.GetComponent("Halo") as Behaviour).enabled = false;

		yield return new WaitForSeconds(1);
		// After one second the quest advances, the player can move again, and the parts get their
		// colliders and halos back.
		this.denialSceneController.State = DenialSceneController.QuestState.HitByCannonball;
		playerManager.UnFreeze();
		this.starGroup.SetActive(true);
		this.laikaTorso.GetComponent<CircleCollider2D>().enabled = true;
		this.laikaFrontLeftLeg.GetComponent<CircleCollider2D>().enabled = true;
		this.laikaFrontRightLeg.GetComponent<CircleCollider2D>().enabled = true;
		this.laikaRearLeftLeg.GetComponent<CircleCollider2D>().enabled = true;
		this.laikaRearRightLeg.GetComponent<CircleCollider2D>().enabled = true;

		(this.laikaTorso.GetComponent("Halo") as Behaviour).enabled = true;
		(this.laikaFrontLeftLeg.GetComponent("Halo") as Behaviour).enabled = true;
		(this.laikaFrontRightLeg.GetComponent("Halo") as Behaviour).enabled = true;
		(this.laikaRearLeftLeg.GetComponent("Halo") as Behaviour).enabled = true;
		(this.laikaRearRightLeg.GetComponent("Halo") as Behaviour).enabled = true;

		yield return new WaitForSeconds(1);
		// The cannonball is kept for one more second before being destroyed.
		Destroy(this.cannonball);
	}

	public void BonePickedUp()
	{
		this.numberOfBonesPickedUp++;

		// Five bones complete this quest step; pickups past five set the same state again.
		if(this.numberOfBonesPickedUp >= 5)
		{
			this.denialSceneController.State = DenialSceneController.QuestState.BonesCollected;
		}
	}
}
