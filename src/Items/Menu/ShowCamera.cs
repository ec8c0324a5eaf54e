/*
 * Menu camera that orbits a CarNode, either cycling through preset views on its own or following
 * gamepad input. The preset index, current angles, radius and eye position are static, so a newly
 * built camera continues from where the previous one left off and only the first one picks a
 * random start. Each update eases the angles and radius toward their target, composes the yaw,
 * pitch and roll with the car's rotation, places the eye radius units back along the resulting
 * forward axis, and builds a look-at view that Offset then shifts.
 */
using System;
using Barrage;
using Barrage.Elements;
using Microsoft.Xna.Framework;
using Barrage.Global;
using Barrage.Input;

namespace MotorHeat.Items.Menu
{
    class ShowCamera : Camera
    {
        /// <summary>
        /// Static, so switching between preset cycling and manual control affects every ShowCamera.
        /// </summary>
        public static bool Auto = true;

        private Vector3 offset = Vector3.Zero;
        public Vector3 Offset
        {
            get { return offset; }
            set { offset = value; }
        }

        /// <summary>
        /// Forty positions come from the twenty views in GetData, each also used mirrored.
        /// </summary>
        const int POS_COUNT = 40;
        const int CHANGE_INTERVAL = 5000;

        private CarNode carNode;

        private float speed = 2f;

        static int currentPos = -1;
        /// <summary>
        /// Starting one interval in the past makes the first automatic update pick a new view once
        /// the timer is past zero, since delta is TotalTime + 5000.
        /// </summary>
        static long lastChange = -CHANGE_INTERVAL;
        static Vector3 yawPitchRoll;
        static float radius;
        static Vector3 position;

        /// <summary>
        /// Manual-mode target angles, kept across cameras; pitch is held between 0 and 1.
        /// </summary>
        static Vector3 userYPR = new Vector3(0f, 0.5f, 0f);

        public ShowCamera(CarNode node)
            : base()
        {
            this.carNode = node;

            this.SetViewportSize(Engine.AspectRatio);

            if (currentPos == -1)
            {
                // Next(POS_COUNT-1) yields 0 to 38; GetData fills the start angles and radius
                // directly, with no easing.
                currentPos = GameMath.Random.Next(POS_COUNT-1);
                GetData(currentPos, out yawPitchRoll, out radius);
            }
        }

        /// <summary>
        /// Maps a position to a view: state / 2 selects one of twenty base views and an odd state
        /// negates yaw and roll, mirroring it. State 3, for example, takes case 1 (-1.45, 0, 0) and
        /// returns (1.45, 0, 0). Indices whose half lies outside 0 to 19 fall to the default, which
        /// shares case 0's values.
        /// </summary>
        private void GetData(int state, out Vector3 yawPitchRoll, out float radius)
        {
            /*         row1   */
            switch (state / 2)
            {
                case 0:   /*          0            */
                default:
                    yawPitchRoll = new Vector3(-0.30f, 0.125f, 0.45f);
                    radius = 5.30f;
                    break;
                case 1:  /*         1             */
                    yawPitchRoll = new Vector3(-1.45f, 0.00f, 0.0f);
                    radius = 5.46f;
                    break;
                case 2:  /*         2             */
                    yawPitchRoll = new Vector3(-2.55f, 0.080f, 0.175f);
                    radius = 5.57f;
                    break;
                case 3:  /*         3             */
                    yawPitchRoll = new Vector3(0.00f, 0.10f, 0f);
                    radius = 5.57f;
                    break;
                case 4:  /*         4             */
                    yawPitchRoll = new Vector3(-2.95f, 0.250f, -0.350f);
                    radius = 5.43f;
                    break;
                case 5:   /*         5             */
                    yawPitchRoll = new Vector3(-2.41f, 0.26f, 0.22f);
                    radius = 3.75f;
                    break;
                case 6:  /*         6             */
                    yawPitchRoll = new Vector3(-0.62f, 0.3f, 0.41f);
                    radius = 3.75f;
                    break;
                case 7:   /*         7             */
                    yawPitchRoll = new Vector3(-0.54f, 0.2f, 0.37f);
                    radius = 3.75f;
                    break;
                case 8:   /*         8             */
                    yawPitchRoll = new Vector3(-2.71f, 0.2f, -0.55f); 
                    radius = 3.82f;
                    break;

                /*  row 2  */
                case 9:   /*         9             */
                    yawPitchRoll = new Vector3(-0.55f, 0.2f, 0.29f);
                    radius = 4.86f;
                    break;
                case 10:  /*         10            */
                    yawPitchRoll = new Vector3(-0.39f, 0.21f, 0.19f);
                    radius = 4.78f;
                    break;
                case 11:  /*         11            */
                    yawPitchRoll = new Vector3(-2.45f, 0.22f, 0.02f);
                    radius = 5.96f;
                    break;
                case 12:  /*         12            */
                    yawPitchRoll = new Vector3(0.00f, 0.00f, 0.00f);
                    radius = 5.209f;
                    break;
                case 13:  /*         13            */
                    yawPitchRoll = new Vector3(-0.59f, 0.18f, -0.2f);
                    radius = 5.07f;
                    break;
                case 14:  /*         14            */
                    yawPitchRoll = new Vector3(0.0f, 0.68f, 0f);
                    radius = 5.91f;
                    break;
                case 15:  /*         15            */
                    yawPitchRoll = new Vector3(-1.58f, 1.52f, 0f);
                    radius = 5.91f;
                    break;
                case 16:  /*         16            */
                    yawPitchRoll = new Vector3(-3.07f, 0.33f, -0.51f);
                    radius = 3.29f;
                    break;

                /*  row 3  */
                case 17:  /*         17            */
                    yawPitchRoll = new Vector3(-0.365f, 0.213f, 0.66f);
                    radius = 6.787f;
                    break;
                case 18:  /*         18            */
                    yawPitchRoll = new Vector3(-3.141592f, 0.30f, 0f);
                    radius = 7f;
                    break;
                case 19:  /*         19            */
                    yawPitchRoll = new Vector3(-2.500f, 0.100f, 0.26f);
                    radius = 4.35f;
                    break;
            }

            if (state % 2 == 1)
                yawPitchRoll = new Vector3(-yawPitchRoll.X, yawPitchRoll.Y, -yawPitchRoll.Z);
        }
        
