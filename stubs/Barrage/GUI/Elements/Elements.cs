// Stand-in for the Barrage engine: Barrage.GUI.Elements, the nodes that show a layout (real: the
// layout's node tree as its template makes it, entries stacked in their group, the focused entry marked
// "> " on the console screen, an open dialog shown last; drawing is plain).
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Barrage.GUI.Controls;
using Barrage.GUI.Controls.GroupControls;

namespace Barrage.GUI.Elements
{
    /// <summary>The node a template makes for a group entry.</summary>
    public interface GroupControlElement
    {
        Barrage.Element Element { get; }
        /// <summary>Height of the entry's row in its group.</summary>
        float Height { get; }
    }

    /// <summary>The root node of a layout: title, groups, controls, and the open dialog.</summary>
    public class LayoutElement : Node
    {
        readonly Layout layout;

        public LayoutElement(Layout layout)
        {
            this.layout = layout;
        }

        internal void AddGroup(Group group)
        {
            GroupNode node = layout.Template.CreateGroup(group);
            foreach (GroupControl c in group.Controls)
                node.AddEntry(c, layout.Template.CreateGroupControl(c, group));
            addElement(node);
        }

        internal void AddControl(Control control)
        {
            Element e = layout.Template.CreateControl(control);
            if (e == null) return;
            addElement(e);
            control.OnRemoved += c => { if (e.Parent == this) removeElement(e); };
        }

        internal override void DescribeScreen(List<string> lines)
        {
            base.DescribeScreen(lines);
            layout.DescribeDialog(lines);
        }
    }

    /// <summary>The node of a group: its entries stacked from the top (or around the middle).</summary>
    public class GroupNode : Node
    {
        public enum VerticalLayout { Top, Middle }

        class Entry
        {
            public GroupControl Control;
            public GroupControlElement Element;
        }

        readonly List<Entry> entries = new List<Entry>();

        public VerticalLayout VerticalMode { get; set; } = VerticalLayout.Top;

        public GroupNode(Group group)
        {
        }

        internal void AddEntry(GroupControl control, GroupControlElement element)
        {
            if (element == null) return;
            Entry entry = new Entry { Control = control, Element = element };
            entries.Add(entry);
            addElement(element.Element);
            control.OnRemoved += c =>
            {
                entries.Remove(entry);
                if (element.Element.Parent == this) removeElement(element.Element);
            };
        }

        protected override void DoUpdate()
        {
            // Stacks the rows downwards; Middle centres the stack on the node.
            float total = 0;
            foreach (Entry e in entries) total += e.Element.Height;
            float y = VerticalMode == VerticalLayout.Middle ? total / 2 : 0;
            foreach (Entry e in entries)
            {
                Vector3 t = e.Element.Element.Motion.Translation;
                e.Element.Element.Motion.Translation = new Vector3(t.X, y, t.Z);
                y -= e.Element.Height;
            }
            base.DoUpdate();
        }

        /// <summary>Each entry's texts, its first line marked "> " when it has the focus ("  " else).</summary>
        internal override void DescribeScreen(List<string> lines)
        {
            foreach (Entry e in entries.ToArray())
            {
                Element el = e.Element.Element;
                if (!el.Visible) continue;
                List<string> own = new List<string>();
                el.DescribeScreen(own);
                if (own.Count == 0)
                {
                    Button b = e.Control as Button;
                    if (b != null) own.Add(b.Text);
                }
                for (int i = 0; i < own.Count; i++)
                    lines.Add((i == 0 && e.Control.Focused ? "> " : "  ") + own[i]);
            }
        }
    }

    /// <summary>A plain node for a control: it shows the control's own texts (template controls).</summary>
    public class ControlNode : Node
    {
        readonly Control control;

        public ControlNode(Control control)
        {
            this.control = control;
        }

        internal override void DescribeScreen(List<string> lines)
        {
            control.DescribeScreen(lines);
            base.DescribeScreen(lines);
        }
    }

    /// <summary>A plain node for a button or selector ("Text" or "Text: < value >").</summary>
    public class ButtonNode : Node, GroupControlElement
    {
        readonly Button button;

        public ButtonNode(Button button)
        {
            this.button = button;
        }

        public Element Element { get { return this; } }
        public float Height { get { return 64; } }

        internal override void DescribeScreen(List<string> lines)
        {
            Selector s = button as Selector;
            if (s == null) lines.Add(button.Text);
            else lines.Add(s.Text + ": " + (s.CanSelectPrevious ? "< " : "  ") + s.CurrentOptionValue + (s.CanSelectNext ? " >" : "  "));
        }
    }

    /// <summary>A plain node for a layout's title.</summary>
    public class TitleNode : Node
    {
        readonly Layout layout;

        public TitleNode(Layout layout)
        {
            this.layout = layout;
        }

        internal override void DescribeScreen(List<string> lines)
        {
            if (layout.Title.Length > 0) lines.Add("[" + layout.Title + "]");
        }
    }
}
