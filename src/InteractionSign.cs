/*
 * Forwards a mouse click on this sign to the Interact methods of the Player, DialogController and
 * AngerScene objects, found by name, in that order.
 */
using UnityEngine;

public class InteractionSign : MonoBehaviour {

    public void OnMouseDown()
    {
        Debug.Log("sdkjfb");
        // Each named object must exist in the loaded scene, because GameObject.Find returns null
        // when no object matches.
        GameObject.Find("Player").GetComponent<PlayerInteract>().Interact();
        GameObject.Find("DialogController").GetComponent<DialogController>().Interact();
        GameObject.Find("AngerScene").GetComponent<Anger.AngerSceneController>().Interact();
    }
}
