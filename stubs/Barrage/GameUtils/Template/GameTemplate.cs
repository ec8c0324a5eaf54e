// Stand-in for the Barrage engine: Barrage.GameUtils.Template.GameTemplate, the factory of a layout's
// nodes and the GUI's shared look (real: the layout's node tree made through the overridable Create*
// methods; plain: fonts, colours and sounds are kept as values, as the game's template sets them).
using Barrage.Audios;
using Barrage.GUI;
using Barrage.GUI.Controls;
using Barrage.GUI.Controls.GroupControls;
using Barrage.GUI.Elements;
using Barrage.Meshes.Text;

namespace Barrage.GameUtils.Template
{
    public class GameTemplate
    {
        // Fonts, by name in the font manager.
        protected static string titleFont = "Title";
        protected static string standardFont = "Standard";

        public static BitmapFont TitleFont { get { return BitmapFontManager.Fonts[titleFont]; } }
        public static BitmapFont StandardFont { get { return BitmapFontManager.Fonts[standardFont]; } }

        // Colours.
        public static Microsoft.Xna.Framework.Graphics.Color TitleColor = Microsoft.Xna.Framework.Graphics.Color.White;
        public static Microsoft.Xna.Framework.Graphics.Color DialogTitleColor = Microsoft.Xna.Framework.Graphics.Color.White;
        public static Microsoft.Xna.Framework.Graphics.Color MenuTextFocused = Microsoft.Xna.Framework.Graphics.Color.White;
        public static Microsoft.Xna.Framework.Graphics.Color MenuTextNormal = Microsoft.Xna.Framework.Graphics.Color.White;

        /// <summary>Margins (left, top, right, bottom) of the HUD rectangles.</summary>
        public static float[] HUDRectangleMargins = new float[] { 0, 0, 0, 0 };

        // Sounds: names under Content/Sounds, and the sounds the template made.
        protected static string interactAudioName = "MenuSelect";
        protected static string selectorAudioName = "MenuSelector";
        protected static PooledAudio interactionAudio;
        protected static PooledAudio selectorAudio;
        protected static PooledAudio cancelAudio;
        protected static GroupedAudio moveAudio;

        public static PooledAudio InteractionAudio { get { return interactionAudio; } }
        public static PooledAudio SelectorAudio { get { return selectorAudio; } }
        public static GroupedAudio MoveAudio { get { return moveAudio; } }

        /// <summary>The node of a group entry (Button and Selector here; a game's template adds its own).</summary>
        public virtual GroupControlElement CreateGroupControl(GroupControl control, Group group)
        {
            Button b = control as Button;
            if (b != null) return new ButtonNode(b);
            return new EntryNode(control);
        }

        /// <summary>The node of a layout-level control: a plain node showing the control's own texts.</summary>
        public virtual Barrage.Element CreateControl(Control control)
        {
            return new ControlNode(control);
        }

        public virtual GroupNode CreateGroup(Group group)
        {
            return new GroupNode(group);
        }

        /// <summary>Adds the layout's own nodes (the title) to its root.</summary>
        protected virtual void CreateElement(Layout layout, LayoutElement element)
        {
            element.addElement(new TitleNode(layout));
        }

        /// <summary>Makes the whole node tree of a layout: title, then groups, then controls.</summary>
        internal LayoutElement CreateLayoutElement(Layout layout)
        {
            LayoutElement root = new LayoutElement(layout);
            CreateElement(layout, root);
            foreach (Group g in layout.Groups) root.AddGroup(g);
            foreach (Control c in layout.Controls) root.AddControl(c);
            return root;
        }

        /// <summary>A group entry of a type no template knows: a node showing the control's texts.</summary>
        class EntryNode : ControlNode, GroupControlElement
        {
            public EntryNode(Control control) : base(control) { }
            public Barrage.Element Element { get { return this; } }
            public float Height { get { return 64; } }
        }
    }
}
