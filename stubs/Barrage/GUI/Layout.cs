// Stand-in for the Barrage engine: Barrage.GUI.Layout, a screen of the GUI (real: read from
// Content/Layouts/<name>.xml, controls found by "Group/Control" path, input: up/down focus, left/right
// selectors, A interaction, B cancel, dialogs and messages that take the input while open; its nodes made
// by its template). Layout file (case-sensitive):
//   <Layout title="TITLE_KEY" template="MotorHeat">        title and template optional
//     <Group id="MainMenuGroup">
//       <Button id="Sprint" text="SPRINT" />               entries: Button, Selector, or a registered
//       <Selector id="Audio" text="SOUND_VOLUME" />        group-control creator's name (HighScores)
//     </Group>
//     <ScoreNotifier id="ScoreNotifier" />                 a registered control creator's name
//   </Layout>
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Barrage.GameUtils.Template;
using Barrage.GUI.Controls;
using Barrage.GUI.Controls.GroupControls;
using Barrage.GUI.Elements;

namespace Barrage.GUI
{
    public enum DialogOptions { Ok, YesNo }
    public enum DialogResult { Ok, Yes, No }
    public delegate void DialogHandler(DialogResult result, PlayerIndex whoPressed);

    public class Layout : IDisposable
    {
        string title = "";
        readonly GameTemplate template;
        readonly List<Group> groups = new List<Group>();
        readonly List<Control> controls = new List<Control>();
        readonly List<Dialog> dialogs = new List<Dialog>();
        Group focusedGroup;
        LayoutElement element;
        bool updated;

        /// <summary>Raised by B when no control or group handled it; handlers return true when handled.</summary>
        public event LayoutInteractionHandler OnCancel;

        /// <summary>An empty layout with a (translated) title, drawn by the named template.</summary>
        public Layout(string title, string templateName)
        {
            this.title = title ?? "";
            template = TemplateManager.Templates.Get(templateName);
            element = template.CreateLayoutElement(this);
        }

        Layout(XmlElement root, string name)
        {
            if (root.Name != "Layout") throw new FormatException("Layout " + name + ": the root element must be <Layout>, not <" + root.Name + ">");
            title = Control.Translate(root.GetAttribute("title"));
            string templateName = root.GetAttribute("template");
            template = TemplateManager.Templates.Get(templateName.Length == 0 ? null : templateName);
            foreach (XmlNode n in root.ChildNodes)
            {
                if (n.NodeType != XmlNodeType.Element) continue;
                if (n.Name == "Group") groups.Add(ParseGroup(n, name));
                else
                {
                    IControlCreator creator = ControlCreatorManager.Instance.getFactory(n.Name);
                    if (creator == null) throw new FormatException("Layout " + name + ": unknown control <" + n.Name + ">");
                    controls.Add(creator.ParseXml(n, this));
                }
            }
            if (groups.Count > 0) focusedGroup = groups[0];
            element = template.CreateLayoutElement(this);
        }

        Group ParseGroup(XmlNode xn, string name)
        {
            Group g = new Group(this);
            g.parseXml(xn);
            g.Configuration = GroupConfigurationManager.Config.GetConfig(g.Id);
            foreach (XmlNode n in xn.ChildNodes)
            {
                if (n.NodeType != XmlNodeType.Element) continue;
                GroupControl c;
                if (n.Name == "Button") c = new Button(this);
                else if (n.Name == "Selector") c = new Selector(this);
                else
                {
                    IGroupControlCreator creator = GroupControlCreatorManager.Instance.getFactory(n.Name);
                    if (creator == null) throw new FormatException("Layout " + name + ": unknown group control <" + n.Name + ">");
                    g.Add(creator.ParseXml(n, this));
                    continue;
                }
                c.parseXml(n);
                g.Add(c);
            }
            return g;
        }

        /// <summary>Reads Content/Layouts/&lt;name&gt;.xml (under the program's folder).</summary>
        public static Layout Load(string name)
        {
            string root = Barrage.Global.Engine.ContentManager == null ? "Content" : Barrage.Global.Engine.ContentManager.RootDirectory;
            string path = Path.Combine(AppContext.BaseDirectory, root, "Layouts", name + ".xml");
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            return new Layout(doc.DocumentElement, name);
        }

