// Stand-in for the Barrage engine: Barrage.Audio (the base of every sound, with the global sound and
// music volumes) and Barrage.Audios.SimpleAudio, PooledAudio, GroupedAudio.
// (real: sound effects played through XNA; plain: nothing is heard, volumes are kept as values)
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;

namespace Barrage
{
    /// <summary>A sound that can be started and stopped; the static volumes apply to every sound and song.</summary>
    public abstract class Audio : IDisposable
    {
        /// <summary>Volume of the sound effects, 0 to 1.</summary>
        public static float SoundVolume { get; set; } = 1f;
        /// <summary>Volume of the music, 0 to 1.</summary>
        public static float MusicVolume { get; set; } = 1f;

        public virtual float Volume { get; set; } = 1f;
        public virtual float Speed { get; set; } = 1f;
        public virtual float Pan { get; set; }
        public virtual bool Loop { get; set; }

        public virtual void Start() { }
        public virtual void Stop() { }
        public virtual void Dispose() { Stop(); }
    }
}

namespace Barrage.Audios
{
    /// <summary>One sound effect.</summary>
    public class SimpleAudio : Audio
    {
        /// <summary>Plain: the sound is never played, so it is not kept.</summary>
        public SimpleAudio(SoundEffect sound) { }
    }

    /// <summary>One sound effect that can sound several times at once (up to the pool size).</summary>
    public class PooledAudio : Audio
    {
        /// <summary>Plain: the sound is never played, so it is not kept.</summary>
        public PooledAudio(SoundEffect sound, int poolSize) { }
    }

    /// <summary>A group of sounds; Start plays the current one and then moves on to another.</summary>
    public class GroupedAudio : Audio
    {
        readonly List<Audio> audios = new List<Audio>();
        readonly Random random = new Random(0);
        int current;

        /// <summary>After each Start, picks the next sound at random (else the next in order).</summary>
        public bool AutoRandom { get; set; } = true;
        public Audio CurrentAudio { get { return audios.Count == 0 ? null : audios[current]; } }

        public GroupedAudio() { }
        public GroupedAudio(SoundEffect sound) { AddAudio(sound); }

        public void AddAudio(Audio audio) { audios.Add(audio); }
        public void AddAudio(SoundEffect sound) { audios.Add(new SimpleAudio(sound)); }

        /// <summary>The sound the next Start plays.</summary>
        public void SetNextAudio(int index)
        {
            if (index >= 0 && index < audios.Count) current = index;
        }

        public override float Volume { get { return base.Volume; } set { base.Volume = value; foreach (Audio a in audios) a.Volume = value; } }
        public override float Speed { get { return base.Speed; } set { base.Speed = value; foreach (Audio a in audios) a.Speed = value; } }
        public override float Pan { get { return base.Pan; } set { base.Pan = value; foreach (Audio a in audios) a.Pan = value; } }

        public override void Start()
        {
            if (audios.Count == 0) return;
            audios[current].Start();
            base.Start();
            current = AutoRandom ? random.Next(audios.Count) : (current + 1) % audios.Count;
        }

        public override void Stop()
        {
            foreach (Audio a in audios) a.Stop();
            base.Stop();
        }

        public override void Dispose()
        {
            foreach (Audio a in audios) a.Dispose();
            base.Dispose();
        }
    }
}
