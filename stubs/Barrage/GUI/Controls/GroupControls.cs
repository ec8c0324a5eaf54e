// Stand-in for the Barrage engine: Barrage.GUI.Controls.GroupControls.Button and Selector (real: A on
// the focused button raises OnInteraction; left and right change a selector's option and raise OnChange).
using System.Collections.Generic;
using System.Xml;
using Microsoft.Xna.Framework;

namespace Barrage.GUI.Controls.GroupControls
{
    public delegate void ButtonHandler(Button button, PlayerIndex whoPressed);
    public delegate void SelectorChangeHandler(Selector selector, int selection, string value);

    /// <summary>A group entry with a text; A on it raises OnInteraction.</summary>
    public class Button : GroupControl
    {
        public const string Type = "Button";
        public override string ControlType { get { return Type; } }

        string text = "";
        /// <summary>The shown text (the layout's text key, translated).</summary>
        public string Text { get { return text; } set { text = value ?? ""; } }

        public event ButtonHandler OnInteraction;

        public Button(Layout layout) : base(layout) { }

        /// <summary>Reads id and text (a text key) from the layout element.</summary>
        public override void parseXml(XmlNode xn)
        {
            base.parseXml(xn);
            XmlAttribute a = xn.Attributes == null ? null : xn.Attributes["text"];
            if (a != null) text = Translate(a.Value);
        }

        internal override void Interact(PlayerIndex whoPressed)
        {
            if (OnInteraction != null) OnInteraction(this, whoPressed);
        }
    }

    /// <summary>A button with options (key and shown value); left and right step through them.</summary>
    public class Selector : Button
    {
        public new const string Type = "Selector";
        public override string ControlType { get { return Type; } }

        protected SortedList<int, string> options = new SortedList<int, string>();
        protected int currentOption = 0;

        /// <summary>When true, stepping past either end goes round to the other end.</summary>
        public bool Loop { get; set; }

        public event SelectorChangeHandler OnChange;

        public Selector(Layout layout) : base(layout) { }

        /// <summary>The options by key, in key order.</summary>
        public SortedList<int, string> Options { get { return options; } }

        public void addOption(int key, string value) { options[key] = value; }

        /// <summary>The key of the selected option; setting another key raises OnChange.</summary>
        public int CurrentOption
        {
            get { return currentOption; }
            set
            {
                if (currentOption == value) return;
                currentOption = value;
                SendEvent();
            }
        }

        public string CurrentOptionValue
        {
            get
            {
                string v;
                return options.TryGetValue(currentOption, out v) ? v : "";
            }
        }

        public bool CanSelectNext
        {
            get { return options.Count > 0 && (Loop || options.IndexOfKey(currentOption) < options.Count - 1); }
        }

        public bool CanSelectPrevious
        {
            get { return options.Count > 0 && (Loop || options.IndexOfKey(currentOption) != 0); }
        }

        public void SelectNext()
        {
            if (!CanSelectNext) return;
            int i = options.IndexOfKey(currentOption) + 1;
            currentOption = options.Keys[i >= options.Count ? 0 : i];
            SendEvent();
        }

        public void SelectPrevious()
        {
            if (!CanSelectPrevious) return;
            int i = options.IndexOfKey(currentOption);
            i = i < 0 ? options.Count - 1 : i - 1;
            currentOption = options.Keys[i < 0 ? options.Count - 1 : i];
            SendEvent();
        }

        /// <summary>Raises OnChange with the selected key and value.</summary>
        protected virtual void SendEvent()
        {
            if (OnChange != null) OnChange(this, currentOption, CurrentOptionValue);
        }

        internal override void Move(bool right)
        {
            if (right) SelectNext(); else SelectPrevious();
        }
    }
}
