// Stand-in for the Barrage engine: Barrage.GameUtils.Audio.Jukebox, the game's music player
// (real: plays the songs of the music folder one after another; plain: keeps whether it plays, nothing is heard).
namespace Barrage.GameUtils.Audio
{
    public class Jukebox
    {
        static Jukebox instance;
        public static Jukebox Instance { get { return instance ?? (instance = new Jukebox()); } }

        public bool Playing { get; private set; }

        public void Start() { Playing = true; }
        public void Stop() { Playing = false; }
    }
}
