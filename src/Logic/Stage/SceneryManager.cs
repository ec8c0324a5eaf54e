using System;
using System.Collections.Generic;
using Barrage.Global;

namespace MotorHeat.Logic.Stage {
    class SceneryManager {
        public class Spawner {
            private SceneryType sceneryType;
            public SceneryType SceneryType {
                get { return sceneryType; }
            }

            private float nextAppearance;
            public float NextAppearance {
                get { return nextAppearance; }
            }

            public bool ShouldSpawn ( float playerPosition ) {
                // An item is due once its position comes within 800 road units ahead of the player.
                return nextAppearance <= playerPosition + GameGlobals.ScenerySpawnDistance;
            }

            private float currentBpm = 45;

            /* Places an item in the road about every 60 / bpm seconds */
            public Spawner ( SceneryType type, float bpm, float playerCarSpeed ) {
                currentBpm = bpm;
                this.sceneryType = type;

                // Passing -800 leaves nextAppearance at one random gap past 0, because the player
                // position is not read.
                CalcNextAppearance ( -GameGlobals.ScenerySpawnDistance, playerCarSpeed ); // Ask for a spawn correctly
            }

            public void CalcNextAppearance ( float playerPosition, float playerCarSpeed ) { // Playerposition is not used at the moment
                // The gap is the distance covered in 60 / bpm seconds at the given speed, jittered
                // by 0.85 to 1.125. For example, speed 100 at 180 bpm gives about 33.3 units, so
                // 28.3 to 37.5. The speed is sampled when the gap is computed.
                nextAppearance += GameMath.Random.NextFloat ( 0.85f, 1.125f ) * 60.0f * playerCarSpeed / currentBpm;
            }
        }

        private List<Spawner> spawners = new List<Spawner> ();
        private ManagerState state;
        private Stage stage;

        public enum ManagerState {
            Active,
            Paused
        }

        public SceneryManager ( Stage stage ) {
            state = ManagerState.Paused;
            this.stage = stage;

            Init ();
        }

        private void Init () {
            // A low bpm places rare, widely spaced items such as signs and billboards. A bpm of
            // 180 places trees and stones densely.
            // The car stands still until its first update, so the first gaps use the level's speed.
            spawners.Add ( new Spawner ( SceneryType.BigSign, 5, stage.TrafficManager.PlayerCarSpeed ) );
            spawners.Add ( new Spawner ( SceneryType.PalmTree, 180, stage.TrafficManager.PlayerCarSpeed ) );
            spawners.Add ( new Spawner ( SceneryType.Stones, 180, stage.TrafficManager.PlayerCarSpeed ) );
            spawners.Add ( new Spawner ( SceneryType.Billboard, 8, stage.TrafficManager.PlayerCarSpeed ) );
            spawners.Add ( new Spawner ( SceneryType.Billboard2, 8, stage.TrafficManager.PlayerCarSpeed ) );
        }

        public void Start () {
            Resume ();
        }

        public void Update () {
            if ( state == ManagerState.Active ) {
                foreach ( Spawner spawner in spawners ) {
                    // Each spawner places at most one item per Update. If several appearances fall
                    // due at once, they are emitted over the following frames.
                    if ( spawner.ShouldSpawn ( stage.PlayerCar.RoadPosition.Y ) ) {
                        // The item is placed at its planned road position, not at the player's
                        // position, so the spacing is independent of the frame rate.
                        stage.SpawnScenery ( spawner.SceneryType, spawner.NextAppearance );
                        // Never below the level's speed, so a car not yet moving gives no zero gap.
                        spawner.CalcNextAppearance ( stage.PlayerCar.RoadPosition.Y, Math.Max ( stage.PlayerCar.Speed, stage.TrafficManager.PlayerCarSpeed ) );
                    }
                }
            }
        }

        private void Pause () {
            state = ManagerState.Paused;
        }

        public void Resume () {
            state = ManagerState.Active;
        }
    }
}
