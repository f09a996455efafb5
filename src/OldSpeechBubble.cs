/*
 * A clickable speech bubble that holds one DialogLine and shows its Content in the child Text; a
 * click is passed, with this bubble, to the OldDialogController on the object tagged
 * DialogController.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Obsolete]
[RequireComponent(typeof(Text))]
public class OldSpeechBubble : MonoBehaviour
{
    private DialogLine _DialogLine;

    public DialogLine DialogLine
    {
        get { return _DialogLine; }
        set
        {
            // A null line clears the text, so an unused bubble shows nothing.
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

    /// <summary>
    /// OnMouseDown needs a collider on this object; the controller reads this bubble's DialogLine
    /// to learn which option was chosen.
    /// </summary>
    void OnMouseDown()
    {
        GameObject dialogContrHolder = GameObject.FindGameObjectWithTag(Tags.DialogController);
        dialogContrHolder.GetComponent<OldDialogController>().SpeechBubbleClicked(this.gameObject);
    }
}
