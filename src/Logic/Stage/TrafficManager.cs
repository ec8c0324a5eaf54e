/*
 * Paces a stage by the player's distance along the road: each level sets a spawn rhythm, car
 * speed, turn factor, boost duration and a distance to cover within a time limit. While Active,
 * Update spawns a wave of traffic or a bonus each time the car passes the next appearance point,
 * then schedules the next one. The level-end, hurry-up and time-out checks in Update run whether
 * the manager is Active or Paused. It starts Paused, so Start or Resume must be called before
 * anything spawns.
 */
using Barrage;
using Barrage.Global;
using MotorHeat.Logic.Entities;
using MotorHeat.Logic.Mode;
using System.Collections.Generic;

namespace MotorHeat.Logic.Stage
{
    class TrafficManager
    {
        public enum ManagerState
        {
            Active,
            Paused
        }

        public delegate void LevelEndHandler();
        public delegate void HurryUpHandler();

        private ManagerState state;

        private float lastAppearance = 0f;
        private long lastLevelChange = 0L;

        private long remainingTime = 0L;
        private long timeLimit = 0L;
        private bool hurryUpAvailable = true;

        private Stage stage;
        private float nextAppearance = 0f;

        private uint currentLevel;
        private float currentBpm;
        private float playerCarSpeed;
        private float playerTurnFactor;
        private float boostDuration;
        private float initialDistance = 0f;
        private float distanceToAdvance;
        private List<int> usedLanes = new List<int>(3);

        public LevelEndHandler OnLevelEnd;
        public HurryUpHandler OnHurryUp;

        public TrafficManager(Stage stage)
        {
            currentLevel = 1;
            this.state = ManagerState.Paused;

            this.stage = stage;
            this.remainingTime = GameGlobals.StartingTime; //15 seconds
            SetLevel(currentLevel);
        }

        /// <summary>
        /// Levels count from 1; level 3, for example, gives 64 bpm, car speed 152, turn factor 1.1,
        /// boost 5.5 * 0.98^2, about 5.28, and 4000 units to cover from the current road position.
        /// </summary>
        public void SetLevel(uint level)
        {
            this.lastLevelChange = stage.Timer.TotalTime;

            this.currentLevel = level;
            this.currentBpm = 60 + (2 * (level - 1));
            this.playerCarSpeed = 140 + 6 * (level - 1);
            this.playerTurnFactor = 1f + 0.05f * (level - 1);
            this.boostDuration = 5.5f * (float)System.Math.Pow(0.98f, (level - 1));
            this.initialDistance = stage.PlayerCar.RoadPosition.Y;
            this.distanceToAdvance = 3000f + 500f * (level - 1);

            // The new limit is the time carried over plus one level duration, measured from
            // lastLevelChange.
            this.timeLimit = this.remainingTime + GameGlobals.LevelDuration; //30 seconds

            CalcNextAppearance();
        }

        /// <summary>
        /// The gap is one beat's worth of travel at playerCarSpeed, scaled by a random factor of
        /// 0.85 to 1.125; at level 1 that is 60 * 140 / 60 = 140 units, and 280 once the car is a
        /// quarter of the way through the level, where the beat rate halves.
        /// </summary>
        private void CalcNextAppearance()
        {
            float actualBpm = currentBpm;
            if (stage.PlayerCar.RoadPosition.Y >= initialDistance + 0.25f * distanceToAdvance)
                actualBpm *= 0.5f;

            this.nextAppearance = lastAppearance + (60f * playerCarSpeed / actualBpm) * GameMath.Random.NextFloat(0.85f, 1.125f);
        }

        public void Resume()
        {
            state = ManagerState.Active;
        }

        /// <summary>
        /// Reapplies the current level, resetting its start distance and timer, before activating.
        /// </summary>
        public void Start()
        {
            SetLevel(currentLevel);
            Resume();
        }