        public string Title { get { return title; } set { title = value ?? ""; } }
        public GameTemplate Template { get { return template; } }
        /// <summary>The root of the layout's nodes (title, groups, controls, dialog).</summary>
        public LayoutElement Element { get { return element; } }
        public List<Group> Groups { get { return groups; } }
        public List<Control> Controls { get { return controls; } }
        public Group FocusedGroup { get { return focusedGroup; } set { focusedGroup = value; } }

        /// <summary>The control at "Group/Control", the group at "Group", or the layout's control with that id.</summary>
        public Control GetControl(string path)
        {
            if (path == null) return null;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (Group g in groups)
                if (g.Id == first)
                    return slash < 0 ? g : g.GetControl(path.Substring(slash + 1));
            if (slash >= 0) return null;
            foreach (Control c in controls)
                if (c.Id == path) return c;
            return null;
        }

        /// <summary>Adds a control (or a group) to the layout, with its node from the template.</summary>
        public void AddControl(Control control)
        {
            Group g = control as Group;
            if (g != null)
            {
                groups.Add(g);
                if (focusedGroup == null) focusedGroup = g;
                element.AddGroup(g);
                return;
            }
            controls.Add(control);
            element.AddControl(control);
        }

        /// <summary>Removes the control at the path; its OnRemoved is raised.</summary>
        public bool Remove(string path)
        {
            Control c = GetControl(path);
            if (c == null) return false;
            if (c.Group != null) return c.Group.Remove((GroupControl)c);
            Group g = c as Group;
            if (g != null)
            {
                groups.Remove(g);
                if (focusedGroup == g) focusedGroup = groups.Count > 0 ? groups[0] : null;
            }
            else controls.Remove(c);
            c.Removed();
            return true;
        }

        #region Dialogs

        internal class Dialog
        {
            public string Title, Text;
            public DialogOptions Options;
            public DialogHandler Handler;
            public bool IsMessage;
            public bool Printed;

            public void Describe(List<string> lines)
            {
                lines.Add((IsMessage ? "[message] " : "[dialog] ") + Title);
                foreach (string l in Text.Split('\n')) lines.Add("  " + l.TrimEnd('\r'));
                lines.Add("  " + Answers());
            }

            public string Answers()
            {
                if (!IsMessage && Options == DialogOptions.YesNo)
                    return "(A) " + Control.TranslateOr("YES", "Yes") + "   (B) " + Control.TranslateOr("NO", "No");
                return "(A) " + Control.TranslateOr("OK", "OK");
            }
        }

        /// <summary>True while a dialog or message is open (it takes the input).</summary>
        public bool IsDialogShown { get { return dialogs.Count > 0; } }

        /// <summary>Opens a dialog; A answers the first option (Yes or Ok), B answers No.</summary>
        public void ShowDialog(string title, string text, DialogOptions options, DialogHandler handler)
        {
            Open(new Dialog { Title = title ?? "", Text = text ?? "", Options = options, Handler = handler });
        }

        /// <summary>Opens a message, closed with A or B.</summary>
        public void ShowMessage(string title, string text)
        {
            Open(new Dialog { Title = title ?? "", Text = text ?? "", Options = DialogOptions.Ok, IsMessage = true });
        }

        void Open(Dialog d)
        {
            dialogs.Add(d);
            // A dialog opened before the layout's first update (in a section's constructor) is
            // printed at that update, after the section change is.
            if (dialogs.Count == 1 && updated) Print(d);
        }

        static void Print(Dialog d)
        {
            if (d.Printed) return;
            d.Printed = true;
            List<string> lines = new List<string>();
            d.Describe(lines);
            foreach (string l in lines) Console.WriteLine(l);
        }

        /// <summary>The open dialog's lines, for the console screen.</summary>
        internal void DescribeDialog(List<string> lines)
        {
            if (dialogs.Count > 0) dialogs[0].Describe(lines);
        }

