/*
 * Describes one roadside decoration fixed at a distance along the road. The constructor draws its
 * side, spot, scale and rotation once from Global.GameMath.Random according to its type, and they
 * do not change afterwards. WorldMatrix places that local transform in the frame of the road point
 * at the stored distance each time it is called, so SetStage must be given a stage with a road
 * first. All instances share one static Motion for this, and the returned Matrix is a value copy.
 */
using System;
using System.Linq;
using Barrage;
using Barrage.Global;
using Barrage.Meshes;
using Barrage.Textures;
using static MotorHeat.Logic.Stage.Road;
using Microsoft.Xna.Framework;
using Global = Barrage.Global;

namespace MotorHeat.Logic.Stage
{
    class SceneryItem
    {
        /// <summary>
        /// Distance along the road, passed to Road.GetPoint without being clamped here.
        /// </summary>
        private float roadPositionY;
        private SceneryType sceneryType;

        private Stage stage;

        /// <summary>
        /// Local transform inside the road point's frame, set only in the constructor.
        /// </summary>
        private Vector3 translation;
        private Vector3 scale;
        private Quaternion rotation;

        public Stage Stage
        {
            get { return this.stage; }
        }

        public void SetStage(Stage stage)
        {
            this.stage = stage;
        }

        public SceneryItem(float advance, SceneryType type)
        {
            this.roadPositionY = advance;
            this.sceneryType = type;

            // Every branch below overrides this scale. A type with no case keeps a scale of 1 and
            // a zero translation.
            this.scale = Vector3.One;

            int placement;
            bool left;
            switch (this.sceneryType)
            {
                case SceneryType.PalmTree:
                    // placement picks one of two spots. 0 is a small item right beside the road,
                    // about 14 units out. 1 is a larger item far out and raised up onto the bank.
                    placement = Global.GameMath.Random.Next(2);
                    // left sets the sign of the X offset: true gives positive X and false gives
                    // negative X.
                    left = Global.GameMath.Random.Next(2) == 1;

                    switch (placement)
                    {
                        case 0:
                            this.translation = new Vector3(LaneWidth * (left ? 1 : -1)*3.5f, 0, 0);
                            this.scale = new Vector3(Global.GameMath.Random.NextFloat(0.75f, 1.5f));
                            break;
                        case 1:
                            this.translation = new Vector3((left ? 1 : -1) * 90f, 12, 0f);
                            this.scale = new Vector3(2.5f * Global.GameMath.Random.NextFloat(0.75f, 1.5f));
                            break;
                    }
                    

                    // Items on the positive side are turned half a turn about Y, and every item
                    // gets a small random extra turn.
                    this.rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitY, (left ? MathHelper.Pi : 0) + Global.GameMath.Random.NextFloat(0.3f, -0.3f));
                    break;
                case SceneryType.Stones:
                    placement = Global.GameMath.Random.Next(2);
                    left = Global.GameMath.Random.Next(2) == 1;
                    // h, from 0 to 2, sets how far out, how high and how big a far stone is. X is
                    // LaneWidth * (2.5 + (1 + h) * 5): 7.5 lane widths at h = 0 and close to 17.5
                    // as h nears 2. Y comes from Interpolate(0, 9, h / 2), and the base scale
                    // grows from 5.5 toward 6.5. Near stones do not use h.
                    float h = Global.GameMath.Random.NextFloat(0f, 2f);

                    switch (placement)
                    {
                        case 0:
                            this.translation = new Vector3(LaneWidth * (left ? 1 : -1)*3.75f, 0f, 0);
                            // Near stones get an extra factor of 2 on top of the random 0.75 to
                            // 1.5.
                            this.scale = 2 * new Vector3(Global.GameMath.Random.NextFloat(0.75f, 1.5f));
                            break;
                        case 1:
                            this.translation = new Vector3((left ? 1 : -1) * LaneWidth * (2.5f + (1 + h) * 5), 
                                Global.GameMath.Interpolate(0f, 9f, h / 2), 0f);
                            this.scale = new Vector3((5.5f + h/2) * Global.GameMath.Random.NextFloat(0.75f, 1.5f));
                            break;
                    }

                    this.rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitY, Global.GameMath.RandomAngle());
                    break;
                case SceneryType.Billboard:
                // Both billboard types share the placement code and differ only in Type.
                case SceneryType.Billboard2:
                    left = Global.GameMath.Random.Next(2) == 1;
                    placement = Global.GameMath.Random.Next(2);
                    h = Global.GameMath.Random.NextFloat(0f, 2f);

                    switch (placement)
                    {
                        case 0:
                            // Billboards get a fixed scale of 1.7 at either spot. Far ones use the
                            // same h rule for X as stones, with 11.5 as the height bound.
                            this.translation = new Vector3(LaneWidth * (left ? 1 : -1) * 4.25f, 0f, 0);
                            this.scale = 1.7f * new Vector3(1f, 1f, 1f);
                            break;
                        case 1:
                            this.translation = new Vector3((left ? 1 : -1) * LaneWidth * (2.5f + (1 + h) * 5),
                                Global.GameMath.Interpolate(0f, 11.5f, h / 2), 0f);
                            this.scale = 1.7f * new Vector3(1f, 1f, 1f);
                            break;
                    }

                    // The facing is randomly 0 or half a turn, then turned 0.4 radians one way or
                    // the other depending on the side.
                    this.rotation = Quaternion.CreateFromAxisAngle(Vector3.UnitY, (Global.GameMath.Random.Next(2) == 1 ? 0 : MathHelper.Pi) + (left ? -.4f : .4f));
                    break;
            }
        }

        public SceneryType Type { get { return this.sceneryType; } }

        public float RoadPositionY { get { return this.roadPositionY; } }

        public Matrix WorldMatrix()
        {
            RoadPoint p = this.stage.Road.GetPoint(this.roadPositionY);
            
            Vector3 from = p.GetPosition(2);
            // The road frame's up is the cross of right and forward, and CreateWorld puts the
            // item's origin at p.GetPosition(2).
            Vector3 up = Vector3.Cross(p.right, p.forward);

            Matrix m = Matrix.CreateWorld(from, p.forward, up);

            // The shared Motion is fully overwritten on every call. Its parent is the road frame,
            // so translation, rotation and scale apply inside that frame.
            sMotion.Translation = translation;
            sMotion.Rotation = rotation;
            sMotion.Scale = scale;

            sMotion.Parent = m;

            return sMotion.WorldMatrix;
        }

        /// <summary>
        /// Shared by every instance. Each WorldMatrix call sets all four of its fields before
        /// reading the result.
        /// </summary>
        private static Motion sMotion = new Motion();
    }
}
