/*
 * A collectable memory: when the player touches it, the GrowingTree's TreeInteraction is told and
 * this object is deactivated so it cannot be collected twice.
 */
using UnityEngine;

public class Memory : MonoBehaviour {

    TreeInteraction treeInteraction;
	// Use this for initialization
	void Start () {
        treeInteraction = GameObject.Find("GrowingTree").GetComponent<TreeInteraction>();
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == Tags.Player)
        {
            treeInteraction.MemoryPickedUp();
            gameObject.SetActive(false);

        }
    }
}
