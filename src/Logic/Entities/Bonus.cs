/*
 * A road pickup that drifts along the road at a fixed speed and, when applied, changes player or
 * stage state according to its type.
 */
using System;
using MotorHeat.Logic.Stage;
using Microsoft.Xna.Framework;
using static MotorHeat.Logic.Stage.Road;

using Barrage.Global;

namespace MotorHeat.Logic.Entities
{
    class Bonus : Entity
    {
        BonusType bonusType;
        
        float timeOffset;

        public BonusType BonusType { get { return bonusType; } }

        public float TimeOffset { get { return timeOffset; } }

        /// <summary>
        /// Returns identity until SetStage is called; afterwards it samples the road at the bonus's
        /// Y distance and X lateral offset, giving a pure translation with no rotation.
        /// </summary>
        public Matrix WorldMatrix
        {
            get
            {
                if (Stage == null)
                    return Matrix.Identity;

                RoadPoint rp = Stage.Road.GetPoint(roadPosition.Y);

                Vector3 position = rp.GetPosition(roadPosition.X);

                return Matrix.CreateTranslation(position);
            }
        }

        public Bonus(Vector2 roadPosition, BonusType bonusType)
        {
            this.roadPosition = roadPosition;
            this.bonusType = bonusType;

            // A random phase between 0 and Pi, exposed through TimeOffset.
            timeOffset = GameMath.Random.NextFloat(0, MathHelper.Pi);

            SetSpeed(50);
        }

        public void ApplyBonus()
        {
            // Each type acts on one target, and a type not listed here does nothing; all branches
            // need the stage to be set.
            switch (bonusType)
            {
                case BonusType.Boost:
                    Stage.PlayerCar.FillBoost();

                    break;

                case BonusType.Invulnerability:
                    Stage.PlayerCar.SetInvincible(false);

                    break;

                case BonusType.Score:
                    Stage.AddExtraScore(GameGlobals.ExtraScoreBonus);

                    break;

                case BonusType.Multiplier:
                    Stage.PlayerCar.SetExtraMultiplier();

                    break;

                case BonusType.Time:
                    Stage.TrafficManager.AddExtraTime(GameGlobals.ExtraTimeBonus);

                    break;
            }
        }
    }
}
