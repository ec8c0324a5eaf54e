/*
 * Base for road objects: holds a position of lateral X and distance Y, a speed that only
 * subclasses can set, and the owning stage, which stays null until SetStage.
 */
using Microsoft.Xna.Framework;

using Barrage.Global;

namespace MotorHeat.Logic.Entities
{
    abstract class Entity
    {
        float speed = 0;

        protected Vector2 roadPosition;

        public float Speed { get { return speed; } }

        protected void SetSpeed(float value)
        {
            speed = value;
        }

        public virtual void Update()
        {
            // Moves forward by speed times the last frame interval; for example, 50 * 0.02 s = 1
            // unit.
            roadPosition.Y += speed * Barrage.Global.Timer.DefaultTimer.LastIntervalSeconds;
        }

        public Vector2 RoadPosition { get { return roadPosition; } }

        Stage.Stage stage = null;

        public Stage.Stage Stage { get { return stage; } }

        public void SetStage(Stage.Stage stage)
        {
            this.stage = stage;
        }
    }
}
