// Stand-in for the Barrage engine: rendering, Barrage.Render.RenderPass2D, RenderProcess, PostprocessScene
// and Barrage.Render.Passes.AntialiasRenderPass (real: passes that draw their scenes into render targets
// and on to the screen; plain: they keep their sources, targets and settings, and draw nothing).
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Global;
using Barrage.Scenes;
using Barrage.Shaders;

namespace Barrage.Render
{
    /// <summary>Draws its source scenes into its render target (or the screen when it has none).</summary>
    public class RenderPass2D
    {
        protected List<Scene> sources = new List<Scene>();

        public RenderTarget2D RenderTarget { get; set; }
        public Color BackgroundColor { get; set; } = Color.Black;
        public bool MustClearColor { get; set; } = true;
        public bool MustClearDepth { get; set; } = true;
        public bool ZCull { get; set; } = true;
        public bool Enabled { get; set; } = true;

        /// <summary>A pass into a new back-buffer-sized render target, or (false) onto the screen.</summary>
        public RenderPass2D(bool useRenderTarget)
        {
            if (useRenderTarget) RenderTarget = CreateRenderTarget();
        }

        protected RenderPass2D(RenderTarget2D target) { RenderTarget = target; }

        public void addSource(Scene scene) { sources.Add(scene); }
        public void Clear() { sources.Clear(); }
        internal List<Scene> Sources { get { return sources; } }

        public virtual void Render() { }

        /// <summary>A render target the size of the back buffer.</summary>
        public static RenderTarget2D CreateRenderTarget()
        {
            Vector2 size = Engine.Instance == null ? new Vector2(1280, 720) : Engine.BackBufferSize;
            return new RenderTarget2D(Engine.Device, (int)size.X, (int)size.Y, 1, SurfaceFormat.Color);
        }
    }

    /// <summary>A chain of passes: the intermediate passes, then the final pass that takes the sources.</summary>
    public class RenderProcess
    {
        protected RenderPass2D finalRenderPass;
        protected List<RenderPass2D> intermediatePasses = new List<RenderPass2D>();

        public RenderPass2D FinalRenderPass { get { return finalRenderPass; } }
        public RenderTarget2D RenderTarget { get { return finalRenderPass.RenderTarget; } }
        public bool Enabled { get; set; } = true;

        public RenderProcess() : this(new RenderPass2D(false)) { }
        public RenderProcess(RenderPass2D finalPass) { finalRenderPass = finalPass; }

        public void addIntermediatePass(RenderPass2D pass) { intermediatePasses.Add(pass); }
        public virtual void addSource(Scene scene) { finalRenderPass.addSource(scene); }

        /// <summary>Removes the sources of the final pass.</summary>
        public virtual void Clear() { finalRenderPass.Clear(); }

        /// <summary>Makes the final pass draw into the target (kept as value).</summary>
        public void SetRenderTarget(RenderTarget2D target, bool clear) { finalRenderPass.RenderTarget = target; }

        public virtual void Render() { }
    }

    /// <summary>A screen-filling rectangle drawn with a post-process shader over a texture.</summary>
    public class PostprocessItem : Item
    {
        public PostprocessItem(Texture2D texture, Shader shader)
        {
            Mesh mesh = new Mesh();
            mesh.FirstMaterial.Texture = texture;
            mesh.FirstMaterial.Textures.Add(texture);
            mesh.Shader = shader;
            addMesh(mesh);
        }

        public Material Material { get { return Mesh.FirstMaterial; } }
    }

    /// <summary>A scene with one post-process rectangle.</summary>
    public class PostprocessScene : Scene2D
    {
        readonly PostprocessItem postProcess;

        public PostprocessItem PostProcess { get { return postProcess; } }

        public PostprocessScene(Texture2D texture, Shader shader)
        {
            postProcess = new PostprocessItem(texture, shader);
            Add(postProcess);
        }
    }
}

namespace Barrage.Render.Passes
{
    /// <summary>A pass into a multisampled render target.</summary>
    public class AntialiasRenderPass : RenderPass2D
    {
        public MultiSampleType MultiSampleType { get; private set; }

        public AntialiasRenderPass(Vector2 size, MultiSampleType multiSampleType)
            : base(new RenderTarget2D(Engine.Device, (int)size.X, (int)size.Y, 1, SurfaceFormat.Color, multiSampleType, 0))
        {
            MultiSampleType = multiSampleType;
        }
    }
}


