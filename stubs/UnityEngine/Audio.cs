// A plain stand-in of Unity's audio (AudioClip, AudioSource) for running the game's scripts on .NET. Nothing is heard:
// a source "plays" for its clip's length of game time.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        AudioClip() { }
        /// <summary>Host: a clip with a name and a length in seconds.</summary>
        public static AudioClip Create(string name, float lengthSeconds) { return new AudioClip { name = name, length = lengthSeconds }; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, minDistance = 1f;
        public bool mute, loop;
        [NonSerialized] double startedAt = -1;

        public void Play() { startedAt = Engine.now; }
        public void Stop() { startedAt = -1; }
        public bool isPlaying { get { return startedAt >= 0 && clip != null && (loop || Engine.now - startedAt < clip.length); } }
    }
}