        /// <summary>
        /// Moves to a position other than the current one: nextPos is drawn from one fewer value
        /// than POS_COUNT, and any value at or above the current index is shifted up by one. With
        /// currentPos 12, nextPos 12 becomes 13 and nextPos 5 stays 5, so 0 to 38 maps onto every
        /// index except 12.
        /// </summary>
        public void ChangeNow(int nextPos)
        {
            lastChange = Timer.DefaultTimer.TotalTime;

            int ant = currentPos;

            currentPos = nextPos;

            if (currentPos >= ant)
                currentPos++;
        }

        public override Vector3 Position 
        {
            get { return position; }
        }

        public void SetViewportSize(float aspectRatio)
        {
            this.projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(72), aspectRatio, 0.1f, 100000);
        }

        protected override void DoUpdate()
        {
            if (Auto)
            {
                long delta = Timer.DefaultTimer.TotalTime - lastChange;

                // The view changes once per CHANGE_INTERVAL of timer time; between changes the
                // radius and angles keep easing toward the chosen preset.
                if (delta > CHANGE_INTERVAL)
                {
                    ChangeNow(GameMath.Random.Next(POS_COUNT-1));
                }

                Vector3 nextYPR;
                float nextRadius;

                GetData(currentPos, out nextYPR, out nextRadius);

                radius = GameMath.Damping(radius, nextRadius, 0.7f, Timer.DefaultTimer.LastIntervalSeconds);
                // The step is taken toward yawPitchRoll plus the difference from
                // GameMath.AngleDifferenceRadians rather than toward nextYPR itself.
                Vector3 dif = GameMath.AngleDifferenceRadians(nextYPR, yawPitchRoll);

                yawPitchRoll = GameMath.Damping(yawPitchRoll, yawPitchRoll + dif, 0.7f, speed * Timer.DefaultTimer.LastIntervalSeconds);
            }
            else
            {
                // Right trigger minus left trigger gives yaw input in -1 to 1; right shoulder
                // minus left shoulder gives -1, 0 or 1 for pitch, 0 when both are held.
                float dx = Gamepad.TriggerPosition(Controls.PlayerIndices, Trigger.Right) - Gamepad.TriggerPosition(Controls.PlayerIndices, Trigger.Left);
                float dy = (Gamepad.ButtonStatus(Controls.PlayerIndices, Microsoft.Xna.Framework.Input.Buttons.RightShoulder)?1:0) - (Gamepad.ButtonStatus(Controls.PlayerIndices, Microsoft.Xna.Framework.Input.Buttons.LeftShoulder)?1:0);

                // Full input turns yaw at 2 and pitch at 1.5 radians per second of the last
                // interval.
                userYPR.X += dx * 2f * Timer.DefaultTimer.LastIntervalSeconds;
                userYPR.Y += dy * 1.5f * Timer.DefaultTimer.LastIntervalSeconds;
                userYPR.Y = GameMath.Clamp(0f, 1f, userYPR.Y);

                yawPitchRoll = GameMath.AngleDamping(yawPitchRoll,  userYPR, 0.2f , speed * Timer.DefaultTimer.LastIntervalSeconds);
                radius = GameMath.Damping(radius, 5f, 0.2f, speed * Timer.DefaultTimer.LastIntervalSeconds);
            }

            Quaternion quat = Quaternion.CreateFromYawPitchRoll(yawPitchRoll.X, yawPitchRoll.Y, yawPitchRoll.Z);
            quat.Normalize();

            Matrix mat = Matrix.CreateFromQuaternion(Quaternion.Concatenate(quat, carNode.Motion.Rotation));

            // Rows two and three of the combined rotation matrix serve as the up and forward axes.
            Vector3 up = Vector3.Normalize(new Vector3(mat.M21, mat.M22, mat.M23));

            Vector3 forward = Vector3.Normalize(new Vector3(mat.M31, mat.M32, mat.M33));

            // The eye sits radius units back along forward from the car, lifted 0.35 on Y.
            position = carNode.Motion.Translation - forward * radius + new Vector3(0, 0.35f, 0);

            motion.Matrix = Matrix.CreateLookAt(position, position + forward, up);

            // Offset is subtracted from the view matrix translation, so it acts in view space.
            motion.Translation -= offset;

            // Position is read back from the inverted view so it reports the eye after Offset is
            // applied.
            position = Matrix.Invert(motion).Translation;

            base.DoUpdate();
        }
    }
}