        void UpdateDialog()
        {
            Dialog d = dialogs[0];
            PlayerIndex who = PlayerIndex.One;
            DialogResult result;
            if (Control.Pressed(ref who, Buttons.A))
                result = d.Options == DialogOptions.YesNo && !d.IsMessage ? DialogResult.Yes : DialogResult.Ok;
            else if (Control.Pressed(ref who, Buttons.B))
                result = d.Options == DialogOptions.YesNo && !d.IsMessage ? DialogResult.No : DialogResult.Ok;
            else return;
            // Closed before the handler runs, so the handler may open another one.
            dialogs.RemoveAt(0);
            if (d.Handler != null) d.Handler(result, who);
            if (dialogs.Count > 0) Print(dialogs[0]);
        }

        #endregion

        /// <summary>One frame of the layout: the controls' work, then this frame's presses.</summary>
        public void Update()
        {
            if (!updated)
            {
                updated = true;
                if (dialogs.Count > 0) Print(dialogs[0]);
            }
            foreach (Control c in controls.ToArray()) c.Update();
            if (dialogs.Count > 0) { UpdateDialog(); return; }

            foreach (Control c in controls.ToArray())
                if (c.HandleInput()) return;

            PlayerIndex who = PlayerIndex.One;
            Group g = focusedGroup;
            if (g != null)
            {
                if (Control.Pressed(ref who, Buttons.DPadUp, Buttons.LeftThumbstickUp)) { if (g.MoveFocus(-1)) PlayMove(); return; }
                if (Control.Pressed(ref who, Buttons.DPadDown, Buttons.LeftThumbstickDown)) { if (g.MoveFocus(1)) PlayMove(); return; }
                GroupControl focused = g.FocusedControl;
                if (focused != null)
                {
                    if (Control.Pressed(ref who, Buttons.DPadLeft, Buttons.LeftThumbstickLeft)) { focused.Move(false); return; }
                    if (Control.Pressed(ref who, Buttons.DPadRight, Buttons.LeftThumbstickRight)) { focused.Move(true); return; }
                    if (Control.Pressed(ref who, Buttons.A)) { focused.Interact(who); return; }
                }
            }
            if (Control.Pressed(ref who, Buttons.B))
            {
                if (g != null && g.Cancel(who)) return;
                Cancel(who);
            }
        }

        static void PlayMove()
        {
            if (GameTemplate.MoveAudio != null) GameTemplate.MoveAudio.Start();
        }

        /// <summary>Raises the layout's OnCancel; true when a handler handled it.</summary>
        internal bool Cancel(PlayerIndex who)
        {
            if (OnCancel == null) return false;
            bool handled = false;
            foreach (LayoutInteractionHandler h in OnCancel.GetInvocationList())
                handled |= h(this, who);
            return handled;
        }

        public void Dispose()
        {
            foreach (Group g in groups) g.Dispose();
            foreach (Control c in controls) c.Dispose();
            dialogs.Clear();
        }
    }

    /// <summary>A 2D scene holding a layout's nodes (e.g. the pause layout over a race).</summary>
    public class LayoutScene : Barrage.Scenes.Scene2D
    {
        public LayoutScene(Layout layout)
        {
            Add(layout.Element);
        }
    }

    /// <summary>The templates by name; a layout without a template name uses the first one added.</summary>
    public class TemplateManager
    {
        static readonly TemplateManager templates = new TemplateManager();
        public static TemplateManager Templates { get { return templates; } }

        readonly Dictionary<string, GameTemplate> byName = new Dictionary<string, GameTemplate>();
        GameTemplate first;
        GameTemplate plain;

        public void AddTemplate(string name, GameTemplate template)
        {
            byName[name] = template;
            if (first == null) first = template;
        }


        /// <summary>The named template, else the first one added, else a plain one.</summary>
        public GameTemplate Get(string name)
        {
            GameTemplate t;
            if (name != null && byName.TryGetValue(name, out t)) return t;
            if (first != null) return first;
            return plain ?? (plain = new GameTemplate());
        }
    }
}
