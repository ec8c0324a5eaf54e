// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.Audio.SoundEffect (plain: nothing is heard).
namespace Microsoft.Xna.Framework.Audio
{
    public sealed class SoundEffect
    {
        /// <summary>The blank placeholder that the content manager hands out.</summary>
        internal SoundEffect() { }
    }
}
