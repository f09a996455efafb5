/*
 * A clickable speech bubble that holds one DialogLine and shows its Content in the child Text;
 * clicks go to the DialogController found among its parents.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity raises OnMouseDown only for objects with a collider, which is why a 3D Collider is
/// required.
/// </summary>
[RequireComponent(typeof(Collider))]
public class SpeechBubble : MonoBehaviour
{
    private DialogLine _DialogLine;

    public DialogLine DialogLine
    {
        get { return _DialogLine; }
        set
        {
            if (value == null)
            {
                this.gameObject.GetComponentInChildren<Text>().text = null;
            }
            else
            {
                this.gameObject.GetComponentInChildren<Text>().text = value.Content;
            }
            this._DialogLine = value;
        }
    }

    void Start()
    {
    }

    void Update()
    {
    }

    void OnMouseDown()
    {
        // The bubble must sit beneath a DialogController in the hierarchy, and its own game object
        // is passed along with the click.
        this.gameObject.GetComponentInParent<DialogController>().SpeechBubbleClicked(this.gameObject);
    }
}
