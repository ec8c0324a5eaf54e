// Stand-in for the Barrage engine: Barrage.Shaders.Shader and ShaderManager (real: effects that draw
// meshes; plain: a shader keeps its effect and name, its passes draw nothing).
using Microsoft.Xna.Framework.Graphics;
using Barrage.Global;
using Barrage.Textures;

namespace Barrage.Shaders
{
    public class Shader
    {
        public string Name { get; private set; }
        public Effect Effect { get; private set; }

        public Shader(string name, Effect effect)
        {
            Name = name;
            Effect = effect;
        }

        public virtual void BeginRender(Motion motion, Material material) { }
        public virtual int PassNumber(Material material) { return 1; }
        public virtual void BeginPass(int pass) { }
        public virtual void EndPass(int pass) { }
        public virtual void EndRender() { }
    }

    public static class ShaderManager
    {
        static readonly AssetTable<Shader> shaders = new AssetTable<Shader>(n => new Shader(n, Engine.ContentManager.Load<Effect>("Shaders/" + n)));

        /// <summary>Shaders by name, relative to the Shaders folder.</summary>
        public static AssetTable<Shader> Shaders { get { return shaders; } }
    }
}
