// Stand-in for the Barrage engine: Barrage.GUI.Control and the GUI's registries (control creators,
// group configurations) and handler types (real: controls parsed from layout XML by element name,
// custom types made by registered creators; plain: nothing is drawn here, the template makes the nodes).
using System;
using System.Collections.Generic;
using System.Xml;
using Microsoft.Xna.Framework;
using Barrage.GUI.Controls;

namespace Barrage.GUI
{
    public delegate void ControlHandler(Control control);
    /// <summary>Cancel of a template control (Credits, OtherGames, ...); true when handled.</summary>
    public delegate bool CancelHandler();
    public delegate bool LayoutInteractionHandler(Layout layout, PlayerIndex whoPressed);
    public delegate bool GroupInteractionHandler(Group group, PlayerIndex whoPressed);

    /// <summary>Anything a layout holds: a group, a group's entry, or a control of the layout itself.</summary>
    public class Control : IDisposable
    {
        protected Layout layout;
        string id;

        /// <summary>The name the control is found by ("Group/Control" for a group's entry).</summary>
        public string Id { get { return id; } set { id = value; } }
        /// <summary>The group holding the control; null for the layout's own controls.</summary>
        public Group Group { get; internal set; }
        public virtual string ControlType { get { return GetType().Name; } }

        /// <summary>Raised when the control leaves its layout or group.</summary>
        public event ControlHandler OnRemoved;

        public Control(Layout layout)
        {
            this.layout = layout;
        }

        /// <summary>Reads the control's attributes from its layout element (id).</summary>
        public virtual void parseXml(XmlNode xn)
        {
            XmlAttribute a = xn.Attributes == null ? null : xn.Attributes["id"];
            if (a != null) id = a.Value;
        }

        /// <summary>Work of every frame (the layout calls it, also while a dialog is open).</summary>
        public virtual void Update() { }

        /// <summary>Reads this frame's presses for the control; true when it used one (then the layout stops).</summary>
        public virtual bool HandleInput() { return false; }

        /// <summary>The texts the control shows, for the console screen (nodes made by ControlNode).</summary>
        internal virtual void DescribeScreen(List<string> lines) { }

        internal void Removed()
        {
            if (OnRemoved != null) OnRemoved(this);
        }

        public virtual void Dispose() { }

        /// <summary>The translated text of a key from a layout file.</summary>
        internal static string Translate(string key)
        {
            if (string.IsNullOrEmpty(key)) return "";
            return Barrage.Language.LanguageManager.Texts[key];
        }

        /// <summary>The text of a key, or the fallback when the language has none.</summary>
        internal static string TranslateOr(string key, string fallback)
        {
            try
            {
                string s = Barrage.Language.LanguageManager.Texts[key];
                return string.IsNullOrEmpty(s) || s == key ? fallback : s;
            }
            catch (Exception) { return fallback; }
        }

        /// <summary>True when a heard controller pressed any of the buttons this frame.</summary>
        internal static bool Pressed(ref PlayerIndex who, params Microsoft.Xna.Framework.Input.Buttons[] buttons)
        {
            foreach (var b in buttons)
                if (Barrage.Input.Controls.Pressed(b, ref who)) return true;
            return false;
        }
    }

    /// <summary>Makes a layout-level control from its layout element.</summary>
    public interface IControlCreator
    {
        Control ParseXml(XmlNode xn, Layout layout);
    }

    /// <summary>Makes a group entry from its layout element.</summary>
    public interface IGroupControlCreator
    {
        GroupControl ParseXml(XmlNode xn, Layout layout);
    }

    /// <summary>Creators by element name.</summary>
    public abstract class CreatorManager<T> where T : class
    {
        readonly Dictionary<string, T> factories = new Dictionary<string, T>();

        public void addFactory(string name, T creator) { factories[name] = creator; }

        public T getFactory(string name)
        {
            T c;
            return factories.TryGetValue(name, out c) ? c : null;
        }
    }

    /// <summary>Creators of layout-level controls, by element name.</summary>
    public class ControlCreatorManager : CreatorManager<IControlCreator>
    {
        static readonly ControlCreatorManager instance = new ControlCreatorManager();
        public static ControlCreatorManager Instance { get { return instance; } }
    }

    /// <summary>Creators of group entries, by element name.</summary>
    public class GroupControlCreatorManager : CreatorManager<IGroupControlCreator>
    {
        static readonly GroupControlCreatorManager instance = new GroupControlCreatorManager();
        public static GroupControlCreatorManager Instance { get { return instance; } }
    }

    /// <summary>What happens when the focus moves past a group's first or last entry.</summary>
    public enum GroupNavigateMode
    {
        /// <summary>The focus stays on the end entry.</summary>
        Stop,
        /// <summary>The focus goes round to the other end.</summary>
        Wrap,
    }

    /// <summary>How a group navigates. Loop or NavigateMode Wrap make the focus wrap; the default stops.</summary>
    public class GroupConfiguration
    {
        public bool Loop = false;
        public GroupNavigateMode NavigateMode = GroupNavigateMode.Stop;

        public bool Wraps { get { return Loop || NavigateMode == GroupNavigateMode.Wrap; } }
    }

    /// <summary>Group configurations by group id, read when a layout makes its groups.</summary>
    public class GroupConfigurationManager
    {
        static readonly GroupConfigurationManager config = new GroupConfigurationManager();
        public static GroupConfigurationManager Config { get { return config; } }

        readonly Dictionary<string, GroupConfiguration> configs = new Dictionary<string, GroupConfiguration>();

        public void AddConfig(string groupId, GroupConfiguration configuration) { configs[groupId] = configuration; }

        /// <summary>The group's configuration, or a default one (no wrap).</summary>
        public GroupConfiguration GetConfig(string groupId)
        {
            GroupConfiguration c;
            if (groupId != null && configs.TryGetValue(groupId, out c)) return c;
            return new GroupConfiguration();
        }
    }
}
