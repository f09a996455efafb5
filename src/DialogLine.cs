/*
 * Models one node of a branching conversation: each line has an owning speaker, its text and a
 * list of follow-up lines, so a dialog forms a tree reached from its first line. Speakers compare
 * by name. Lines compare by owner, by content and by whether they hold the same children list.
 */
using System.Collections.Generic;

public class DialogLine
{
    public class DialogLineOwner
    {
        public string Name;

        public DialogLineOwner(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// Owners are equal when their Name strings are equal, so two separately built owners with
        /// the same name match; the hash is built from Name alone, which keeps it consistent with
        /// that.
        /// </summary>
        public override bool Equals(object obj)
        {
            DialogLineOwner owner = obj as DialogLineOwner;
            if (owner == null)
            {
                return false;
            }
            return this.Name.Equals(owner.Name);
        }

        public override int GetHashCode()
        {
            return new { Name }.GetHashCode();
        }

        public override string ToString()
        {
            return this.Name;
        }
    }

    public DialogLine.DialogLineOwner Owner;
    public string Content;

    public virtual IList<DialogLine> Children { get; set; }

    public DialogLine(DialogLine.DialogLineOwner owner, string content)
    {
        this.Owner = owner;
        this.Content = content;
        this.Children = new List<DialogLine>();
    }

    /// <summary>
    /// Passing a null child leaves Children null rather than empty, which is why HasChildren checks
    /// for null before reading Count.
    /// </summary>
    public DialogLine(DialogLine.DialogLineOwner owner, string content, DialogLine child)
    {
        this.Owner = owner;
        this.Content = content;
        if (child != null)
        {
            List<DialogLine> children = new List<DialogLine>();
            children.Add(child);
            this.Children = children;
        }
    }

    public DialogLine(DialogLine.DialogLineOwner owner, string content, List<DialogLine> children)
    {
        this.Owner = owner;
        this.Content = content;
        this.Children = children;
    }


    public bool HasChildren()
    {
        return this.Children != null && this.Children.Count > 0;
    }

    /// <summary>
    /// For List&lt;T&gt;, object.Equals means the same list instance, so two lines with equal but
    /// separately built child lists are not equal; Owner and Content must be non-null on this side.
    /// </summary>
    public override bool Equals(object obj)
    {
        DialogLine line = obj as DialogLine;
        if (line == null) return false;

        return this.Owner.Equals(line.Owner) &&
                    this.Content.Equals(line.Content) &&
                    object.Equals(this.Children, line.Children);
    }

    public override int GetHashCode()
    {
        return new { Owner, Content, Children }.GetHashCode();
    }
}
