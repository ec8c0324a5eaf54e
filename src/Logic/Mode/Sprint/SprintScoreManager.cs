/*
 * Keeps the player's score in sprint mode and drives award progress from stage events. The
 * constructor subscribes to the stage's traffic-passed, level-passed, extra-score, crash and bonus
 * events; each handler adds points to the running total, unlocks or advances awards, or both.
 * Every score change goes through Invoke, which also counts the points towards an award and raises
 * OnScoreChanged with the amount added. State shared across handlers includes the set of bonus
 * types collected, a window of recent crash times, and the crash and expert-pass counters.
 */
using System;
using System.Collections;
using Barrage;
using MotorHeat.Logic.Entities;
using MotorHeat.Logic.Stage;
using System.Collections.Generic;
using Barrage.GameUtils.Awards;

namespace MotorHeat.Logic.Mode.Sprint
{
    class SprintScoreManager : ScoreManager
    {
        public delegate void ScoreChangedHandler(uint score);

        public event ScoreChangedHandler OnScoreChanged;

        public float Multiplier
        {
            get { return stage.PlayerCar.Multiplier; }
        }

        private long score = 0;

        /// <summary>
        /// One bit per bonus type, set when that type is picked up; checked for "all collected" and
        /// for "none collected".
        /// </summary>
        private BitArray collectedBonusTypes = new BitArray((int)BonusType.Count);

        private uint crashCount = 0;

        /// <summary>
        /// Timestamps of recent crashes in stage time, trimmed to a sliding window on each crash.
        /// </summary>
        private Queue<long> crashes = new Queue<long>(5);

        private uint expertCount = 0;

        public SprintScoreManager(Stage.Stage stage, SprintGameConfig config)
            : base(stage)
        {
            stage.OnTrafficPassed += OnTrafficPassed;
            stage.OnLevelPassed += OnLevelPassed;
            stage.OnExtraScore += OnExtraScore;
            stage.OnCarCrash += OnCarCrash;
            stage.OnBonus += OnBonus;
        }

        private void OnBonus(Stage.Stage s, Bonus b)
        {
            AwardManager.Instance.IncAwardProgress(stage.PlayerCar.Owner, MotorHeatAwards.BuffedUp);

            collectedBonusTypes[(int)b.BonusType] = true;

            // BonusCandy is unlocked only once every bonus type has been collected at least once.
            bool unlock = true;
            foreach (bool bit in collectedBonusTypes)
                if (!bit)
                {
                    unlock = false;
                    break;
                }
            if (unlock)
                AwardManager.Instance.UnlockAward(stage.PlayerCar.Owner, MotorHeatAwards.BonusCandy);
        }

        private void OnCarCrash(Stage.Stage s, Traffic t)
        {
            // The new timestamp is queued first, so the queue is not empty when the loop below
            // starts peeking.
            crashes.Enqueue(stage.Timer.TotalTime);
            // Drops crashes older than the window, so Count is the number of crashes within the
            // last Award_BadDay_Time_Milliseconds.
            while (crashes.Peek() < stage.Timer.TotalTime - GameGlobals.Award_BadDay_Time_Milliseconds)
                crashes.Dequeue();
            if (crashes.Count >= GameGlobals.Award_BadDay_CrashCount)
                AwardManager.Instance.UnlockAward(stage.PlayerCar.Owner, MotorHeatAwards.BadDay);
            crashCount++;
            AwardManager.Instance.IncAwardProgress(stage.PlayerCar.Owner, MotorHeatAwards.AllRisksInsurance);
            if (t.ChangeLanes)
                AwardManager.Instance.IncAwardProgress(stage.PlayerCar.Owner, MotorHeatAwards.TheyDoItOnPurpose);
        }

