// Stand-in for the Barrage engine: Barrage.Elements.Camera, Light and Skybox. A camera is a real element
// (scenes add it and its DoUpdate runs); its projection maths are real; culling and drawing are plain
// (nothing is culled, nothing is drawn). Lights and the sky box keep their values.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Barrage.Elements
{
    /// <summary>The eye of a scene: its motion holds the view matrix, plus a projection.</summary>
    public abstract class Camera : Element
    {
        protected Matrix projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 16f / 9f, 0.1f, 10000f);

        public Matrix Projection { get { return projection; } }
        /// <summary>The view matrix (the camera's motion).</summary>
        public Matrix View { get { return motion.Matrix; } }

        /// <summary>Where the eye is.</summary>
        public virtual Vector3 Position { get { return Matrix.Invert(motion.Matrix).Translation; } }

        /// <summary>True when the sphere is out of sight; the stand-in culls nothing.</summary>
        public virtual bool CheckCull(BoundingSphere sphere) { return false; }

        /// <summary>World point to clip space (view then projection).</summary>
        public Vector4 ProjectPoint(Vector3 point)
        {
            return Vector4.Transform(point, View * projection);
        }

        /// <summary>Clip-space point back to world space (before the divide by W).</summary>
        public Vector4 UnprojectPoint(Vector3 point)
        {
            return Vector4.Transform(point, Matrix.Invert(View * projection));
        }
    }

    /// <summary>A light of the scene; its colours and attenuation are kept as values.</summary>
    public class Light : Element
    {
        public Color Diffuse = Color.White;
        public Color Ambient = Color.Black;
        public Color Specular = Color.White;
        public Vector3 Attenuation = new Vector3(1, 0, 0);

        public Light() { }
        public Light(Color ambient) { Ambient = ambient; }
    }

    /// <summary>The sky around a scene, a cube texture on a box.</summary>
    public class Skybox : Item
    {
        public Skybox(TextureCube texture)
        {
            Mesh mesh = new Mesh();
            mesh.FirstMaterial.Texture = texture;
            mesh.FirstMaterial.Textures.Add(texture);
            addMesh(mesh);
        }
    }
}



