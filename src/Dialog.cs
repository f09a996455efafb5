using UnityEngine; 
using System.Collections.Generic;
using System;

/// <summary>
/// A tree of DialogLines that starts at FirstDialogLine. CurrentDialogLines holds the lines that
/// can be chosen next.
/// </summary>
public class Dialog {

	// The first line of this dialog.
	public DialogLine FirstDialogLine;

	// The current lines to choose from.
	private IList<DialogLine> _CurrentDialogLines;
	// The current line selected, i.e. the one that will be played/shown next.
	private DialogLine _SelectedDialogLine;

	// Constructor for the dialog. This first line in the dialog sequence is required for instantiation.
	// The static Parse method is an easy way to create dialogs, otherwise they are painful to create.
	public Dialog(DialogLine firstLine) {
		FirstDialogLine = firstLine;
		SelectCurrentDialogLines(firstLine);
	}

	// Gets a list of all dialog lines that might be encountered in this dialog.
	public IList<DialogLine> DialogLines {
		get { 
			IList<DialogLine> results = new List<DialogLine>();
			Search(FirstDialogLine, results);
			return results;
		}
	}

	public DialogLine SelectedDialogLine {
		get {
			return this._SelectedDialogLine;
		}
		set {
			this._SelectedDialogLine = value;
		}
	}

	// Gets the child lines of the line that was last selected.
	public IList<DialogLine> CurrentDialogLines {
		get {
			return this._CurrentDialogLines;
		}
	}

	// Gets a list of all the dialog line owners in this dialog object.
	public IList<DialogLine.DialogLineOwner> Owners {
		get { 
			IList<DialogLine> allDialogLines = this.DialogLines;
			IList<DialogLine.DialogLineOwner> owners = new List<DialogLine.DialogLineOwner>();

			foreach (DialogLine dialogLine in allDialogLines) {
				DialogLine.DialogLineOwner dialogLineOwner = dialogLine.Owner;
				if (!owners.Contains(dialogLineOwner)) {
					owners.Add (dialogLineOwner);
				}
			}

			return owners;
		}
	}

	// Searches through the DialogLineChildren of the current lines to find all possible dialog lines.
	private void Search(DialogLine line, ICollection<DialogLine> handledLines) {
		if (!handledLines.Contains(line)) {
			// Marked before its children, so a link back to an earlier line ends the search.
			handledLines.Add(line);
			if (line.HasChildren()) {
				foreach (DialogLine childLine in line.Children) {
					Search(childLine, handledLines);
				}
			}
		}
	}

	// Advances the dialog to the children of the selected line.
	public void AdvanceDialog()
	{
		SelectCurrentDialogLines(SelectedDialogLine);
	}

	// Advances the dialog to the next set of lines. If a dialog line is provided, ensures that it is one of the possible
	// currentlines to choose from.
	public void AdvanceDialog(DialogLine line) {
		// Only one of the current choices may be picked. Any other line throws.
		if (!CurrentDialogLines.Contains(line))
		{
			throw new ArgumentException();
		}

		SelectCurrentDialogLines(line);
	}

	// Sets the current lines to the children of the line provided.
	protected void SelectCurrentDialogLines(DialogLine line) {
		// A line without children leaves the current lines null.
		this._CurrentDialogLines = line.Children;
	}

	// Parses the dialog file format.
	public static Dialog Parse(string dialogString) {
		// Split on Windows, Linux and old Mac line endings to get back lines.
		string[] lines = dialogString.Split (new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);
		string line;
		int i = 0;
		bool foundLine;       

		// assume first line contains owners
		IDictionary<String, DialogLine.DialogLineOwner> owners = new Dictionary<String, DialogLine.DialogLineOwner>();
		while (i < lines.Length) {
			line = StringUtilities.GetStringBeforeComment (lines[i++]);
			// Blank or comment-only lines before the owner list are skipped. Only the first line
			// with content is read as owners.
			if (line != null && line.Length > 0) {
				string[] currentOwners = line.Split(',');
				foreach (string owner in currentOwners) {
					string trimmedOwner = owner.Trim();
					if (!owners.ContainsKey(trimmedOwner)) {
						owners.Add (trimmedOwner, new DialogLine.DialogLineOwner (trimmedOwner));
					}
				}

				break;
			}
		}

		// create lines
		IList<DialogLine> linesArray = new List<DialogLine>();
		foundLine = false;
		while (i < lines.Length) {
			line = StringUtilities.GetStringBeforeComment (lines[i++]);
			if (line != null && line.Length > 0) {
				// parse line with index and format <Owner>: <Content>
				int colonIndex = line.IndexOf (':');
				// A line with content but no colon ends the line block, and is read again as a link.
				if (colonIndex < 0) {
					i--;
					break;
				}

				foundLine = true;
				// Throws if the owner was not listed in the owner line.
				DialogLine.DialogLineOwner lineOwner = owners [line.Substring (0, colonIndex).Trim ()];
				// Line indices count from 0 in the order lines appear, so "0 -> 1,2" links the
				// first line to the second and third.
				linesArray.Add (new DialogLine (lineOwner, line.Substring (colonIndex + 1).Trim ()));
			}
			else if (foundLine) {
				break;
			}
		}

		// connect lines
		foundLine = false;
		while (i < lines.Length) {
			line = StringUtilities.GetStringBeforeComment (lines[i++]);
			// A null result ends link parsing.
			if (line == null) {
				break;
			}
			else if (line.Length > 0) {
				foundLine = true;
				// parse line with index, arrow and children indices comma by comma
				string arrow = "->";
				int arrowIndex = line.IndexOf (arrow);
				if (arrowIndex < 0) {
					break;
				}

				// int.Parse throws on text that is not a number. An index outside the lines read
				// throws too.
				int indexLineIndex = int.Parse (line.Substring (0, arrowIndex).Trim ());
				string[] childrenLineIndices = line.Substring (arrowIndex + arrow.Length).Split (',');
				List<DialogLine> children = new List<DialogLine> ();
				foreach (string indexString in childrenLineIndices) {
					int lineIndex = int.Parse (indexString);
					children.Add (linesArray [lineIndex]);
				}

				// A later link for the same index replaces the earlier children.
				linesArray [indexLineIndex].Children = children;
			}
			else if (foundLine) {
				break;
			}
		}

		// return dialog starting with first line
		Dialog dialog = null;
		if (linesArray.Count > 0) {
			dialog = new Dialog(linesArray[0]);
		}
		return dialog;
	}
}
