/*
 * An endless procedural road held as a sliding window of 20 control points 250 units apart, each
 * with a centre, heading vectors, yaw, roll and yaw rate. Callers query by distance: GetSegment
 * subtracts advancedOffset to find a segment, and GetPoint and GetPos interpolate across its four
 * neighbours with Catmull-Rom. When checkGeneration finds the distance far enough ahead, the
 * window slides by half. Points 10..19 move to slots 0..9, ten new points are generated after
 * them, and advancedOffset grows to match.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Barrage.Global;

namespace MotorHeat.Logic.Stage
{
    public class Road : IDisposable
    {
        /// <summary>
        /// Strips is the number of control points kept. StripHalfLength is half of them in distance
        /// (10 × 250 = 2500), which is how far the window slides each time.
        /// </summary>
        public const int Strips = 20;
        public const float StripLength = 250;
        public const float LaneWidth = 4;
        public const int Lanes = 5;
        public const float StripHalfLength = StripLength * 10;
        /// <summary>
        /// The yaw bounds are the float limits, so in practice the road may turn any number of
        /// times.
        /// </summary>
        private const float MinYaw = -float.MaxValue;
        private const float MaxYaw = float.MaxValue;
        private const float MinYawAcc = 0.1f;
        private const float MaxYawAcc = -MinYawAcc;
        private const float YawRate = 0.3f;
        /// <summary>
        /// This is zero, so every roll is zero; a nonzero value would tilt each point in proportion
        /// to its yaw rate.
        /// </summary>
        private const float Banking = 0.0f;

        #region Public properties

        public float AdvancedOffset
        {
            get
            {
                return this.advancedOffset;
            }
        }

        public RoadPoint[] Points
        {
            get
            {
                return this.points;
            }
        }

        #endregion

        #region Generation Methods

        private void InitRoad()
        {
            this.points = new RoadPoint[Strips];
            GenerateRoad(0, Strips - 1);
        }

        /// <summary>
        /// Fills points[minIndex..maxIndex] in two passes. The first pass integrates a random yaw
        /// acceleration into yaw rate (clamped to ±0.3) and then into yaw. The second pass turns
        /// each yaw into forward and right vectors and steps the centre 250 units along forward.
        /// </summary>
        private void GenerateRoad(int minIndex, int maxIndex)
        {
            Vector3 forward = -Vector3.UnitZ, right = Vector3.UnitX, center = Vector3.Zero;

            int count = maxIndex - minIndex + 1;
            float[] yaws = new float[count];
            float[] yawRates = new float[count];

            float yawAcc = GameMath.Random.NextFloat(MinYawAcc, MaxYawAcc);

            // A later chunk continues from the point before it, which RegenerateRoad has moved to
            // the origin, so the new first centre lies one strip along that point's heading.
            if (minIndex > 0)
            {
                RoadPoint last = this.points[minIndex - 1];

                float max = MaxYawAcc, min = MinYawAcc;
                if (last.yawRate >= YawRate) max = 0;
                if (last.yawRate <= -YawRate) min = 0;
                yawAcc = GameMath.Random.NextFloat(min, max) - last.yawRate * 0.5f;

                yawRates[0] = GameMath.Clamp(-YawRate, YawRate, last.yawRate + yawAcc);
                yaws[0] = GameMath.Clamp(MinYaw, MaxYaw, last.yaw + yawRates[0]);
                Matrix rotation = Matrix.CreateFromYawPitchRoll(yaws[0], 0, Banking * yawRates[0]);
                forward = Vector3.TransformNormal(-Vector3.UnitZ, rotation);
                right = Vector3.TransformNormal(Vector3.UnitX, rotation);
                center = forward * StripLength;
            }
            else
            {
                // The very first point is straight, at the origin and facing -Z.
                yaws[0] = yawRates[0] = 0;
            }

            this.points[minIndex] = new RoadPoint(ref center, ref forward, ref right, yaws[0], Banking * yawRates[0], yawRates[0]);

            for (int i = 1; i < count; i++)
            {
                // A new acceleration is drawn every fifth point, with the first one drawn before
                // the loop. Subtracting half the previous rate pulls turns back toward straight,
                // and at the ±0.3 rate limit one bound of the draw becomes zero.
                if ((i % Lanes) == 0)
                {
                    float max = MaxYawAcc, min = MinYawAcc;
                    if (yawRates[i - 1] >= YawRate) max = 0;
                    if (yawRates[i - 1] <= -YawRate) min = 0;
                    yawAcc = GameMath.Random.NextFloat(min, max) - yawRates[i - 1] * 0.5f;
                }
                yawRates[i] = GameMath.Clamp(-YawRate, YawRate, yawRates[i - 1] + yawAcc);
                yaws[i] = GameMath.Clamp(MinYaw, MaxYaw, yaws[i - 1] + yawRates[i]);
            }

            for (int i = 1; i < count; i++)
            {
                Matrix rotation = Matrix.CreateFromYawPitchRoll(yaws[i], 0, Banking * yawRates[i]);
                forward = Vector3.TransformNormal(-Vector3.UnitZ, rotation);
                right	= Vector3.TransformNormal(Vector3.UnitX,  rotation);
                center += forward * StripLength;
                this.points[minIndex + i] = new RoadPoint(ref center, ref forward, ref right, yaws[i], Banking * yawRates[i], yawRates[i]);
            }
        }

        #endregion

        #region Generate new stuff on demand

        public bool checkGeneration(float currentPos)
        {
            // Fires when the distance is more than 3250 past the offset (half of the 5000-unit
            // window plus 750); for example, with the offset at -750 it fires past 2500 and the
            // offset becomes 1750.
            if (currentPos - this.advancedOffset > ((Road.Strips * Road.StripLength / 2) + (3 * Road.StripLength)))
            {
                this.advancedOffset += Road.StripHalfLength;
                RegenerateRoad();
                return true;
            }
            return false;
        }

        private void RegenerateRoad()
        {
            // Old point 19 becomes point 9 at the origin, which is where GenerateRoad continues
            // from. Old point 10 becomes point 0, exactly StripHalfLength further on, matching the
            // offset increase.
            Vector3 center = this.points[Strips-1].center;
            for (int i = 0; i < Strips/2; i++)
            {
                RoadPoint point = this.points[Strips / 2 + i];
                point.center -= center;
                this.points[i] = point;
            }
            GenerateRoad(10, 19);
        }

        #endregion

        #region Interpolation methods

        /// <summary>
        /// Uses Catmull-Rom across the four points around the segment, so the result passes through
        /// the control points and is smooth between them.
        /// </summary>
        public RoadPoint GetPoint(float dist)
        {
            int segment;
            float relative;
            GetSegment(dist, out segment, out relative);

            return RoadPoint.Interpolate(ref points[segment - 1], ref points[segment], ref points[segment + 1], ref points[segment + 2], relative);
        }

        private void GetSegment(float advancedDistance, out int segmentNumber, out float relativePosition)
        {
            advancedDistance -= advancedOffset;
            // The int cast truncates. For example, an offset of -750 and a dist of 1125 give 1875,
            // so segment 7 and relative 0.5, halfway from point 7 to point 8.
            segmentNumber = (int)(advancedDistance / StripLength);
            relativePosition = (advancedDistance - segmentNumber * StripLength) / StripLength;
            // Clamped to 1..17 so that indices segment-1 to segment+2 stay within the 20 points.
            segmentNumber = GameMath.Clamp(1, Strips - 3, segmentNumber);
        }

        #endregion

        //Gets the matrix of a position on the road
        public Matrix GetMatrix(Vector2 position)
        {
            return GetPoint(position.Y).GetMatrix(position.X);
        }

        //Gets the position on the road for a distance portion
        public Vector3 GetPos(float dist)
        {
            int segment;
            float relative;
            GetSegment(dist, out segment, out relative);

            Vector3 result;

            Vector3.CatmullRom(
                ref points[segment - 1].center,
                ref points[segment].center,
                ref points[segment + 1].center,
                ref points[segment + 2].center,
                relative,
                out result);

            return result;
        }

        /// <summary>
        /// Distance of point 0: the road begins three strips before distance zero, which leaves
        /// neighbours for interpolation near the start.
        /// </summary>
        private float advancedOffset = -(3 * Road.StripLength);    // start of the road
        private RoadPoint[] points = null;

        ~Road()
        {
            Dispose();
        }

        private Road()
        {
            InitRoad();
        }

        public void Dispose()
        {
        }

        public static Road LoadRoad()
        {
            return new Road();
        }

        /// <summary>
        /// Represents a point of the road and some information
        /// about it.
        /// </summary>
        public struct RoadPoint
        {
            public Vector3 center;
            public Vector3 right;
            public Vector3 forward;
            public float yaw;
            public float yawRate;
            public float roll;

            /// <summary>
            /// The road spans ±2.5 lanes of 4 units each, so lane 0's left edge is 10 units left of
            /// the centre and lane 4's right edge is 10 units right.
            /// </summary>
            public Vector3 LeftSide(float lane)
            {
                return this.center + this.right * (-2.5f + lane) * LaneWidth;
            }
            public Vector3 RightSide(float lane)
            {
                return this.center + this.right * (-2.5f + lane + 1) * LaneWidth;
            }

            public Vector3 Normal
            {
                get
                {
                    return Vector3.Cross(right, forward);
                }
            }

            public Matrix GetMatrix(float lane)
            {
                Vector3 position = this.GetPosition(lane);
                Matrix result = Matrix.CreateFromYawPitchRoll(yaw, 0, roll);
                result.Translation = position;
                return result;
            }

            public Vector3 GetPosition(float lane)
            {
                // Gives the lane centre: lane 0 sits 8 units left, lane 2 on the centre and lane 4
                // 8 units right, with fractional lanes in between.
                return this.center + this.right * (lane + 0.5f - 2.5f) * LaneWidth;
            }

            public RoadPoint(ref Vector3 center, ref Vector3 forward,
                ref Vector3 right, float yaw, float roll, float yawRate)
            {
                this.center = center;
                this.forward = forward;
                this.right = right;
                this.yaw = yaw;
                this.roll = roll;
                this.yawRate = yawRate;
            }

            /// <summary>
            /// Blends the centre and angles with Catmull-Rom, then rebuilds forward and right from
            /// the yaw and roll by rotating unit vectors, so they stay unit length and
            /// perpendicular.
            /// </summary>
            public static RoadPoint Interpolate(ref RoadPoint rp1,
                ref RoadPoint rp2, ref RoadPoint rp3, ref RoadPoint rp4,
                float value)
            {
                float yaw = MathHelper.CatmullRom(rp1.yaw, rp2.yaw, rp3.yaw, rp4.yaw, value);
                float yawRate = MathHelper.CatmullRom(rp1.yawRate, rp2.yawRate, rp3.yawRate, rp4.yawRate, value);
                float roll = MathHelper.CatmullRom(rp1.roll, rp2.roll, rp3.roll, rp4.roll, value);
                Matrix rotation = Matrix.CreateFromYawPitchRoll(yaw, 0, roll);

                Vector3 center, forward, right;
                Vector3.CatmullRom(
                    ref rp1.center, ref rp2.center, ref rp3.center, ref rp4.center, value, out center);
                forward = Vector3.TransformNormal(-Vector3.UnitZ, rotation);
                right = Vector3.TransformNormal(Vector3.UnitX, rotation);
                return new RoadPoint(ref center, ref forward, ref right, yaw, roll, yawRate);
            }
        }
    }
}
