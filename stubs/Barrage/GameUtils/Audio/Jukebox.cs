// Stand-in for the Barrage engine: Barrage.GameUtils.Audio.Jukebox, the game's music player
// (real: plays the songs of the music folder one after another; plain: nothing is heard).
namespace Barrage.GameUtils.Audio
{
    public class Jukebox
    {
        static Jukebox instance;
        public static Jukebox Instance { get { return instance ?? (instance = new Jukebox()); } }

        public void Start() { }
        public void Stop() { }
    }
}
