using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Barrage.Global;
using Barrage.Language;
using Barrage.GameUtils.Scores;
using Barrage.GameUtils;
using MotorHeat.Scores;

namespace MotorHeat.Logic
{
    /// <summary>
    /// Timing, scoring and award tuning values. Durations are in milliseconds where the code marks
    /// them so.
    /// </summary>
    static class GameGlobals
    {
        #region Constant Variables

        #region Car Globals

        public const uint InvincibilityDuration = 6000;
        public const uint CrashInvincibilityDuration = 3000;
        public const float CarWidth = 2.3f;
        public const float CarLength = 5.6f;

        #endregion

        #region Level Globals

        public const float TurnSpeed = 3f;
        public const float TrafficLaneChangeTime = 1000;
        public const uint TrafficLaneChangeInterval = 750;
        public const float TrafficSpeed = 50;
        public const uint LevelDuration = 30000; // in ms
        public const uint StartingTime = 15000;

        #region Bonus Amounts

        /// <summary>
        /// How many points the player gets for getting an extra bonus.
        /// </summary>
        public const uint ExtraScoreBonus = 500000;

        /// <summary>
        /// How many more seconds the player gets when an extra time bonus is collected.
        /// </summary>
        public const uint ExtraTimeBonus = 10000;

        /// <summary>
        /// The amount of multiplier points the score multiplier gets extended by when an extra bonus is collected
        /// </summary>
        public const float ExtraMultiplierBonus = 5;

        /// <summary>
        /// How long an extra multiplier bonus exists before despawning
        /// </summary>
        public const uint ExtraMultiplierDuration = 15000;

        /// <summary>
        /// The amount of seconds that a boost lasts for when an extra boost is collected
        /// </summary>
        public const float ExtraBoostBonus = 4;

        #endregion

        #region Damage Globals

        /// <summary>
        /// A crash lasts as long as crash invincibility.
        /// </summary>
        public const uint CrashLength = 3000;
        public const uint CrashTimeLost = 10000;
        public const float BoostSpeedMultiplier = 0.4f;

        #endregion

        #region Score Globals

        /// <summary>
        /// A skilled pass is worth 5 times a normal pass, and an expert pass 20 times.
        /// </summary>
        public const uint Score_CarPassed = 100;
        public const uint Score_CarPassed_Skilled = 500;
        public const uint Score_CarPassed_Expert = 2000;

        /// <summary>
        /// The distance at which an opponents car qualifies as being skilled, but not quite expert.
        /// </summary>
        public const float SkilledPassDistance = 1f;

        /// <summary>
        /// The distance at which an opponents car qualifies as being a skilled drivers
        /// </summary>
        public const float ExpertPassDistance = 0.75f;

        /// <summary>
        /// The score multiplier that per-car score gets multiplied by during a boost
        /// </summary>
        public const float BoostScoreMultiplierFactor = 1.5f;

        public const uint SkilledTimeBonus = 250;
        public const uint ExpertTimeBonus = 500;

        public const float SkilledBoostIncrement = 0.15f;
        public const float ExpertBoostIncrement = 0.5f;

        #endregion

        /// <summary>
        /// The amount of time remaining when timer text will start pulsing.
        /// </summary>
        public const long HurryUpTime = 10000;

        /// <summary>
        /// Cars/props/other that spawn in the front get spawned at this distance, and removed at TrafficRemoveDistance
        /// </summary>
        public const float TrafficSpawnDistance = 500;

        /// <summary>
        /// Cars/props/other that spawn behind get spawned at this distance, and removed at SceneryRemoveDistance
        /// </summary>
        public const float ScenerySpawnDistance = 800;

        /// <summary>
        /// Cars that spawn in front get removed at this distance
        /// </summary>
        public const float TrafficRemoveDistance = 200;

        /// <summary>
        /// Cars that spawn behind get removed at this distance.
        /// </summary>
        public const float SceneryRemoveDistance = 300;

        #endregion

        #region Awards

        public const uint Award_AceDriver_ExpertCount = 100;

        /// <summary>
        /// 480000 ms is 8 minutes.
        /// </summary>
        public const uint Award_Heated_TimeLimit = 480000;

        public const long Award_ScoreOMatic_ScoreCount = 3000000;

        public const long Award_Turbocharged_Time = 60000;

        public const float Award_NowDontCrash_Multiplier = 10;

        public const uint Award_BadDay_CrashCount = 3;
        public const uint Award_BadDay_Time_Milliseconds = 30000;
        #endregion

        #endregion

        #region Methods

        #region Score calculations

        public const float Score_LevelUpTimeFactor = 1;

        /// <summary>
        /// Returns 1 + 1.2^(level - 1). Level 1 gives 2.0, level 2 gives 2.2 and level 3 gives
        /// 2.44. Level must be at least 1, because with uint arithmetic 0 - 1 wraps to
        /// uint.MaxValue and the result becomes infinity.
        /// </summary>
        public static float Score_LevelMultiplier(uint level)
        {
            return 1.0f + (float)Math.Pow(1.2f, level - 1);
        }

        #endregion

        #endregion
    }
}