        public void Update()
        {
            if (state == ManagerState.Active)
            {
                // A lastAppearance of 0 means nothing has spawned yet, so the first active update
                // spawns at once.
                if (lastAppearance == 0f || stage.PlayerCar.RoadPosition.Y > nextAppearance)
                {
                    lastAppearance = stage.PlayerCar.RoadPosition.Y;

                    // Positive counts spawn that many cars in distinct lanes, -1 spawns a single
                    // traffic entry with the flag set, and -2 spawns a bonus. Before the quarter
                    // mark the odds are 40% one car, 20% a count of -1, 30% two cars and 10% a
                    // bonus; after it, three and four cars become possible.
                    int count = 0;
                    float rand = GameMath.Random.NextFloat();
                    if (stage.PlayerCar.RoadPosition.Y >= initialDistance + 0.25f * distanceToAdvance)
                    {
                        if (rand < 0.4f) count = 1;
                        else if (rand < 0.5f) count = -1;
                        else if (rand < 0.8f) count = 2;
                        else if (rand < 0.9f) count = 3;
                        else if (rand < 0.95f) count = 4;
                        else count = -2;
                    }
                    else
                    {
                        if (rand < 0.4f) count = 1;
                        else if (rand < 0.6f) count = -1;
                        else if (rand < 0.9f) count = 2;
                        else count = -2;
                    }

                    usedLanes.Clear();
                    if (count > 0)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            // Picks among the 5 - i lanes not yet taken, then shifts r past each
                            // used lane so lanes within one wave never repeat. usedLanes is kept in
                            // ascending order, so that shifting lands on a free lane.
                            int r = GameMath.Random.Next(Road.Lanes - i);

                            for (int j = 0; j < usedLanes.Count; j++)
                                if (r >= usedLanes[j])
                                    r++;

                            // Example with usedLanes [1, 3] and i = 2: r = 1 shifts past 1 to 2
                            // but not past 3, giving lane 2; r = 2 shifts to 3 and then to 4.
                            // BinarySearch misses, and its complement is the index that keeps the
                            // list sorted.
                            usedLanes.Insert(~usedLanes.BinarySearch(r), r);
                            stage.SpawnTraffic(r, GameGlobals.TrafficSpeed, GameMath.Random.NextFloat(-80, 80), false);
                        }
                    }
                    else if (count == -1)
                    {
                        int r = GameMath.Random.Next(Road.Lanes);
                        stage.SpawnTraffic(r, GameGlobals.TrafficSpeed, 0, true);
                    }
                    else
                    {
                        int r = GameMath.Random.Next(Road.Lanes);
                        // The bonus type is drawn from the values before Count.
                        stage.SpawnBonus(r, (BonusType)GameMath.Random.Next((int)BonusType.Count));
                    }


                    CalcNextAppearance();
                }
            }

            // Reaching the distance goal advances the level before OnLevelEnd is raised, so
            // handlers already see the new level.
            if (stage.PlayerCar.RoadPosition.Y >= initialDistance + distanceToAdvance)
            {
                NextLevel();

                if (this.OnLevelEnd != null)
                    this.OnLevelEnd();
            }

            long t = TimeLeft;

            // The hurry-up event fires once each time the remaining time drops below
            // GameGlobals.HurryUpTime and is re-armed when added time lifts it back above.
            if (t < GameGlobals.HurryUpTime) //10 seconds
            {
                if (hurryUpAvailable)
                {
                    hurryUpAvailable = false;
                    if (OnHurryUp != null)
                        OnHurryUp();
                }
            }
            else
            {
                hurryUpAvailable = true;
            }

            // Reaching exactly zero ends the stage through the current game.
            if (t == 0)
                GameManager.CurrentGame.FinishStage();
        }

        private void Pause()
        {
            state = ManagerState.Paused;
        }

        public uint CurrentLevel { get { return currentLevel; } }
        public float PlayerCarSpeed { get { return playerCarSpeed; } }
        public float PlayerTurnFactor { get { return playerTurnFactor; } }
        public float BoostDuration { get { return boostDuration; } }
        public long RemainingTime { get { return remainingTime; } }

        public float DistanceForNextLevel
        {
            get
            {
                if (state == ManagerState.Paused)
                    return distanceToAdvance;
                else
                    return System.Math.Max(0, initialDistance + distanceToAdvance - stage.PlayerCar.RoadPosition.Y);
            }
        }
        /// <summary>
        /// While Active this is the limit minus the time elapsed since the last level change,
        /// floored at 0.
        /// </summary>
        public long TimeLeft
        {
            get 
            {
                if (state == ManagerState.Paused)
                    return timeLimit - lastLevelChange;
                else
                    return (uint)System.Math.Max(0, timeLimit - (stage.Timer.TotalTime - lastLevelChange));
            }
        }

        public void AddExtraTime(uint time)
        {
            timeLimit += time;
        }

        /// <summary>
        /// Carries the unused time into the next level's limit.
        /// </summary>
        public void NextLevel()
        {
            remainingTime = TimeLeft;
            SetLevel(currentLevel + 1);
            Resume();
        }

        public void SubtractTime(uint time)
        {
            this.timeLimit -= time;
        }
    }
}
