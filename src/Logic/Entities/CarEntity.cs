/*
 * Base for cars placed on the road by lane (roadPosition.X) and distance along the road
 * (roadPosition.Y). WorldMatrix samples the stage's road at the car and at its aim point, which
 * subclasses may override. It then turns the car to face from the first point toward the second.
 */
using System;

using Microsoft.Xna.Framework;

using Barrage.Items;

using MotorHeat.Logic.Stage;

namespace MotorHeat.Logic.Entities
{
    abstract class CarEntity : Entity
    {
        private const float Width = 3;
        public float Length
        {
            get
            {
                return GameGlobals.CarLength;
            }
        }

        /// <summary>
        /// The default aim point is the same lane 100 units further on, so the car faces straight
        /// along the road.
        /// </summary>
        protected virtual Vector2 AimPoint
        {
            get
            {
                return new Vector2(this.roadPosition.X, this.roadPosition.Y + 100);
            }
        }

        public Matrix WorldMatrix
        {
            get
            {
                if (this.Stage == null)
                    return Matrix.Identity;

                Road.RoadPoint rp = this.Stage.Road.GetPoint(this.roadPosition.Y);
                Vector2 aimPoint = this.AimPoint;
                Road.RoadPoint rp_next = this.Stage.Road.GetPoint(aimPoint.Y);

                Vector3 position = rp.GetPosition(this.roadPosition.X);
                Vector3 aimPosition = rp_next.GetPosition(aimPoint.X);

                Vector3 forward = 
                    Vector3.Normalize(aimPosition - position);
                
                // Up is the road's right vector crossed with forward, which is +Y on a flat road
                // heading along -Z.
                Matrix result = Matrix.CreateWorld(
                    position, forward, Vector3.Cross(rp.right, forward));
                
                result.Translation = position;
                
                return result;
            }
        }
        protected CarEntity()
        {
        }
    }
}
