// Stand-in for the Barrage engine: Barrage.Global.Timer. Real: game time in milliseconds that
// advances by one engine frame each time the timer is clocked (the default timer once a frame).
namespace Barrage.Global
{
    public class Timer
    {
        static readonly Timer defaultTimer = new Timer();
        /// <summary>The game's clock, clocked by the engine once every frame.</summary>
        public static Timer DefaultTimer { get { return defaultTimer; } }

        double totalTime;
        double lastInterval;
        bool paused;

        /// <summary>Milliseconds of game time counted while running.</summary>
        public long TotalTime { get { return (long)totalTime; } }
        public long CurrentTotalTime { get { return (long)totalTime; } }
        public float TotalTimeSeconds { get { return (float)(totalTime / 1000.0); } }
        /// <summary>Seconds counted at the last Clock (0 while paused).</summary>
        public float LastIntervalSeconds { get { return (float)(lastInterval / 1000.0); } }

        /// <summary>Counts one engine frame, unless paused.</summary>
        public void Clock()
        {
            lastInterval = paused ? 0 : Engine.FrameMilliseconds;
            totalTime += lastInterval;
        }

        public void Pause() { paused = true; }
        public void Resume() { paused = false; }
        public void Reset() { totalTime = 0; lastInterval = 0; }
    }
}
