/*
 * Pulls its Rigidbody2D toward a target during physics steps. Beyond MaximumDistance it pushes
 * with Force toward the target, and within that distance it multiplies velocity by BrakingFactor
 * each step. For example, a BrakingFactor of 0.9 leaves about 35% of the speed after ten steps in
 * range.
 */
using UnityEngine;
 
[RequireComponent(typeof(Rigidbody2D))]
public class SmoothFollow : MonoBehaviour {

	public GameObject Target;
	public float MaximumDistance;
	public float BrakingFactor;
	public float Force = 1f;
	
	private Rigidbody2D Rigidbody;

	void Start () 
	{
		if (Target == null) {
			Debug.Log("Target is null, following player");
			Target = GameObject.Find("Player");
		}
		Rigidbody = gameObject.GetComponent<Rigidbody2D>();
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	void FixedUpdate ()
	{
		Vector3 targetPosition = Target.GetComponent<Transform>().position;
		Transform myTransform = gameObject.GetComponent<Transform>();
        Vector3 currentPosition = myTransform.position;

        float distance = Vector3.Distance(currentPosition, targetPosition);

        Vector3 forceDirection = (targetPosition - currentPosition).normalized;

		if (distance > MaximumDistance)
		{
			Rigidbody.AddForce(Force * forceDirection);
		}
		else
		{
			Rigidbody.velocity = BrakingFactor * Rigidbody.velocity;
		}
	}
}
