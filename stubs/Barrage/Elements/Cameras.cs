// Stand-in for the Barrage engine: the stock cameras, Barrage.Elements.Cameras.Camera2D (screen space,
// with the 1280x720 pseudo back buffer every 2D position is given in), StaticCamera3D, OrbitCamera,
// BasicOrbitCamera and BasicFirstPersonCamera (real: user-driven cameras; plain: they keep their values
// and stay where they are put).
using Microsoft.Xna.Framework;

namespace Barrage.Elements.Cameras
{
    public class Camera2D : Camera
    {
        public const float PseudoBackBufferWidth = 1280f;
        public const float PseudoBackBufferHeight = 720f;
    }

    /// <summary>A 3D camera that does not move.</summary>
    public class StaticCamera3D : Camera
    {
    }

    /// <summary>A camera that circles a target.</summary>
    public class OrbitCamera : Camera
    {
        public Motion Target { get; set; }

        public OrbitCamera(Motion target) { Target = target; }
    }

    public class BasicOrbitCamera : OrbitCamera
    {
        public BasicOrbitCamera(Motion target) : base(target) { }
    }

    /// <summary>A free-flying camera (driven by the pad in the engine's debug mode).</summary>
    public class BasicFirstPersonCamera : Camera
    {
        public float Speed { get; set; } = 1f;
    }
}
