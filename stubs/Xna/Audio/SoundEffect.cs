// Stand-in for XNA Framework 3.1: Microsoft.Xna.Framework.Audio.SoundEffect, SoundEffectInstance, SoundState
// (plain: nothing is heard; volume, looping and play state are kept as values).
namespace Microsoft.Xna.Framework.Audio
{
    public enum SoundState
    {
        Playing = 0,
        Paused = 1,
        Stopped = 2,
    }

    public sealed class SoundEffect
    {
        /// <summary>The blank placeholder that the content manager hands out.</summary>
        internal SoundEffect() { }

        public SoundEffectInstance CreateInstance() => new SoundEffectInstance();
        public bool Play(float volume, float pitch, float pan) => true;
    }

    public sealed class SoundEffectInstance
    {
        internal SoundEffectInstance() { }

        public float Volume { get; set; } = 1f;
        public bool IsLooped { get; set; }
        public SoundState State { get; private set; } = SoundState.Stopped;

        public void Play() { State = SoundState.Playing; }
        public void Pause() { if (State == SoundState.Playing) State = SoundState.Paused; }
        public void Resume() { if (State == SoundState.Paused) State = SoundState.Playing; }
        public void Stop() { State = SoundState.Stopped; }
    }
}
