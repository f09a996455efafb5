/*
 * A dialog line that carries an extra value and never has children, so DialogController finishes
 * the dialog when it is chosen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Obsolete]
public class DialogFinishingLine : DialogLine {
	public object Value;

	public DialogFinishingLine(DialogLineOwner owner, string content, object value) : base(owner, content, (DialogLine)null) {
		this.Value = value;
	}

	// Children will always be null for DialogFinishingLine.
	public override IList<DialogLine> Children {
		get {
			return null;
		}
		set {
			if (value != null) {
				throw new System.ArgumentException("DialogFinishingLine is not allowed to have children.");
			}	
			base.Children = null;
		}
	}
}
