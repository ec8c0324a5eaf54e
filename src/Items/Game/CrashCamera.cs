/*
 * Orbits a camera around the target motion's translation at a randomly chosen heading, pitch, roll
 * and distance. Reset draws new angles and a new radius. Each DoUpdate turns those values into
 * basis vectors, places the camera radius units back along the view direction from the target,
 * adds a small random shake, and writes a look-at matrix into motion before the base update.
 */
using System;
using Barrage.Elements;
using Microsoft.Xna.Framework;
using Barrage.Global;
using Motion = Barrage.Motion;

namespace MotorHeat.Items.Game {
	class CrashCamera : Camera {
		Motion target;
		public Motion Target {
			get {
				return target;
			}
			set {
				target = value;
			}
		}
		protected Vector3 position;
		public override Vector3 Position {
			get {
				return position;
			}
		}

		public void SetViewportSize(float aspectRatio) {
			projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, aspectRatio, 0.1f, 100000f);
		}

		protected float heading = 0;
		protected float pitch = 0;
		protected float roll = 0;
		protected float radius = 10;
		Vector3 leftDir = Vector3.Zero;
		public Vector3 LeftDir {
			get {
				return leftDir;
			}
		}
		Vector3 upDir = Vector3.Zero;
		public Vector3 UpDir {
			get {
				return upDir;
			}
		}
		Vector3 viewDir = Vector3.Zero;
		public Vector3 ViewDir {
			get {
				return viewDir;
			}
		}

		public CrashCamera(Motion playerMotion)
			: base() {
			target = playerMotion;
			SetViewportSize(Engine.AspectRatio);
			Reset();
		}

		public void Reset() {
			// Next(2) picks the sign, so heading lands near +π/2 or -π/2 (side-on) with up to π/5
			// either way; for example, sign 1 and an offset of 0.1 gives about 1.67 rad.
			heading = ((GameMath.Random.Next(2) == 1) ? 1 : -1) * MathHelper.PiOver2 + GameMath.Random.NextFloat(-MathHelper.Pi / 5, MathHelper.Pi / 5);
			pitch = GameMath.Random.NextFloat(0, 0.2f);
			radius = GameMath.Random.NextFloat(10, 30);
			roll = GameMath.Random.NextFloat(-2 * MathHelper.Pi / 5, 2 * MathHelper.Pi / 5);
		}

		protected override void DoUpdate() {
			Quaternion orientation = Quaternion.CreateFromYawPitchRoll(heading, pitch, roll);
			orientation.Normalize();

			Matrix m = Matrix.CreateFromQuaternion(orientation);
			upDir = new Vector3(m.M21, m.M22, m.M23);
			leftDir = new Vector3(-m.M11, -m.M12, -m.M13);
			viewDir = new Vector3(m.M31, m.M32, m.M33);

			Vector3 target = this.target.Translation;
			
			// Stepping back along viewDir keeps the target on the line of sight; radius 20 puts
			// the camera 20 units from it.
			position = target - viewDir * radius;
			position += (GameMath.RandomVector3() * 2 - Vector3.One) * 0.05f;

			motion.Matrix = Matrix.CreateLookAt(position, position + viewDir, upDir);
			
			base.DoUpdate();
		}
	}
}
