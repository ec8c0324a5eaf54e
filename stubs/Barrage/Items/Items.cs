// Stand-in for the Barrage engine: Barrage.Items.ParticleEmitter and Barrage.Items._2D.Rectangle
// (real: particles simulated and drawn, a textured screen rectangle; plain: they keep their settings and
// draw nothing, no particle is simulated).
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Meshes;

namespace Barrage.Items
{
    /// <summary>Emits textured particles (birthRate a second, plus those emitted on demand).</summary>
    public class ParticleEmitter : Item
    {
        public Vector3 baseSpeed, randomSpeed, baseColor = Vector3.One, randomColor, colorVariation, randomOrigin, gravity;
        public float birthRate, baseSize, randomSize, lifespan = 1f, linearSizeVariation;

        public bool WorldTransform { get; set; }
        public bool MovingEmitter { get; set; }
        public int MaxParticles { get; private set; }

        public ParticleEmitter(Texture texture, int maxParticles)
        {
            MaxParticles = maxParticles;
            Mesh mesh = new Mesh();
            mesh.FirstMaterial.Texture = texture;
            mesh.FirstMaterial.Textures.Add(texture);
            addMesh(mesh);
        }

        /// <summary>Emits one particle at the emitter.</summary>
        public void Emit() { }
        /// <summary>Emits one particle at the given place.</summary>
        public void Emit(Vector3 position) { }
        /// <summary>Removes every live particle.</summary>
        public void Clear() { }
    }
}

namespace Barrage.Items._2D
{
    /// <summary>A textured rectangle of a given size in screen space.</summary>
    public class Rectangle : Item
    {
        public Rectangle(Texture texture, Vector2 size) : base(new Sized2DRectangleMesh(size, texture)) { }
    }
}




