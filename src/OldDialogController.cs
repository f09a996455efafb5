/*
 * Runs a branching conversation between the player and one other speaker, using speech bubbles
 * that follow them on screen. Setting Dialog resets to its first line in the other speaker's
 * bubble. Each bubble click calls SpeechBubbleClicked, which either shows the clicked line's
 * children or, at a leaf, closes the dialog. The first child's owner name decides who speaks next:
 * the player gets one bubble per option, and the other speaker gets one bubble.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

[Obsolete]
public class OldDialogController : MonoBehaviour
{
    public enum ActiveSpeaker { Player, Other }

    /// <summary>
    /// Receives the Value of the final line when it is a DialogFinishingLine, and null otherwise or
    /// when the dialog is hidden.
    /// </summary>
    public delegate void DialogFinished(object o);

    public string PlayerName;
    /// <summary>
    /// Player option bubbles and their offsets pair up by index.
    /// </summary>
    public GameObject[] PlayerSpeechBubbles;
    public Vector2[] PlayerSpeechBubbleOffsets;

    public string OtherSpeakerName;
    public GameObject OtherSpeechBubble;
    public Vector2 OtherSpeakerSpeechBubbleOffset;

    private Dialog _Dialog;
    private IList<DialogLine> _CurrentDialogLines;

    private Transform PlayerTransform;
    private GameObject _OtherSpeaker;
    private Transform OtherSpeakerTransform;

    private ActiveSpeaker CurrentlyActiveSpeaker;

    private bool _DialogVisible;

    public event Action OnDialogStart;
    public event DialogFinished OnDialogFinish;

    /// <summary>
    /// Caches the speaker's Transform so bubble positioning does not look it up every frame.
    /// </summary>
    public GameObject OtherSpeaker
    {
        get { return _OtherSpeaker; }
        set
        {
            _OtherSpeaker = value;
            if (value != null)
            {
                OtherSpeakerTransform = value.GetComponent<Transform>();
            }
            else
            {
                OtherSpeakerTransform = null;
            }
        }
    }
    public Dialog Dialog
    {
        get { return _Dialog; }
        // Assigning restarts the conversation: the other speaker becomes active and its bubble
        // shows the dialog's first line, with all player bubbles hidden.
        set
        {
            this._Dialog = value;
            this.CurrentlyActiveSpeaker = ActiveSpeaker.Other;
            this.SetSpeechBubbleActiveStatuses(false, true);
            List<DialogLine> firstLine = new List<DialogLine>();
            firstLine.Add(this.Dialog.FirstDialogLine);
            this.SelectDialogLines(firstLine);
            this.OtherSpeechBubble.GetComponentInChildren<Text>().text = this.CurrentDialogLines[0].Content;
            this.OtherSpeechBubble.GetComponent<OldSpeechBubble>().DialogLine = this.CurrentDialogLines[0];
        }
    }
    public bool DialogVisible { get { return _DialogVisible; } }
    private IList<DialogLine> CurrentDialogLines { get { return _CurrentDialogLines; } }

    public void ShowDialog()
    {
        // Assigning Dialog to itself reruns the setter, which resets the conversation to its first
        // line.
        this.Dialog = this.Dialog;
        this.SetSpeechBubbleActiveStatuses(false, true);
        this._DialogVisible = true;
        if (this.OnDialogStart != null)
        {
            this.OnDialogStart();
        }
    }

    public void HideDialog()
    {
        this._DialogVisible = false;
        this.SetSpeechBubbleActiveStatuses(false, false);
        if (this.OnDialogFinish != null)
        {
            this.OnDialogFinish(null);
        }
    }

    public void SpeechBubbleClicked(GameObject sender)
    {
        // The bubble's DialogLine tells which option was clicked, so the sender must carry an
        // OldSpeechBubble.
        DialogLine selectedLine = sender.GetComponent<OldSpeechBubble>().DialogLine;

        if (selectedLine.HasChildren())
        {
            // The children become the current lines; the speaker check then shows either the
            // player's option bubbles or the other speaker's bubble.
            this.SelectDialogLines(selectedLine.Children);
            this.CheckAndSwitchActiveSpeaker();
            if (this.CurrentlyActiveSpeaker == ActiveSpeaker.Player)
            {
                // Each option goes to the bubble with the same index, so there must be at least as
                // many PlayerSpeechBubbles as options.
                for (int i = 0; i < this.CurrentDialogLines.Count; ++i)
                {
                    this.PlayerSpeechBubbles[i].GetComponent<OldSpeechBubble>().DialogLine = this.CurrentDialogLines[i];
                }
            }
            else
            {
                // The other speaker only ever says the first child line.
                this.OtherSpeechBubble.GetComponent<OldSpeechBubble>().DialogLine = this.CurrentDialogLines[0];
            }
        }
        else
        {
            // A line with no children ends the dialog: all bubbles are hidden before listeners are
            // told.
            this.SetSpeechBubbleActiveStatuses(false, false);
            if (this.OnDialogFinish != null)
            {
                DialogFinishingLine finish = selectedLine as DialogFinishingLine;
                if (finish != null)
                {
                    this.OnDialogFinish(finish.Value);
                }
                else
                {
                    this.OnDialogFinish(null);
                }
            }
        }
    }

    void Start()
    {
        this.PlayerTransform = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void Update()
    {
        if (this.DialogVisible)
        {
            this.UpdateSpeechBubblePositions();
        }
    }

    void UpdateSpeechBubblePositions()
    {
        // The loop stops at the shorter of the bubble and offset arrays, so a bubble without an
        // offset is not moved.
        for (int i = 0; i < this.PlayerSpeechBubbles.Length && i < this.PlayerSpeechBubbleOffsets.Length; ++i)
        {
            if (this.PlayerSpeechBubbles[i] != null && this.PlayerTransform != null)
            {
                this.UpdateSpeechBubblePosition(this.PlayerSpeechBubbles[i], this.PlayerTransform.position, this.PlayerSpeechBubbleOffsets[i]);
            }
        }

        if (this.OtherSpeechBubble != null)
        {
            // OtherSpeaker must be set before the dialog becomes visible, because its cached
            // Transform is read here.
            this.UpdateSpeechBubblePosition(this.OtherSpeechBubble, this.OtherSpeakerTransform.position, this.OtherSpeakerSpeechBubbleOffset);
        }
    }

    void UpdateSpeechBubblePosition(GameObject speechBubble, Vector3 objectPosition, Vector2 offset)
    {
        // Only x and y follow the speaker; the bubble keeps its own z.
        speechBubble.transform.position = new Vector3(objectPosition.x + offset.x,
                                            objectPosition.y + offset.y,
                                            speechBubble.transform.position.z);
    }

    private void CheckAndSwitchActiveSpeaker()
    {
        // Speakers are matched by comparing the name string with PlayerName, not by comparing
        // owner objects.
        if (this.CurrentDialogLines[0].Owner.Name.Equals(this.PlayerName))
        {
            this.SetSpeechBubbleActiveStatuses(true, false, this.CurrentDialogLines.Count);
            this.CurrentlyActiveSpeaker = ActiveSpeaker.Player;
        }
        else
        {
            this.SetSpeechBubbleActiveStatuses(false, true);
            this.CurrentlyActiveSpeaker = ActiveSpeaker.Other;
        }
    }

    /// <summary>
    /// When player is true, only the first lines bubbles are switched on, and bubbles past that
    /// count keep their state; when false, every player bubble is switched off. The other speaker's
    /// bubble is always set to other.
    /// </summary>
    private void SetSpeechBubbleActiveStatuses(bool player, bool other, int lines = 1)
    {
        if (player)
        {
            for (int i = 0; i < this.PlayerSpeechBubbles.Length && i < lines; ++i)
            {
                this.PlayerSpeechBubbles[i].SetActive(true);
            }
        }
        else
        {
            foreach (GameObject item in this.PlayerSpeechBubbles)
            {
                item.SetActive(player);
            }
        }

        this.OtherSpeechBubble.SetActive(other);
    }

    private void SelectDialogLines(IList<DialogLine> lines)
    {
        this._CurrentDialogLines = lines;
    }
}
