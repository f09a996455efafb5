/*
 * Pushes a 2D rigidbody along a chain of waypoint objects in order, then stops at the last one and
 * raises OnReachLastWaypoint. Start aims at the first waypoint. Update applies force along a fixed
 * direction until the body is within 0.1 units of the target. ReachedWaypoint then aims at the
 * next waypoint and keeps the current speed.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Transform))]
public class FollowWaypoints : MonoBehaviour {

    public   GameObject[]    Waypoints;
    public   float           MovementSpeed;

    private   Rigidbody2D    Rigidbody;
    private   Transform      Transform;
    private   Vector3        TargetPosition;
    private   Vector2        Direction;
    private   float          Distance;
    private   int            WaypointIndex;

    public    event Action   OnReachLastWaypoint;

	// Use this for initialization
	void Start () {
        this.Rigidbody      = this.gameObject.GetComponent<Rigidbody2D>();
        this.Transform      = this.gameObject.GetComponent<Transform>();
        Vector3 position    = this.gameObject.GetComponent<Transform>().position;

        // Waypoints must hold at least one entry; the first leg runs from wherever the object
        // starts.
        this.TargetPosition = this.Waypoints[0].GetComponent<Transform>().position;
        Vector3 diff        = this.TargetPosition - position;
        this.Direction      = new Vector2(diff.x, diff.y).normalized;
	}
	
	// Update is called once per frame
	void Update () {

        this.Distance = Vector3.Distance(this.Transform.position, this.TargetPosition);

	    // Force is added every frame, so the body keeps accelerating along Direction, scaled by
	    // MovementSpeed, until it is close enough.
	    if(this.Distance > 0.1)
        {
            this.Rigidbody.AddForce(this.MovementSpeed * this.Direction);
        }
        else
        {
            this.ReachedWaypoint(this.WaypointIndex);
        }
	}

    void ReachedWaypoint(int i)
    {
        // With three waypoints, reaching index 0 targets 1 and reaching 1 targets 2; reaching 2
        // fails the test 2 < 2 and ends the path.
        if(i < this.Waypoints.Length-1)
        {
            Vector3 position;
            Vector3 diff;
            // Later legs take their direction from waypoint i to waypoint i+1, not from the body's
            // actual position.
            position    = this.Waypoints[i].GetComponent<Transform>().position;
            this.TargetPosition = this.Waypoints[i+1].GetComponent<Transform>().position;
            diff        = this.TargetPosition - position;
            this.Direction      = new Vector2(diff.x, diff.y).normalized;
            // The existing speed is kept but turned onto the new leg, so the body does not keep
            // drifting along the old heading.
            this.Rigidbody.velocity = this.Rigidbody.velocity.magnitude * this.Direction;

            this.WaypointIndex++;
        }
        else
        {
            this.Rigidbody.velocity = new Vector2(0.0f, 0.0f);
            if(this.OnReachLastWaypoint != null)
            {
                this.OnReachLastWaypoint();
            }
            // Disabling the component stops Update, so ReachedWaypoint is not called again at the
            // last waypoint.
            this.enabled = false;
        }
    }

}
