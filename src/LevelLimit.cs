/*
 * Acts as an invisible edge of the level: a player entering this trigger is moved one unit back
 * inward, in the direction set by the Limit chosen for this edge.
 */
using UnityEngine;

public class LevelLimit : MonoBehaviour {

    public enum Limits { Top, Bottom, Left, Right}

    public Limits Limit;
    float pushAmountX;
    float pushAmountY;
	// Use this for initialization
	void Start () {
        // Each limit sets one axis and leaves the other at 0; a Left edge gives (1, 0), which
        // moves the player one unit to the right.
        if(Limit == Limits.Top)
        {
            pushAmountY = -1;
        }
        if (Limit == Limits.Bottom)
        {
            pushAmountY = 1;
        }
        if (Limit == Limits.Left)
        {
            pushAmountX = 1;
        }
        if (Limit == Limits.Right)
        {
            pushAmountX = -1;
        }
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == Tags.Player)
        {
            // Assigning a Vector2 sets the player's z position to 0.
            other.transform.position = new Vector2(other.transform.position.x + pushAmountX, other.transform.position.y + pushAmountY);
        }
    }
}
