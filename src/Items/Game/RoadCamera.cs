/*
 * Runs a chase camera that follows the player's car along the road and rebuilds its view and
 * projection matrices on each update from the stage's current state. The eye and look-at points
 * come from road points sampled behind and ahead of the car. Roll and field of view are eased
 * toward targets every frame, and the boost level adds shake and widens the view.
 */
using System;
using Microsoft.Xna.Framework;
using Barrage.Elements;
using Barrage.Global;
using Global = Barrage.Global;
using MotorHeat.Logic.Entities;
using static MotorHeat.Logic.Stage.Road;
using MotorHeat.Logic.Stage;

namespace MotorHeat.Items.Game
{
    class RoadCamera : Camera
    {
        Vector3 position;
        public override Vector3 Position
        {
            get { return position; }
        }
        float carPosition = 0f;
        Stage stage;

        float fov = (float)Math.PI / 4;

        float roll = 0f;
        /// <summary>
        /// The projection is built once here with the quarter-pi default, so the camera has a
        /// usable matrix before its first update.
        /// </summary>
        public RoadCamera(Stage stage)
        {
            this.stage = stage;
            this.projection = Matrix.CreatePerspectiveFieldOfView(fov, Global.Engine.AspectRatio, 0.1f, 10000.0f);
        }

        protected override void DoUpdate()
        {
            PlayerCar car = stage.PlayerCar;
            this.carPosition = car.RoadPosition.X;
            // The eye is placed 10 units behind the car and the focus 15 units ahead, so the view
            // looks forward along the road even through curves.
            RoadPoint p = stage.Road.GetPoint(car.RoadPosition.Y - 10.0f);
            this.position = p.GetPosition(GameMath.Interpolate(carPosition, 2.0f, 0.3f));
            this.position.Y += 2.5f;

            Vector3 focusPoint = stage.Road.GetPoint(car.RoadPosition.Y + 15.0f).GetPosition(GameMath.Interpolate(carPosition, 2.0f, 0.5f));
            focusPoint.Y += 0.0f;
            // The roll target is zero at lateral position 2 and grows with distance from it. At 0
            // the target is -0.2 and at 4 it is 0.2. Damping eases roll toward it, so the tilt
            // does not snap.
            this.roll = GameMath.Damping(roll, (-(2.0f - carPosition) / 10.0f), 0.9f);

            this.position += GameMath.RandomVector3() * 0.05f * car.BoostLevel;

            this.motion.Matrix = Matrix.CreateLookAt(this.position, focusPoint, Vector3.Up) * Matrix.CreateFromYawPitchRoll(0.0f, 0.0f, this.roll);

            fov = GameMath.Damping(fov, GameMath.Interpolate(((float)Math.PI / 4), ((float)Math.PI / 3), car.BoostLevel), 0.95f);
            this.projection = Matrix.CreatePerspectiveFieldOfView(fov, Global.Engine.AspectRatio, 0.1f, 10000.0f);

            base.DoUpdate();
        }

    }
}
