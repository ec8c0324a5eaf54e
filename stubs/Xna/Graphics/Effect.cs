// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.Graphics.Effect (plain: a shader is never compiled or run).
namespace Microsoft.Xna.Framework.Graphics
{
    public class Effect
    {
        /// <summary>The blank placeholder that the content manager hands out.</summary>
        internal Effect() { }
    }
}
