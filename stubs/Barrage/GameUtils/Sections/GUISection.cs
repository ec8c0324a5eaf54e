// Stand-in for the Barrage engine: Barrage.GameUtils.Sections.GUISection, a section showing a layout
// (real: the layout loaded by name or given, its nodes in DefaultScene, its input read every MainLoop,
// button and group-cancel handlers registered by path).
using Barrage.GUI;
using Barrage.GUI.Controls;
using Barrage.GUI.Controls.GroupControls;

namespace Barrage.GameUtils.Sections
{
    public class GUISection : GameSection
    {
        readonly int id = -1;
        readonly Layout layout;
        readonly LayoutScene defaultScene;

        public GUISection(Layout layout)
        {
            this.layout = layout;
            defaultScene = new LayoutScene(layout);
        }

        /// <summary>Shows Content/Layouts/&lt;layoutName&gt;.xml.</summary>
        public GUISection(string layoutName) : this(Layout.Load(layoutName)) { }

        public GUISection(int id, string layoutName) : this(layoutName)
        {
            this.id = id;
        }

        public override int Id { get { return id; } }
        public Layout Layout { get { return layout; } }
        /// <summary>The scene that holds the layout's nodes.</summary>
        public Scene DefaultScene { get { return defaultScene; } }

        protected override void initScenes()
        {
            AddScene(defaultScene);
        }

        public override void MainLoop()
        {
            layout.Update();
            base.MainLoop();
        }

        /// <summary>Adds the handler to the button (or selector) at "Group/Control".</summary>
        public void RegisterButtonEvent(string path, ButtonHandler handler)
        {
            Button b = layout.GetControl(path) as Button;
            if (b == null) System.Console.WriteLine("? no button " + path);
            else b.OnInteraction += handler;
        }

        public void UnRegisterButtonEvent(string path, ButtonHandler handler)
        {
            Button b = layout.GetControl(path) as Button;
            if (b != null) b.OnInteraction -= handler;
        }

        /// <summary>Adds the handler to the cancel of the group with the id.</summary>
        public void RegisterGroupCancelEvent(string groupId, GroupInteractionHandler handler)
        {
            Group g = layout.GetControl(groupId) as Group;
            if (g == null) System.Console.WriteLine("? no group " + groupId);
            else g.OnCancel += handler;
        }

        public override void Dispose()
        {
            layout.Dispose();
            defaultScene.Dispose();
            base.Dispose();
        }
    }
}
