/*
 * Loader control that builds the next race stage and its section. startLoading disables and clears
 * physics before base loading begins. Load waits for preloading, prepares and loads the stage,
 * then builds its StageSection and sets up its scenes, and PostLoad turns physics back on.
 * LoadedStage and LoadedSection stay null until Load has run.
 */
using System;
using Barrage.GUI;
using Barrage.Global;
using Barrage.GameUtils.Template.Controls;
using Barrage.GameUtils.Game;
using Barrage.GameUtils.Render;
using MotorHeat.Logic.Mode;

namespace MotorHeat.Template.Controls
{
    class StageLoader : Barrage.GameUtils.Template.Controls.Loader
    {
        public const String Type = "StageLoader";
        Sections.StageSection section;
        Logic.Stage.Stage stage;


        public override String ControlType
        {
            get { return Type; }
        }

        public StageLoader(Barrage.GUI.Layout layout) : base(layout) { }

        public override void startLoading()
        {
            // Physics stays off and empty while the new stage is created, until PostLoad enables
            // it again.
            Engine.Physics.Enabled = false;
            Engine.Physics.Clear();
            base.startLoading();
        }

        public Sections.StageSection LoadedSection
        {
            get { return section; }
        }

        public Logic.Stage.Stage LoadedStage
        {
            get { return stage; }
        }

        protected override void Load()
        {
            ((BaseGame)Engine.Game).WaitForPreloadFinish();
            GameManager.CurrentGame.PrepareNextStage();
            stage = GameManager.CurrentGame.LoadStage();
            section = new MotorHeat.Sections.StageSection(stage);
            // Scene setup runs as part of this load step, so the section is ready when it is
            // handed over.
            section.InitScenes();
        }

        protected override void PostLoad()
        {
            Engine.Physics.Enabled = true;
        }

    }
}
