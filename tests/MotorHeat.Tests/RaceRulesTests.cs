using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Barrage.GameUtils.Awards;
using Barrage.Global;
using Barrage.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using MotorHeat.Logic.Entities;
using MotorHeat.Logic.Mode;
using MotorHeat.Logic.Mode.Sprint;
using MotorHeat.Logic.Stage;
using Xunit;
using RaceStage = MotorHeat.Logic.Stage.Stage;

namespace MotorHeat.Tests
{
    /// <summary>
    /// The rules of a sprint race, driven frame by frame through the game's own GameManager,
    /// SprintGameData and Stage. The road is kept clear of the TrafficManager's random waves unless a
    /// test says otherwise; tests place their own traffic and bonuses.
    /// </summary>
    public class RaceRulesTests : IDisposable
    {
        const PlayerIndex P1 = PlayerIndex.One;
        const float Frame1 = 1f / 60f;

        readonly SprintGameData game;
        readonly RaceStage stage;
        readonly HashSet<object> placed = new HashSet<object>();
        bool keepRoadClear = true;
        readonly string storage = GameRun.NewStorageDir();

        public RaceRulesTests()
        {
            Environment.SetEnvironmentVariable("XNA_STORAGE_DIR", storage);
            // The award manager is one per process: forget the profiles it has read, so this test's
            // awards start from the fresh (empty) save folder.
            ((IDictionary)typeof(AwardManager).GetField("profiles", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(AwardManager.Instance)).Clear();
            GameMath.Random = new GameRandom(4);
            Controls.ClearForcedPlayerIndex();
            Controls.ClearIndices();
            GamePad.SetState(P1, 0);
            Controls.Update();
            GameManager.SetConfig(new SprintGameConfig(P1));
            game = (SprintGameData)GameManager.CurrentGame;
            stage = game.LoadStage();
        }

        public void Dispose()
        {
            GameRun.RemoveStorageDir(storage);
        }

        PlayerCar Player { get { return stage.PlayerCar; } }
        TrafficManager Manager { get { return stage.TrafficManager; } }
        long Score { get { return game.SprintScoreManager.CurrentScore; } }
        /// <summary>The level's time limit: time left plus stage time spent (level 1 starts at stage time 0).</summary>
        long TimeLimit { get { return Manager.TimeLeft + stage.Timer.TotalTime; } }

        /// <summary>One engine frame with these buttons held on controller One.</summary>
        void Frame(Buttons held = 0)
        {
            GamePad.SetState(P1, held);
            Timer.DefaultTimer.Clock();
            Controls.Update();
            game.Update();
            if (keepRoadClear)
            {
                stage.TrafficCars.RemoveAll(t => !placed.Contains(t));
                stage.BonusItems.RemoveAll(b => !placed.Contains(b));
            }
        }

        void Frames(int n, Buttons held = 0)
        {
            for (int i = 0; i < n; i++) Frame(held);
        }

        /// <summary>Runs frames until done; returns how many it took.</summary>
        int Until(Func<bool> done, int max = 2000, Buttons held = 0)
        {
            int n = 0;
            for (; !done(); n++)
            {
                Assert.True(n < max, "condition not reached in " + max + " frames");
                Frame(held);
            }
            return n;
        }

        /// <summary>Runs the countdown; returns the car's distance when play began.</summary>
        float StartRace()
        {
            float y = 0;
            while (stage.StageState != StageState.Playing)
            {
                Assert.True(stage.Timer.TotalTime < 3100, "the countdown did not end");
                y = Player.RoadPosition.Y;
                Frame();
            }
            return y;
        }

        Traffic Car(int lane, float yOffset = -480, bool changesLanes = false)
        {
            stage.SpawnTraffic(lane, 50, yOffset, changesLanes);
            Traffic t = stage.TrafficCars[stage.TrafficCars.Count - 1];
            placed.Add(t);
            return t;
        }

        Bonus Drop(int lane, BonusType type)
        {
            stage.SpawnBonus(lane, type);
            Bonus b = stage.BonusItems[stage.BonusItems.Count - 1];
            placed.Add(b);
            return b;
        }

        /// <summary>Drives into a car in the player's lane (once crash invincibility is over) and
        /// through the crash pause.</summary>
        void CrashInto(bool changesLanes = false)
        {
            Until(() => !Player.IsInvincible);
            uint crashes = Player.Crashes;
            Car(2, -490, changesLanes);
            Until(() => Player.Crashes > crashes, 20);
            Until(() => stage.StageState != StageState.Crashed, 200);
        }

        static long Progress(string award) { return AwardManager.Instance.GetProgress(P1, award); }
        static bool Unlocked(string award) { return AwardManager.Instance.IsUnlocked(P1, award); }

        [Fact]
        public void CountdownRunsThreeSecondsOnAnEmptyRoadThenPlayStartsFromStageTimeZero()
        {
            keepRoadClear = false;
            int starts = 0;
            stage.OnStageStart += s => starts++;
            Assert.Equal(StageState.Created, stage.StageState);

            Frame();
            Assert.Equal(StageState.Starting, stage.StageState);
            Assert.Equal(3000, stage.CountdownTimeLeft);
            Frames(179);
            Assert.Equal(StageState.Starting, stage.StageState);
            // The countdown shows the full level: 45000 ms (15000 start + 30000) and 3000 units.
            Assert.Equal(45000, Manager.TimeLeft);
            Assert.Equal(3000f, Manager.DistanceForNextLevel);
            // The car rolls at level 1 speed, but no traffic comes during the countdown.
            Assert.Equal(140f, Player.Speed);
            Assert.Equal(179 * 140f / 60, Player.RoadPosition.Y, 1);
            Assert.Empty(stage.TrafficCars);
            Assert.Empty(stage.BonusItems);
            Assert.Equal(0, starts);

            Frame();
            Assert.Equal(StageState.Playing, stage.StageState);
            Assert.Equal(1, starts);
            Assert.Equal(0, stage.Timer.TotalTime);
            Assert.Equal(45000, Manager.TimeLeft);
            // The first wave comes at once, 500 (+-80) ahead.
            Assert.NotEmpty(stage.TrafficCars.Cast<object>().Concat(stage.BonusItems));
            Frames(60);
            Assert.InRange(stage.Timer.TotalTime, 999, 1000);
            Assert.Equal(45000 - stage.Timer.TotalTime, Manager.TimeLeft);
        }

        [Fact]
        public void PauseHoldsStageTimeAndTheCarOnlyWhilePlaying()
        {
            Frame();
            stage.Pause();
            Assert.Equal(StageState.Starting, stage.StageState);
            StartRace();
            Frames(60);

            long time = stage.Timer.TotalTime, left = Manager.TimeLeft;
            float y = Player.RoadPosition.Y;
            stage.Pause();
            Frames(120);
            Assert.True(stage.IsPaused);
            Assert.Equal(time, stage.Timer.TotalTime);
            Assert.Equal(left, Manager.TimeLeft);
            Assert.Equal(y, Player.RoadPosition.Y);

            stage.Resume();
            Frames(60);
            Assert.Equal(StageState.Playing, stage.StageState);
            Assert.InRange(stage.Timer.TotalTime, time + 999, time + 1001);
            Assert.Equal(y + 140f, Player.RoadPosition.Y, 1);
        }

        [Fact]
        public void CarsCollideAndBonusesAreTakenWithinAboutHalfALaneAndOneCarLength()
        {
            StartRace();
            var taken = new List<Bonus>();
            stage.OnBonus += (s, b) => taken.Add(b);
            int crashes = 0;
            stage.OnCarCrash += (s, t) => crashes++;

            // 0.6 lanes off: the car and the bonus in lane 1 slip by.
            Frames(8, Buttons.LeftThumbstickLeft);
            Assert.Equal(1.6f, Player.RoadPosition.X, 3);
            Traffic beside = Car(1, 0);
            Bonus missed = Drop(1, BonusType.Score);
            Until(() => beside.IsPassed && missed.RoadPosition.Y < Player.RoadPosition.Y - 10, 500);
            Assert.Equal(0, crashes);
            Assert.Empty(taken);

            // 0.55 lanes off: the bonus is taken, once, and leaves the road the next frame.
            Frame(Buttons.LeftThumbstickLeft);
            Assert.Equal(1.55f, Player.RoadPosition.X, 3);
            Bonus hit = Drop(1, BonusType.Score);
            Until(() => taken.Count == 1, 500);
            Assert.Same(hit, taken[0]);
            Assert.Contains(hit, stage.BonusItems);
            Frame();
            Assert.DoesNotContain(hit, stage.BonusItems);
            Frames(60);
            Assert.Single(taken);

            // ... and a car there is a crash, as soon as it is within one car length (5.6) ahead.
            Traffic wreck = Car(1);
            Until(() => crashes == 1, 60);
            Assert.InRange(wreck.RoadPosition.Y - Player.RoadPosition.Y, 5.6f - 1.5f, 5.6f);
            Assert.False(wreck.IsPassed);
        }

        [Fact]
        public void PassedCarCountsOnceAndLeavesTheFrameAfterFallingTwoHundredBehind()
        {
            StartRace();
            int passes = 0;
            stage.OnTrafficPassed += (s, t, valid) => passes++;

            Traffic car = Car(0);
            Until(() => car.IsPassed, 60);
            // Passed once more than a car's half length (2.8) behind.
            Assert.InRange(car.RoadPosition.Y - Player.RoadPosition.Y, -2.8f - 1.5f, -2.8f);
            Until(() => car.RoadPosition.Y < Player.RoadPosition.Y - 200, 300);
            Assert.Contains(car, stage.TrafficCars);
            Frame();
            Assert.DoesNotContain(car, stage.TrafficCars);
            Assert.Equal(1, passes);
            Assert.Equal(1u, Player.TrafficPassedCount);
        }

        [Fact]
        public void CrashFreezesTheRaceThreeSecondsThenResumesCrashInvincibleForThreeAndTenSecondsShort()
        {
            StartRace();
            int crashes = 0;
            stage.OnCarCrash += (s, t) => crashes++;
            Drop(2, BonusType.Multiplier);
            Until(() => Player.IsExtraMultiplier, 500);
            Frames(30, Buttons.A);
            Assert.True(Player.Multiplier > 6 && Player.BoostGauge < 1 && Player.BoostLevel == 1);

            // The crash empties the gauge, ends boost and multipliers (the bonus one too) and counts.
            Traffic wreck = Car(2, -490);
            Until(() => crashes == 1, 20, Buttons.A);
            Assert.Equal(StageState.Crashed, stage.StageState);
            Assert.Equal(0f, Player.BoostGauge);
            Assert.Equal(0f, Player.BoostLevel);
            Assert.Equal(1f, Player.Multiplier);
            Assert.False(Player.IsExtraMultiplier);
            Assert.Equal(1u, Player.Crashes);

            // Frozen for 3 s: no stage time, no movement, no second crash event, the wreck still there.
            long time = stage.Timer.TotalTime, left = Manager.TimeLeft;
            float y = Player.RoadPosition.Y;
            stage.Pause(); // asked for while crashed: ignored
            int frozen = Until(() => stage.StageState != StageState.Crashed, 200, Buttons.A);
            Assert.InRange(frozen, 180, 181);
            Assert.Equal(time, stage.Timer.TotalTime);
            Assert.Equal(y, Player.RoadPosition.Y);
            Assert.Contains(wreck, stage.TrafficCars);
            Assert.Equal(1, crashes);

            // Back to playing: 10 s fewer, invincible from the crash for 3000 ms; the wreck goes.
            Assert.Equal(StageState.Playing, stage.StageState);
            Assert.Equal(left - 10000, Manager.TimeLeft);
            Assert.True(Player.IsInvincible);
            Assert.True(Player.InvulnerabilityDueToCrash);
            Assert.Equal(3000, Player.InvincibleTimeLeft);
            Frame();
            Assert.DoesNotContain(wreck, stage.TrafficCars);

            // A car in the lane now drives through: no crash, and the pass earns nothing.
            Traffic ghost = Car(2, -490);
            Until(() => ghost.IsPassed, 60);
            Assert.Equal(1, crashes);
            Assert.Equal(0u, Player.TrafficPassedCount);
            Assert.Equal(0, Score);

            Until(() => !Player.IsInvincible, 200);
            Assert.InRange(stage.Timer.TotalTime - time, 3000, 3017);
            Car(2, -490);
            Until(() => crashes == 2, 20);
        }

        [Fact]
        public void WavesComeEvery140UnitsThenHalfAsOftenPastTheLevelsQuarterMark()
        {
            keepRoadClear = false;
            float start = StartRace();
            var seen = new HashSet<object>();
            // Each wave: the car's distance when it came, and what came (entity, lane, distance ahead).
            var waves = new List<Tuple<float, List<Tuple<Entity, float, float>>>>();
            do
            {
                float y = Player.RoadPosition.Y;
                var fresh = stage.TrafficCars.Cast<Entity>().Concat(stage.BonusItems).Where(o => seen.Add(o))
                    .Select(o => Tuple.Create(o, o.RoadPosition.X, o.RoadPosition.Y - y)).ToList();
                if (fresh.Count > 0) waves.Add(Tuple.Create(y, fresh));
                // Seen, they leave the road, so that no crash ends the race early.
                stage.TrafficCars.Clear();
                stage.BonusItems.Clear();
                Assert.False(stage.IsFinished, "the race ended before 2500 units");
                Frame();
            } while (Player.RoadPosition.Y < start + 2500);

            Assert.Equal(start + 140f / 60, waves[0].Item1, 2);
            Assert.Contains(waves, w => w.Item1 >= start + 750);
            for (int i = 0; i < waves.Count; i++)
            {
                bool early = waves[i].Item1 < start + 750;
                var cars = waves[i].Item2.Where(e => e.Item1 is Traffic).ToList();
                var bonuses = waves[i].Item2.Where(e => e.Item1 is Bonus).ToList();
                // One bonus 500 ahead, one lane-changing car, or 1-2 plain cars (up to 4 past the
                // quarter mark), 500 +- 80 ahead at speed 50.
                Assert.True(bonuses.Count == 1 && cars.Count == 0 && Math.Abs(bonuses[0].Item3 - 500) < 0.01f
                    || cars.Count == 1 && ((Traffic)cars[0].Item1).ChangeLanes
                    || cars.Count >= 1 && cars.Count <= (early ? 2 : 4) && cars.All(c => !((Traffic)c.Item1).ChangeLanes));
                foreach (var c in cars)
                {
                    Assert.Equal(50f, c.Item1.Speed);
                    Assert.InRange(c.Item2, 0, 4);
                    Assert.InRange(c.Item3, 420f, 580f);
                }
                Assert.Equal(cars.Count, cars.Select(c => c.Item2).Distinct().Count());
                // Gap = 60 * 140 / 60 bpm = 140 units, times 0.85 to 1.125; doubled past the quarter mark.
                if (i + 1 < waves.Count)
                {
                    float gap = waves[i + 1].Item1 - waves[i].Item1, scale = early ? 1 : 2;
                    Assert.InRange(gap, 119f * scale, 157.5f * scale + 140f / 60);
                }
            }
        }

        [Fact]
        public void SceneryOfAKindNeverSharesAPlaceFromTheFirstFrame()
        {
            // The car stands still until its first update: that must not make a zero gap.
            Frames(3);
            Assert.NotEmpty(stage.SceneryItems);
            foreach (var kind in stage.SceneryItems.GroupBy(i => i.Type))
                Assert.Equal(kind.Count(), kind.Select(i => i.RoadPositionY).Distinct().Count());
        }

        [Fact]
        public void EachLevelIsFasterLongerAndCarriesItsUnspentTimePlusThirtySecondsAndPaysItAsBonus()
        {
            float start = StartRace();
            int levelUps = 0;
            stage.OnLevelPassed += s => levelUps++;
            Assert.Equal(140f, Player.Speed);

            // Level 2 after 3000 units: speed 146, 3500 units more, boost 5.5 * 0.98 s, turning x1.05.
            Until(() => Manager.CurrentLevel == 2, 1400);
            Assert.Equal(1, levelUps);
            Assert.InRange(Player.RoadPosition.Y - start, 3000f, 3000f + 140f / 60);
            long remaining = Manager.RemainingTime;
            Assert.Equal(45000 - stage.Timer.TotalTime, remaining);
            Assert.Equal(remaining + 30000, Manager.TimeLeft);
            Assert.Equal(3500f, Manager.DistanceForNextLevel);
            Assert.Equal((long)(uint)(remaining * 2.2f), Score);
            Frame(Buttons.A | Buttons.LeftThumbstickRight);
            Assert.Equal(146f * 1.4f, Player.Speed, 3);
            Assert.Equal(1 - Frame1 / (5.5f * 0.98f), Player.BoostGauge, 5);
            Assert.Equal(2 + 3 * 1.05f * Frame1, Player.RoadPosition.X, 5);
            Frame();
            Assert.Equal(146f, Player.Speed);
        }

        [Fact]
        public void TimeRunningOutWarnsOnceBelowTenSecondsAndFinishesTheRaceAtZero()
        {
            StartRace();
            int hurryUps = 0, finished = 0;
            stage.OnHurryUp += s => hurryUps++;
            game.OnStageFinished += d => finished++;

            Manager.SubtractTime(36000);
            Assert.Equal(9000, Manager.TimeLeft);
            Frames(60);
            Assert.Equal(1, hurryUps);
            // Lifted back over ten seconds, the warning re-arms and comes once more.
            Manager.AddExtraTime(4000);
            Frame();
            Assert.True(Manager.TimeLeft >= 10000);
            Until(() => hurryUps == 2, 200);
            Assert.InRange(Manager.TimeLeft, 9983, 9999);

            Until(() => finished == 1, 700);
            Assert.Equal(0, Manager.TimeLeft);
            Assert.InRange(stage.Timer.TotalTime, 13000, 13016);
            Assert.True(stage.IsFinished);
            long time = stage.Timer.TotalTime;
            float y = Player.RoadPosition.Y;
            Frames(60);
            Assert.Equal(1, finished);
            Assert.Equal(2, hurryUps);
            Assert.Equal(time, stage.Timer.TotalTime);
            Assert.Equal(y, Player.RoadPosition.Y);
        }

        [Fact]
        public void FullBoostDrainsTheGaugeInFiveAndAHalfSecondsAtFortyPercentMoreSpeed()
        {
            StartRace();
            int turbos = 0;
            Player.OnTurboActivated += () => turbos++;
            Assert.Equal(1f, Player.BoostGauge);
            Assert.False(Player.UsedBoost);

            Frames(60, Buttons.RightTrigger);
            Assert.Equal(1 - 1 / 5.5f, Player.BoostGauge, 3);
            Assert.Equal(140f * 1.4f, Player.Speed, 3);
            Assert.True(Player.UsedBoost);
            Assert.InRange(Player.BoostTime, 980, 1000);

            // A face button boosts as fully as the trigger, until the gauge is empty at 5.5 s.
            int frames = 60 + Until(() => Player.BoostGauge == 0, 400, Buttons.A);
            Assert.InRange(frames, 329, 331);
            Assert.Equal(0f, Player.BoostLevel);
            Assert.Equal(140f, Player.Speed);
            Frames(10, Buttons.A);
            Assert.Equal(140f, Player.Speed);
            Assert.Equal(1, turbos);
        }

        [Fact]
        public void PassesPayByLateralGapPlainCloseAndExpertInGaugeScoreAndTime()
        {
            StartRace();
            Until(() => Player.BoostGauge == 0, 400, Buttons.A);
            var gains = new List<uint>();
            game.SprintScoreManager.OnScoreChanged += s => gains.Add(s);
            var multipliers = new List<float>();
            stage.OnTrafficPassed += (s, t, valid) => { Assert.True(valid); multipliers.Add(Player.Multiplier); };
            long limit = TimeLimit;
            Assert.Equal(45000, limit);

            // From x = 2.1: lane 3 is 0.9 away (close: 500, +0.15 gauge), lane 1 is 1.1 away (plain: 100, +0).
            Frames(2, Buttons.LeftThumbstickRight);
            Traffic close = Car(3);
            Until(() => close.IsPassed, 60);
            Assert.Equal(0.15f, Player.BoostGauge, 5);
            Assert.Equal((uint)(multipliers[0] * 500f * 2f), gains[0]);
            Assert.Equal(1, Progress("skilled_driver"));
            Traffic wide = Car(1);
            Until(() => wide.IsPassed, 60);
            Assert.Equal(0.15f, Player.BoostGauge, 5);
            Assert.Equal((uint)(multipliers[1] * 100f * 2f), gains[1]);
            Assert.Equal(limit, TimeLimit);

            // From x = 2.3: lane 3 is 0.7 away (expert: 2000, +0.5 gauge, +500 ms); the gauge stops at 1.
            Frames(4, Buttons.LeftThumbstickRight);
            for (int i = 2; i < 4; i++)
            {
                Traffic expert = Car(3);
                Until(() => expert.IsPassed, 60);
                Assert.Equal((uint)(multipliers[i] * 2000f * 2f), gains[i]);
            }
            Assert.Equal(1f, Player.BoostGauge);
            Assert.Equal(limit + 1000, TimeLimit);
            Assert.Equal(2, Progress("expert_driver"));
            Assert.Equal(1, Progress("skilled_driver"));
            Assert.Equal(4, Progress("hello_willamette"));
            Assert.Equal(4u, Player.TrafficPassedCount);
            Assert.Equal(gains.Sum(g => (long)g), Score);
            Assert.Equal(Score, Progress("billion_dollar_driver"));
        }

        [Fact]
        public void MultiplierGrowsATenthPerThousandUnitsAndHalfAgainFasterUnderBoost()
        {
            float start = StartRace();
            Frames(300);
            Assert.Equal(1 + (Player.RoadPosition.Y - start) / 10000, Player.Multiplier, 4);

            float m = Player.Multiplier, y = Player.RoadPosition.Y;
            Frames(120, Buttons.A);
            Assert.Equal(m + 1.5f * (Player.RoadPosition.Y - y) / 10000, Player.Multiplier, 4);
            Assert.Equal(m + 1.5f * 196f * 2 / 10000, Player.Multiplier, 3);
        }

        [Fact]
        public void EachBonusTypeAppliesItsEffectAndAllFiveUnlockBonusCandy()
        {
            float start = StartRace();
            var got = new List<BonusType>();
            stage.OnBonus += (s, b) => got.Add(b.BonusType);
            int crashes = 0;
            stage.OnCarCrash += (s, t) => crashes++;
            Action<BonusType> collect = type =>
            {
                int n = got.Count;
                Drop(2, type);
                Until(() => got.Count > n, 400);
                Assert.Equal(type, got[n]);
            };

            collect(BonusType.Time);
            Assert.Equal(45000 + 10000, TimeLimit);
            collect(BonusType.Score);
            Assert.Equal(500000, Score);

            // Boost fills the gauge to 4, which a pass does not clamp back to 1.
            collect(BonusType.Boost);
            Assert.Equal(4f, Player.BoostGauge);
            Traffic close = Car(3);
            Until(() => close.IsPassed, 60);
            Assert.Equal(4f, Player.BoostGauge);

            // Invulnerability: 6000 ms in which traffic drives through and passes still count.
            collect(BonusType.Invulnerability);
            long taken = stage.Timer.TotalTime;
            Assert.True(Player.IsInvincible);
            Assert.False(Player.InvulnerabilityDueToCrash);
            Assert.Equal(6000, Player.InvincibleTimeLeft);
            Traffic ghost = Car(2, -490);
            Until(() => ghost.IsPassed, 60);
            Assert.Equal(0, crashes);
            Assert.Equal(2u, Player.TrafficPassedCount);
            Assert.False(Unlocked("bonus_candy"));

            // Multiplier: +5 for 15000 ms. The fifth kind unlocks bonus_candy.
            collect(BonusType.Multiplier);
            Assert.True(Unlocked("bonus_candy"));
            Assert.Equal(5, Progress("buffed_up"));
            long multiplied = stage.Timer.TotalTime;
            Frame();
            Assert.Equal(6 + (Player.RoadPosition.Y - start) / 10000, Player.Multiplier, 3);
            Assert.InRange(taken + 6000 - stage.Timer.TotalTime, 0, Player.InvincibleTimeLeft);
            Until(() => !Player.IsInvincible, 400);
            Assert.InRange(stage.Timer.TotalTime - taken, 6000, 6017);
            Until(() => !Player.IsExtraMultiplier, 1000);
            Assert.InRange(stage.Timer.TotalTime - multiplied, 15000, 15017);
            Frame();
            Assert.Equal(1 + (Player.RoadPosition.Y - start) / 10000, Player.Multiplier, 3);
        }

        [Fact]
        public void EveryCrashCountsTowardsItsAwardsAndBadDayNeedsThreeWithinThirtySeconds()
        {
            StartRace();
            CrashInto(changesLanes: true);
            Assert.Equal(1, Progress("all_risks_insurance"));
            Assert.Equal(1, Progress("they_do_it_on_purpose"));

            // Crashes at ~0 s, ~28.5 s and ~31.6 s: the first is over 30 s old, so only two count.
            Until(() => stage.Timer.TotalTime >= 28500, 1800);
            CrashInto();
            CrashInto();
            Assert.False(Unlocked("bad_day"));
            CrashInto();
            Assert.True(Unlocked("bad_day"));
            Assert.Equal(4u, Player.Crashes);
            Assert.Equal(4, Progress("all_risks_insurance"));
            Assert.Equal(1, Progress("they_do_it_on_purpose"));
        }

        [Fact]
        public void RegeneratedRoadContinuesWhereTheOldOneEnded()
        {
            GameMath.Random = new GameRandom(7);
            Road road = Road.LoadRoad();
            var old = (Road.RoadPoint[])road.Points.Clone();
            float[] at = Enumerable.Range(0, 18).Select(i => 2000f + i * 100).ToArray();
            Vector3[] before = at.Select(road.GetPos).ToArray();

            // Every 2500 units past the start (-750 offset + 13 strips) the back half is dropped.
            Assert.False(road.checkGeneration(2500));
            Assert.True(road.checkGeneration(2501));
            Assert.Equal(1750f, road.AdvancedOffset);

            // The kept half is the same road, moved so that its last point is the origin.
            Vector3 end = old[Road.Strips - 1].center;
            for (int i = 0; i < at.Length; i++)
                Assert.True((before[i] - end - road.GetPos(at[i])).Length() < 0.01f, "distance " + at[i]);

            // The new half starts one strip on from there, heading on at a turn rate within 0.3.
            Road.RoadPoint[] p = road.Points;
            Assert.Equal(Vector3.Zero, p[9].center);
            Assert.Equal(old[19].yaw, p[9].yaw);
            for (int i = 10; i < Road.Strips; i++)
            {
                Vector3 step = p[i].center - p[i - 1].center;
                Assert.True((step - p[i].forward * Road.StripLength).Length() < 0.01f, "strip " + i);
                Assert.InRange(p[i].yaw - p[i - 1].yaw, -0.3f - 1e-5f, 0.3f + 1e-5f);
            }
            Assert.False(road.checkGeneration(5000));
            Assert.True(road.checkGeneration(5001));
        }

    }
}
