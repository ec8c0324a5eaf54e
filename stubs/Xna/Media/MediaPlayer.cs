// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.Media.Song, MediaPlayer, MediaState
// (plain: no music is heard; the game always has control, volume and play state are kept as values).
namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState
    {
        Stopped = 0,
        Playing = 1,
        Paused = 2,
    }

    public sealed class Song
    {
        /// <summary>The blank placeholder that the content manager hands out.</summary>
        internal Song() { }
    }

    public static class MediaPlayer
    {
        public static bool GameHasControl => true;
        public static float Volume { get; set; } = 1f;
        public static bool IsRepeating { get; set; }
        public static MediaState State { get; private set; } = MediaState.Stopped;

        public static void Play(Song song) { State = MediaState.Playing; }
        public static void Stop() { State = MediaState.Stopped; }
    }
}
