// Stand-in for the Barrage engine: Barrage.GameUtils.Meshes.HUDRectangle and HUDDetailRectangle, the
// template's panel backgrounds (real: bordered panels drawn with the template's margins; plain: they keep
// their size and draw nothing).
using Microsoft.Xna.Framework;

namespace Barrage.GameUtils.Meshes
{
    public class HUDRectangle : Mesh
    {
        public Vector2 Size { get; set; }

        public HUDRectangle(Vector2 size) { Size = size; }
    }

    /// <summary>The inner, detailed panel drawn over a HUDRectangle.</summary>
    public class HUDDetailRectangle : HUDRectangle
    {
        public HUDDetailRectangle(Vector2 size) : base(size) { }
    }
}
