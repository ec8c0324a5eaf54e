/*
 * A player-driven car. While the stage is playing, each Update reads the owner's gamepad to steer
 * between lanes, spend boost and grow the score multiplier; in other states the car only follows
 * the traffic manager's base player speed. Passing traffic refills the boost gauge according to
 * the lateral gap. A crash resets the gauge, boost, multiplier, distance survived and extra
 * multiplier. Invincibility and the extra multiplier are stored as start times and compared
 * against the stage timer.
 */
using System;

using Microsoft.Xna.Framework;

using Barrage.Input;
using Barrage.Global;

using MotorHeat.Logic.Stage;

namespace MotorHeat.Logic.Entities
{
    class PlayerCar : CarEntity
    {
        public delegate void CarHandler();
        /// <summary>
        /// Raised when the boost level crosses from at most 0.5 to above it while the gauge still
        /// holds boost.
        /// </summary>
        public event CarHandler OnTurboActivated;

        #region PlayerIndex

        private PlayerIndex owner;
        public PlayerIndex Owner 
        { 
            get 
            { 
                return this.owner; 
            } 
        }

        #endregion
        #region Boost Behaviours

        /// <summary>
        /// Boost reserve, which starts full at 1. UpdateBoost drains it, TrafficPassed adds to it
        /// and Crashed empties it; FillBoost may set it above 1.
        /// </summary>
        private float boostGauge = 1;
        private bool usedBoost = false;
        /// <summary>
        /// Stage time when the current boost began; it is reset only when the level rises from
        /// exactly zero.
        /// </summary>
        private long boostStart = 0;

        private float boostLevel = 0;

        public float BoostGauge
        {
            get
            {
                return boostGauge;
            }
        }
        /// <summary>
        /// Sets the gauge outright to ExtraBoostBonus; a value above 1 survives TrafficPassed
        /// because of its Math.Max.
        /// </summary>
        public void FillBoost()
        {
            boostGauge = GameGlobals.ExtraBoostBonus;
        }

        public bool UsedBoost
        {
            get
            {
                return usedBoost;
            }
        }
        public long BoostTime
        {
            get
            {
                return 
                    this.Stage.Timer.TotalTime - this.boostStart;
            }
        }
        public float BoostLevel 
        { 
            get 
            { 
                return boostLevel; 
            } 
        }

        #endregion
        #region Multiplier

        private float multiplier = 1;
        private float distanceAlive = 0;

        public float Multiplier
        {
            get
            {
                return multiplier;
            }
        }

        #endregion
        #region Update

        /// <summary>
        /// Steering, boost and multiplier only run while playing; in any other state the car holds
        /// the traffic manager's base player speed.
        /// </summary>
        public override void Update()
        {
            if (this.Stage.StageState == MotorHeat.Logic.Stage.StageState.Playing)
            {
                UpdateTurn();
                UpdateBoost();
                UpdateMultiplier();
            }
            else
                SetSpeed(this.Stage.TrafficManager.PlayerCarSpeed);

            base.Update();
        }

        /// <summary>
        /// Smoothed lane position that AimPoint steers toward, so the car's nose turns toward where
        /// the stick points; it is updated in UpdateTurn.
        /// </summary>
        private float aimPointX = 0;
        protected override Vector2 AimPoint
        {
            get
            {
                return new Vector2(aimPointX, roadPosition.Y + 100);
            }
        }

        public void Disable()
        {
            Gamepad.Instance(this.owner).setVibration(0);
        }

        private uint trafficPassed = 0;

        public uint TrafficPassedCount
        {
            get
            {
                return trafficPassed;
            }
        }

        public bool TrafficPassed(Traffic t)
        {
            // While crash invincibility lasts, a pass is neither rewarded nor counted.
            if (this.IsInvincible && this.InvulnerabilityDueToCrash)
                return false;

            float lateralGap = Math.Abs(t.RoadPosition.X - this.RoadPosition.X);
            float boostIncrement = 0;
            // The lateral gap picks the reward: within ExpertPassDistance the expert increment,
            // within SkilledPassDistance the skilled one, and farther away none, although the pass
            // still counts.
            if (lateralGap <= GameGlobals.ExpertPassDistance)
                boostIncrement = GameGlobals.ExpertBoostIncrement;   // always exactly the same move
            else if (lateralGap <= GameGlobals.SkilledPassDistance)
                boostIncrement = GameGlobals.SkilledBoostIncrement;  // different lane move
            // The gauge is clamped to 0..1 but never lowered: a gauge at 0.95 with 0.1 added
            // becomes 1, while a gauge of 1.5 from FillBoost stays at 1.5.
            boostGauge = Math.Max(boostGauge, GameMath.Clamp(0, 1, boostGauge + boostIncrement));
            ++trafficPassed;
            return true;
        }

        private uint crashes = 0;

        public uint Crashes
        {
            get
            {
                return crashes;
            }
        }

        public void Crashed()
        {
            ++crashes;
            this.boostGauge = 0;
            this.boostLevel = 0;
            this.multiplier = 1;
            this.distanceAlive = 0;
            // Moving the start a full duration before time zero ends any running extra multiplier
            // at once.
            this.extraMultiplierStart = -GameGlobals.ExtraMultiplierDuration;
            if (MotorHeat.Config.GameConfig.VibrationEnabled)
                Gamepad.Instance(owner).vibrateFor(0.6f, 0.6f, 800); // A bad bump
        }

