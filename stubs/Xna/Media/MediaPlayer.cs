// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.Media.Song, MediaPlayer
// (plain: no music is heard; the game always has control, the volume is kept as a value).
namespace Microsoft.Xna.Framework.Media
{
    public sealed class Song
    {
        /// <summary>The blank placeholder that the content manager hands out.</summary>
        internal Song() { }
    }

    public static class MediaPlayer
    {
        public static bool GameHasControl => true;
        public static float Volume { get; set; } = 1f;
    }
}
