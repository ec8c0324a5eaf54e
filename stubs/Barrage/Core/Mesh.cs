// Stand-in for the Barrage engine: Mesh and Material. Meshes keep their values; drawing is plain.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Barrage
{
    /// <summary>Surface values of a mesh; kept as values, never drawn.</summary>
    public class Material
    {
        public Color Diffuse = Color.White;
        public Color Specular = Color.White;
        public Color Ambient = Color.White;
        public float Shininess;
        public string Technique;
        public Texture Texture;
        public List<Texture> Textures = new List<Texture>();
        public List<float> FloatParameters = new List<float>();
        public List<Vector4> Vector4Parameters = new List<Vector4>();
        public List<Vector4[]> Vector4ArrayParameters = new List<Vector4[]>();
    }

    public class Mesh : IDisposable
    {
        protected List<Material> materials = new List<Material> { new Material() };
        public List<Material> Materials { get { return materials; } }
        public Material FirstMaterial { get { return materials[0]; } }
        protected Shaders.Shader shader;
        public Shaders.Shader Shader { get { return shader; } set { shader = value; } }

        public Color Diffuse
        {
            get { return FirstMaterial.Diffuse; }
            set { FirstMaterial.Diffuse = value; }
        }

        /// <summary>The text this mesh shows, for the console screen; null for meshes without text.</summary>
        internal virtual string ScreenText { get { return null; } }

        public virtual void Update() { }
        public virtual void Render(Motion motion) { }
        public virtual void Dispose() { }
    }
}