        private void OnLevelPassed(Stage.Stage s)
        {
            // The level bonus is the remaining time times a time factor times the level
            // multiplier, truncated to uint; the car's multiplier is not applied here.
            uint extraScore = (uint)((stage.TrafficManager.RemainingTime * GameGlobals.Score_LevelUpTimeFactor) * GameGlobals.Score_LevelMultiplier(stage.TrafficManager.CurrentLevel));
            score += extraScore;
            Invoke(extraScore);

            // Level-specific awards are tested after the bonus is added, so the score checked at
            // level 10 already includes that level's bonus.
            if (stage.TrafficManager.CurrentLevel == 5)
            {
                if (!stage.PlayerCar.UsedBoost)
                    AwardManager.Instance.UnlockAward(stage.PlayerCar.Owner, MotorHeatAwards.Booring);
            }
            else if (stage.TrafficManager.CurrentLevel == 6)
                AwardManager.Instance.UnlockAward(stage.PlayerCar.Owner, MotorHeatAwards.StartingUp);
            else if (stage.TrafficManager.CurrentLevel == 10)
            {
                if (score >= GameGlobals.Award_ScoreOMatic_ScoreCount)
                    AwardManager.Instance.UnlockAward(stage.PlayerCar.Owner, MotorHeatAwards.ScoreOMatic);
                if (crashCount == 0)
                    AwardManager.Instance.UnlockAward(stage.PlayerCar.Owner, MotorHeatAwards.Flawless);
            }
            else if (stage.TrafficManager.CurrentLevel == 11)
                AwardManager.Instance.UnlockAward(stage.PlayerCar.Owner, MotorHeatAwards.Midnighter);
            else if (stage.TrafficManager.CurrentLevel == 15)
            {
                // Natural needs the opposite of BonusCandy: no bit set at all, meaning no bonus
                // was collected.
                bool unlock = true;
                foreach (bool bit in collectedBonusTypes)
                    if (bit)
                    {
                        unlock = false;
                        break;
                    }
                if (unlock)
                    AwardManager.Instance.UnlockAward(stage.PlayerCar.Owner, MotorHeatAwards.Natural);
                if (stage.Timer.TotalTime <= GameGlobals.Award_Heated_TimeLimit)
                    AwardManager.Instance.UnlockAward(stage.PlayerCar.Owner, MotorHeatAwards.Heated);
            }
            else if (stage.TrafficManager.CurrentLevel == 21)
                AwardManager.Instance.UnlockAward(stage.PlayerCar.Owner, MotorHeatAwards.Gifted);
        }

        public override long CurrentScore
        {
            get { return score; }
        }

        public void OnExtraScore(Stage.Stage s, uint extraScore)
        {
            // Added as given, without the car or level multipliers.
            score += extraScore;

            Invoke(extraScore);
        }

        public void OnTrafficPassed(Stage.Stage s, Traffic t, bool valid)
        {
            // Passes reported as not valid give no score, time or award progress.
            if (!valid)
                return;

            float lateralGap = Math.Abs(s.PlayerCar.RoadPosition.X - t.RoadPosition.X);
            uint extraScore = 0;
            uint extraTime = 0;

            // Tiers run from widest to narrowest gap: above SkilledPassDistance is a normal pass,
            // above ExpertPassDistance is skilled, anything closer is expert.
            if (lateralGap > GameGlobals.SkilledPassDistance)
            {
                extraScore = GameGlobals.Score_CarPassed;
            }
            else if (lateralGap > GameGlobals.ExpertPassDistance)
            {
                extraScore = GameGlobals.Score_CarPassed_Skilled;
                AwardManager.Instance.IncAwardProgress(stage.PlayerCar.Owner, MotorHeatAwards.SkilledDriver);
            }
            else
            {
                expertCount++;
                // Equality means AceDriver is unlocked only on the exact pass that reaches the
                // count.
                if (expertCount == GameGlobals.Award_AceDriver_ExpertCount)
                    AwardManager.Instance.UnlockAward(stage.PlayerCar.Owner, MotorHeatAwards.AceDriver);
                extraScore = GameGlobals.Score_CarPassed_Expert;
                extraTime = GameGlobals.ExpertTimeBonus;
                AwardManager.Instance.IncAwardProgress(stage.PlayerCar.Owner, MotorHeatAwards.ExpertDriver);
            }

            // Base points are scaled by both multipliers, e.g. 100 points at car multiplier 2 and
            // level multiplier 1.5 give 300.
            extraScore = (uint)(Multiplier * extraScore * GameGlobals.Score_LevelMultiplier(stage.TrafficManager.CurrentLevel));

            // Called for every valid pass; extraTime stays 0 unless the pass was expert.
            stage.TrafficManager.AddExtraTime(extraTime);
            score += extraScore;

            Invoke(extraScore);

            AwardManager.Instance.IncAwardProgress(stage.PlayerCar.Owner, MotorHeatAwards.HelloWillamete);
        }

        protected void Invoke(uint extraScore)
        {
            // Points also feed BillionDollarDriver progress, by the amount added.
            AwardManager.Instance.IncAwardProgress(stage.PlayerCar.Owner, MotorHeatAwards.BillionDollarDriver, extraScore);
            if (OnScoreChanged != null)
                OnScoreChanged(extraScore);
        }
    }
}
