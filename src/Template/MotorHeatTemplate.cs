/*
 * Game-wide GUI theme: static HUD colors and lazily loaded fonts, plus menu sounds, menu colors
 * and margins set up in the constructor. Factory overrides map GUI control types to game-specific
 * nodes. The constructor also registers the "MainGroup" navigation config and the factories for
 * HighScores and ScoreNotifier. Groups named MainMenuGroup and MainGroup get fixed screen offsets
 * when created.
 */
using System;
using Barrage.Sections;
using Barrage.Meshes.Text;
using Barrage.Elements;
using Barrage.Elements.Cameras;
using Barrage.Items;
using Barrage.Meshes;
using Barrage.Shaders;
using Barrage;

using MotorHeat.Template.Controls;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Barrage.Textures;

using Microsoft.Xna.Framework.Graphics;

using Barrage.GameUtils.Template;
using Barrage.Global;
using Barrage.Audios;

using Barrage.GUI;
using Barrage.GUI.Controls;
using Barrage.GUI.Elements;

namespace MotorHeat.Template
{
    class MotorHeatTemplate : GameTemplate
    {
        public static string Template = "MotorHeat";

        // HUD
        public static Color HUDTitleColor = new Color(255, 255, 255);
        public static Color HUDColor = new Color(137, 255, 255);
        public static Color HUDChangedColor = Color.Yellow;
        static BitmapFont hudTitleFont = null;
        static BitmapFont hudNumberFont = null;

        /// <summary>
        /// Fetched from BitmapFontManager on first access and cached in the static field
        /// afterwards; HUDNumberFont works the same way.
        /// </summary>
        public static BitmapFont HUDTitleFont
        {
            get
            {
                if (hudTitleFont == null)
                    hudTitleFont = BitmapFontManager.Fonts["HUD_Negotiate"];

                return hudTitleFont;
            }
        }

        public static BitmapFont HUDNumberFont
        {
            get
            {
                if (hudNumberFont == null)
                    hudNumberFont = BitmapFontManager.Fonts["HUD_QuiverItal"];

                return hudNumberFont;
            }
        }

        public MotorHeatTemplate()
        {
            // Sonidos

            interactionAudio = new PooledAudio(Barrage.Global.Engine.ContentManager.Load<SoundEffect>("Sounds/" + interactAudioName), 3);
            selectorAudio = new PooledAudio(Barrage.Global.Engine.ContentManager.Load<SoundEffect>("Sounds/" + selectorAudioName), 5);
            cancelAudio = new PooledAudio(Barrage.Global.Engine.ContentManager.Load<SoundEffect>("Sounds/MenuBack"), 3);

            // Menu movement uses a GroupedAudio holding two clips, MenuMove and MenuMove2, which
            // is then assigned to the shared static moveAudio field.
            GroupedAudio moveAudio = new GroupedAudio();
            moveAudio.AddAudio(new PooledAudio(Barrage.Global.Engine.ContentManager.Load<SoundEffect>("Sounds/MenuMove"), 5));
            moveAudio.AddAudio(new PooledAudio(Barrage.Global.Engine.ContentManager.Load<SoundEffect>("Sounds/MenuMove2"), 5));

            GameTemplate.moveAudio = moveAudio;

            // Colores
            titleFont = "Title_BlackBoxx";

            TitleColor = HUDTitleColor;
            DialogTitleColor = new Color(255, 213, 119);

            // Focused menu text reuses the dialog title color; normal text is white at alpha 180
            // of 255.
            MenuTextFocused = DialogTitleColor;
            MenuTextNormal = new Color(255, 255, 255, 180);
            
            // Const
            HUDRectangleMargins = new float[] { 17, 17, 17, 17 };

            // GUI
            GroupConfiguration gc = new GroupConfiguration();
            // Loop and Wrap navigation apply to every group that looks up the "MainGroup"
            // configuration.
            gc.Loop = true;
            gc.NavigateMode = GroupNavigateMode.Wrap;

            GroupConfigurationManager.Config.AddConfig("MainGroup", gc);

            GroupControlCreatorManager.Instance.addFactory("HighScores", Controls.HighScoresCreator.Instance);

            ControlCreatorManager.Instance.addFactory("ScoreNotifier", ScoreNotifierCreator.Instance);
        }

        public override GroupControlElement CreateGroupControl(GroupControl control, Group group)
        {
            // HighScores is checked first, then the menu Selector and Button types; any other type
            // falls back to the base template.
            switch (control.ControlType)
            {
                case HighScores.Type: return new Controls.HighScoresNode((HighScores)control);
            }

            switch (control.ControlType)
            {
                case Barrage.GUI.Controls.GroupControls.Selector.Type: return new MenuSelectorItem((Barrage.GUI.Controls.GroupControls.Selector)control);
                case Barrage.GUI.Controls.GroupControls.Button.Type: return new MenuButtonItem((Barrage.GUI.Controls.GroupControls.Button)control);
            }

            return base.CreateGroupControl(control, group);
        }

        public override Barrage.Element CreateControl(Barrage.GUI.Control control)
        {
            // Maps the game's own plain controls to their render nodes; unknown types go to the
            // base implementation.
            switch (control.ControlType)
            {
                case Controls.StageLoader.Type: return new Controls.StageLoaderNode((Controls.StageLoader)control);
                case Controls.ScoreNotifier.Type: return new Controls.ScoreNotifierItem((Controls.ScoreNotifier)control);
                case Controls.ColorCustomization.Type: return new ColorCustomizationItem((Controls.ColorCustomization)control);
            }

            return base.CreateControl(control);
        }

        public override GroupNode CreateGroup(Group group)
        {
            // The base builds the node first, and only the two named groups are then shifted; for
            // example, with a 1280-wide pseudo back buffer, MainMenuGroup moves -384 on X.
            GroupNode node = base.CreateGroup(group);

            switch (group.Id)
            {
                case "MainMenuGroup":
                    node.VerticalMode = GroupNode.VerticalLayout.Middle;

                    node.Motion.Translation = new Vector3(- Camera2D.PseudoBackBufferWidth * 0.3f, -Camera2D.PseudoBackBufferHeight * 0.3f, 0);

                    break;

                case "MainGroup":
                    node.Motion.Translation = new Vector3(0, Camera2D.PseudoBackBufferHeight * 0.15f, 0);

                    break;
            }

            return node;
        }

        protected override void CreateElement(Layout layout, LayoutElement element)
        {
            element.addElement(new MHLayoutTitle(layout));
        }
    }
}