        private void UpdateBoost()
        {
            Gamepad gp = Gamepad.Instance(this.owner);
            float oldvalue = this.boostLevel;
            this.boostLevel = gp.TriggerPosition(Trigger.Right);
            if (gp.ButtonStatus(Microsoft.Xna.Framework.Input.Buttons.A) ||
                gp.ButtonStatus(Microsoft.Xna.Framework.Input.Buttons.B) ||
                gp.ButtonStatus(Microsoft.Xna.Framework.Input.Buttons.X) ||
                gp.ButtonStatus(Microsoft.Xna.Framework.Input.Buttons.Y))
                this.boostLevel = 1;
            // Full boost empties a full gauge in BoostDuration seconds; for example, level 1, a
            // 0.02 s frame and a 4 s duration drain 0.005.
            boostGauge -= this.boostLevel * 
                Timer.DefaultTimer.LastIntervalSeconds / this.Stage.TrafficManager.BoostDuration;
            if (boostGauge <= 0)
            {
                // Running dry also zeroes the level before the speed is set, so an empty gauge
                // gives no extra speed.
                boostGauge = 0;
                boostLevel = 0;
            }
            else
            {
                if (this.boostLevel > 0)
                    usedBoost = true;

                if (oldvalue <= 0.5f && this.boostLevel > 0.5f)
                    if (OnTurboActivated != null)
                        OnTurboActivated();

                if (oldvalue == 0 && this.boostLevel > 0)
                    this.boostStart = this.Stage.Timer.TotalTime;
            }
            // Speed scales linearly with the level: level 0.5 with a BoostSpeedMultiplier of 1
            // gives 1.5 times the base speed.
            SetSpeed(this.Stage.TrafficManager.PlayerCarSpeed * (1 + boostLevel * GameGlobals.BoostSpeedMultiplier));
            if (MotorHeat.Config.GameConfig.VibrationEnabled)
                gp.setVibration(0.2f * this.boostLevel);
        }

        private void UpdateTurn()
        {
            Vector2 direction = Controls.Movement(owner);
            if (direction.X != 0)
            {
                // Lateral speed is multiplied by the frame time, so steering speed does not depend
                // on the frame rate.
                float velocity =
                    GameGlobals.TurnSpeed *
                    this.Stage.TrafficManager.PlayerTurnFactor *
                    Timer.DefaultTimer.LastIntervalSeconds;
                roadPosition.X += direction.X * velocity;
                // Lanes run from 0 to 4; at either edge the direction is zeroed so the aim point
                // stops leaning off the road.
                roadPosition.X = GameMath.Clamp(0, Road.Lanes - 1, roadPosition.X);

                if (roadPosition.X == 0 || roadPosition.X == Road.Lanes - 1)
                    direction.X = 0;
            }
            // GameMath.Damping with 0.85 eases aimPointX across frames toward a target that leans
            // from the lane position in the steering direction.
            aimPointX = GameMath.Damping(aimPointX, GameMath.Interpolate(this.roadPosition.X, this.roadPosition.X + 0.5f * direction.X, Road.Lanes - 1), 0.85f);
        }

        private void UpdateMultiplier()
        {
            distanceAlive += GameMath.Interpolate(1, 1.5f, BoostLevel) *
                this.Speed * Timer.DefaultTimer.LastIntervalSeconds;
            // Each 1000 units survived adds 0.1, so 5000 units give 1.5, plus ExtraMultiplierBonus
            // while that bonus is active.
            multiplier = 1 + (distanceAlive / 1000) * 0.1f;
            if (this.IsExtraMultiplier)
                multiplier += GameGlobals.ExtraMultiplierBonus;
        }

        #endregion

        #region Invulnerability

        /// <summary>
        /// Starting a full duration before time zero means a new car begins without invincibility.
        /// </summary>
        private long invincibleStart = -GameGlobals.InvincibilityDuration;
        public bool InvulnerabilityDueToCrash { get { return invulnerabilityDueToCrash; } }
        private bool invulnerabilityDueToCrash;
        public bool IsInvincible
        {
            get
            {
                // The window length depends on whether the last SetInvincible call came from a
                // crash.
                return this.invincibleStart + (this.invulnerabilityDueToCrash ? GameGlobals.CrashInvincibilityDuration : GameGlobals.InvincibilityDuration) >
                    this.Stage.Timer.TotalTime;
            }
        }
        public long InvincibleTimeLeft
        {
            get 
            {
                return this.invincibleStart +
                    (this.invulnerabilityDueToCrash ? GameGlobals.CrashInvincibilityDuration : GameGlobals.InvincibilityDuration) -
                    this.Stage.Timer.TotalTime;
            }
        }
        public bool IsExtraMultiplier
        {
            get
            {
                return extraMultiplierStart + GameGlobals.ExtraMultiplierDuration > this.Stage.Timer.TotalTime;
            }
        }
        public long ExtraMultiplierTimeLeft
        {
            get
            {
                return extraMultiplierStart + GameGlobals.ExtraMultiplierDuration - this.Stage.Timer.TotalTime;
            }
        }
        
        public void SetInvincible(bool dueToCrash)
        {
            this.invulnerabilityDueToCrash = dueToCrash;
            this.invincibleStart = this.Stage.Timer.TotalTime;
        }
        private long extraMultiplierStart = -GameGlobals.ExtraMultiplierDuration;
        public void SetExtraMultiplier()
        {
            this.extraMultiplierStart = this.Stage.Timer.TotalTime;
        }

        #endregion
        public PlayerCar(PlayerIndex owner)
            : base()
        {
            this.owner = owner;
            // Lane 2 is the middle of the five lanes, on the road's centre line.
            this.roadPosition.X = 2;
        }
    }
}
