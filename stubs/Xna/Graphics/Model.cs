// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.Graphics.Model (plain: no meshes are ever read).
namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class Model
    {
        /// <summary>The blank placeholder that the content manager hands out.</summary>
        internal Model() { }
    }
}
