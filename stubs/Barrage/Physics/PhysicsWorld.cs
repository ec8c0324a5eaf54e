// Stand-in for the Barrage engine's physics world: plain, it simulates nothing.
namespace Barrage.Physics
{
    public class PhysicsWorld
    {
        public bool Enabled { get; set; } = true;
        public void Clear() { }
    }
}
