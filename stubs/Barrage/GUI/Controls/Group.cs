// Stand-in for the Barrage engine: Barrage.GUI.Controls.Group and GroupControl (real: a group's
// entries, its focus moved up and down as its GroupConfiguration says, cancel raised to its handlers).
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Barrage.GUI.Controls
{
    /// <summary>An entry of a group (button, selector, custom entries); one of them has the focus.</summary>
    public class GroupControl : Control
    {
        public GroupControl(Layout layout) : base(layout) { }

        /// <summary>True while the entry has its group's focus and the group is the layout's focused group.</summary>
        public bool Focused
        {
            get { return Group != null && Group.Focused && Group.FocusedControl == this; }
        }

        /// <summary>A press to the left (false) or right (true) on the focused entry.</summary>
        internal virtual void Move(bool right) { }

        /// <summary>A press of A on the focused entry.</summary>
        internal virtual void Interact(PlayerIndex whoPressed) { }
    }

    /// <summary>A named list of entries with one focused entry.</summary>
    public class Group : Control
    {
        public const string Type = "Group";
        public override string ControlType { get { return Type; } }

        readonly List<GroupControl> controls = new List<GroupControl>();
        int focusedIndex = 0;
        GroupConfiguration configuration = new GroupConfiguration();

        public event GroupInteractionHandler OnCancel;

        public Group(Layout layout) : base(layout) { }

        public List<GroupControl> Controls { get { return controls; } }
        public GroupConfiguration Configuration { get { return configuration; } set { configuration = value ?? new GroupConfiguration(); } }
        public bool Focused { get { return layout == null || layout.FocusedGroup == this; } }

        public GroupControl FocusedControl
        {
            get { return focusedIndex >= 0 && focusedIndex < controls.Count ? controls[focusedIndex] : null; }
        }

        public void Add(GroupControl control)
        {
            controls.Add(control);
            control.Group = this;
        }

        public GroupControl GetControl(string id)
        {
            foreach (GroupControl c in controls)
                if (c.Id == id) return c;
            return null;
        }

        /// <summary>Takes the entry out; the focus stays on the entry that follows it (or the new last one).</summary>
        public bool Remove(GroupControl control)
        {
            int i = controls.IndexOf(control);
            if (i < 0) return false;
            controls.RemoveAt(i);
            if (i < focusedIndex || focusedIndex >= controls.Count) focusedIndex--;
            if (focusedIndex < 0) focusedIndex = 0;
            control.Group = null;
            control.Removed();
            return true;
        }

        /// <summary>Moves the focus one entry up (-1) or down (+1); true when it moved.</summary>
        public bool MoveFocus(int step)
        {
            if (controls.Count == 0) return false;
            int next = focusedIndex + step;
            if (next < 0 || next >= controls.Count)
            {
                if (!configuration.Wraps) return false;
                next = (next + controls.Count) % controls.Count;
            }
            if (next == focusedIndex) return false;
            focusedIndex = next;
            return true;
        }

        /// <summary>Raises OnCancel; true when a handler handled it.</summary>
        internal bool Cancel(PlayerIndex whoPressed)
        {
            if (OnCancel == null) return false;
            bool handled = false;
            foreach (GroupInteractionHandler h in OnCancel.GetInvocationList())
                handled |= h(this, whoPressed);
            return handled;
        }

        public override void Dispose()
        {
            foreach (GroupControl c in controls) c.Dispose();
        }
    }
}
