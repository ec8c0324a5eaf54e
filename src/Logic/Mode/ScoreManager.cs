/*
 * Base for scoring rules tied to one Stage: subclasses report CurrentScore, and Update does
 * nothing unless overridden.
 */
using MotorHeat.Logic.Stage;

namespace MotorHeat.Logic.Mode
{
    abstract class ScoreManager
    {
        protected Stage.Stage stage;

        public ScoreManager(MotorHeat.Logic.Stage.Stage stage)
        {
            this.stage = stage;
        }

        public abstract long CurrentScore { get; }

        public virtual void Update()
        {
        }
    }
}
