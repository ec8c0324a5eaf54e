// Stand-in for the Barrage engine: Barrage.GameUtils.Render.BloomRenderProcess and CubeMapRenderProcess
// (real: a bloom filter over a texture, a cube map drawn around a point for reflections; plain: they keep
// their sources, targets and settings, and draw nothing).
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Barrage.Global;
using Barrage.Render;

namespace Barrage.GameUtils.Render
{
    /// <summary>Blooms a source texture into its render target.</summary>
    public class BloomRenderProcess : RenderProcess
    {
        public Texture2D Source { get; private set; }

        public BloomRenderProcess(Texture2D source) { Source = source; }

        public void SetSource(Texture2D source) { Source = source; }
    }

    /// <summary>Draws its sources into the six faces of a cube map seen from RenderOrigin.</summary>
    public class CubeMapRenderProcess : RenderProcess
    {
        readonly RenderTargetCube cubeMap;

        public RenderTargetCube CubeMap { get { return cubeMap; } }
        public Vector3 RenderOrigin { get; set; }

        public CubeMapRenderProcess(int size)
        {
            cubeMap = new RenderTargetCube(Engine.Device, size, 1, SurfaceFormat.Color);
        }
    }
}
