/*
 * Base for a game mode's per-stage state. LoadStage calls PrepareNextStage before
 * StageLoader.LoadStage, so a subclass can set loader parameters for the stage about to be built.
 * Update advances the stage and the mode's score manager, so it needs a loaded stage. FinishStage
 * raises OnStageFinished, and DisposeStage releases the stage and may be called more than once.
 */
using MotorHeat.Logic.Stage;

namespace MotorHeat.Logic.Mode
{
    internal abstract class GameData
    {
        #region Events
        public event GameEventHandler OnStageFinished;
        #endregion
        #region Properties

        public Stage.Stage Stage { get { return currentStage; }}
        public abstract ScoreManager ScoreManager{ get; }


        #endregion

        #region Members
        protected Stage.Stage currentStage = null;
        #endregion

        #region Methods

        public virtual Stage.Stage LoadStage()
        {
            PrepareNextStage();
            currentStage = StageLoader.LoadStage();
            return currentStage;
        }
        public abstract void PrepareNextStage();

        public virtual void Update()
        {
            currentStage.Update();
            ScoreManager.Update();
        }

        public virtual void FinishStage()
        {
            if (OnStageFinished != null)
                OnStageFinished(this);
        }

        public virtual void DisposeStage()
        {
            if (currentStage != null)
            {
                currentStage.Dispose();
                currentStage = null;
            }
        }

        #endregion
    }
}
