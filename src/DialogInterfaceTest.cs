/*
 * Sets up a dialog controller at startup and gives the first NPC a dialog parsed from a text
 * asset. Both events forward subscriptions straight to that controller, so handlers can only be
 * added once Start has created it.
 */
using UnityEngine;
using System;

public class DialogInterfaceTest : MonoBehaviour
{
	public TextAsset DialogFile;
    public GameObject InteractionSign;
    public GameObject PlayerObject;
    public GameObject[] NPCObjects;
	private DialogController DialogController;

    public event System.Action OnDialogStart
    {
        add { DialogController.OnDialogStart += value; }
        remove { DialogController.OnDialogStart -= value; }
    }

    public event DialogLineChosenEvent OnDialogFinish
    {
        add { DialogController.OnDialogFinish += value; }
        remove { DialogController.OnDialogFinish -= value; }
    }

    // Use this for initialization
    void Start()
    {
        DialogController = gameObject.AddComponent<DialogController>();
        DialogController.Initialize(PlayerObject, NPCObjects, InteractionSign, 15);
        // Only the first entry of NPCObjects gets the dialog, so the array needs at least one
        // object with a Conversationalist.
        NPCObjects[0].GetComponent<Conversationalist>().Dialog = Dialog.Parse(DialogFile.text);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
