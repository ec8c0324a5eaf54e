/*
 * Drives a traffic car that either keeps its lane or, when lane changing is enabled, periodically
 * slides one lane left or right. Update schedules each change at a randomized interval and
 * interpolates the target lane over a fixed change time. It then damps the actual X toward that
 * target and steers the aim point that the base car class reads through the AimPoint override. The
 * constructor fixes the position, the speed, a random color and a random car type.
 */
using System;

using Barrage.Elements;
using Barrage.Items;
using Barrage.Meshes;
using Barrage.Textures;
using Barrage.Global;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MotorHeat.Logic.Entities {
    internal class Traffic : CarEntity {

        private bool changeLanes = false;
        private Color color;
        public Color Color {
            get { return color; } 
        }

        private bool isChanging = false;
        private long lastLaneChange = 0;
        private long nextLaneChange = 0;
        private int changeStartX = 0;

        public bool ChangeLanes {
            get { return changeLanes; }
        }
        public bool IsChanging {
            get { return isChanging; }
        }
        public bool LateralDirection {
            get { return lateralDirection; }
        }

        private bool lateralDirection = false;

        private float aimPointX = 0;

        private TrafficCarType carType;
        public TrafficCarType CarType {
            get { return carType; } 
        }

        private bool passed = false;

        public Traffic(Vector2 initialPosition, float speed, bool changeLanes) {
            this.changeLanes = changeLanes;
            roadPosition = initialPosition;
            SetSpeed(speed);

            // Hue is random for both kinds. Lane-changing cars use saturation 0.4 and value 1.5.
            // Other cars use saturation 0.6 and a random value between 0.3 and 0.8.
            if (!changeLanes)
                color = GameMath.HSVtoRGB(new Vector3(GameMath.Random.NextFloat(), 0.6f, 0.3f + GameMath.Random.NextFloat() * 0.5f));
            else
                color = GameMath.HSVtoRGB(new Vector3(GameMath.Random.NextFloat(), 0.4f, 1.5f));

            // Picks one of the TrafficCarType values before Count at random.
            carType = (TrafficCarType)GameMath.Random.Next((int)TrafficCarType.Count);
        }

        protected override Vector2 AimPoint {
            get {
                // The aim point lies 100 road units ahead in Y, at the steered X.
                return new Vector2(aimPointX, roadPosition.Y + 100);
            }
        }

        public bool IsPassed {
            get { return passed; }
        }

        /// <summary>
        /// Nothing here clears the passed flag once it is set.
        /// </summary>
        public void SetPassed() {
            passed = true;
        }

        public override void Update() {

            if (changeLanes) {
                if (!isChanging) {
                    // Zero means no change is scheduled yet. The next change lands 0.8 to 1.2
                    // times the configured interval from now, e.g. between 4000 and 6000 for an
                    // interval of 5000.
                    if (nextLaneChange == 0)
                        nextLaneChange = Stage.Timer.TotalTime + (long)(GameMath.Random.NextFloat(0.8f, 1.2f) * GameGlobals.TrafficLaneChangeInterval);


                    if (Stage.Timer.TotalTime > nextLaneChange) {
                        isChanging = true;
                        lateralDirection = GameMath.Random.NextBool();
                        // A car at the left edge (X ≤ 0.1) is forced to move right (+1), and one
                        // at the right edge (X ≥ 3.9) is forced left. This keeps the target inside
                        // the 0–4 range that the X clamp enforces.
                        if (roadPosition.X <= 0.1f)
                            lateralDirection = true;
                        if (roadPosition.X >= 3.9f)
                            lateralDirection = false;

                        // The start lane is X rounded, so a car at 2.3 moving right targets 3.
                        changeStartX = (int)Math.Round(roadPosition.X);
                        lastLaneChange = Stage.Timer.TotalTime;
                    }
                }

                float laneOffset = 0;
                float laneChangeX = roadPosition.X;
                if (isChanging) {
                    float changeEndX = changeStartX + (lateralDirection ? 1 : -1);

                    float delta = (Stage.Timer.TotalTime - lastLaneChange) / GameGlobals.TrafficLaneChangeTime; //percentage relative to 1 second
                    delta = GameMath.Clamp(0, 1, delta);
                    laneChangeX = GameMath.Interpolate(changeStartX, changeEndX, delta);

                    // When the interpolation completes, the change ends and the next one is
                    // scheduled from this moment.
                    if (delta >= 1) {
                        isChanging = false;
                        nextLaneChange = Stage.Timer.TotalTime + (long)(GameMath.Random.NextFloat(0.8f, 1.2f) * GameGlobals.TrafficLaneChangeInterval);
                    }

                    laneOffset = lateralDirection ? 1 : -1;
                }
                // X is damped toward the interpolated target instead of jumping to it, then
                // clamped to 0–4.
                roadPosition.X = GameMath.Damping(roadPosition.X, laneChangeX, 0.85f);
                roadPosition.X = GameMath.Clamp(0, 4, roadPosition.X);

                // The aim point is pulled toward X shifted by the lane offset with factor 4, so
                // during a change the car aims past its target lane in the direction of travel.
                // Without a change the offset is 0 and the aim point settles on X.
                aimPointX = GameMath.Damping(aimPointX, GameMath.Interpolate(roadPosition.X, roadPosition.X + laneOffset, 4), 0.25f, Timer.DefaultTimer.LastIntervalSeconds);

            } else {
                // Cars that never change lanes aim straight ahead.
                aimPointX = roadPosition.X;
            }

            base.Update();
        }

    }
}
