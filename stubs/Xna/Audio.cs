// Stand-in for Microsoft XNA Framework 3.1: XACT audio (AudioEngine, WaveBank, SoundBank, Cue, ...),
// with the members the game calls. There is no sound: calls are accepted, and a cue is prepared at
// once and counts as playing from Play until Stop.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { Immediate }

    public struct AudioCategory
    {
        public void SetVolume(float volume) { }
    }

    public class AudioListener
    {
        public Vector3 Position { get; set; }
    }

    public class AudioEmitter
    {
        public Vector3 Position { get; set; }
    }

    public class AudioEngine : IDisposable
    {
        public AudioEngine(string settingsFile) { }
        public AudioCategory GetCategory(string name) { return new AudioCategory(); }
        public void Update() { }
        public void Dispose() { }
    }

    public class WaveBank : IDisposable
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename) { }
        public void Dispose() { }
    }

    public class SoundBank : IDisposable
    {
        public SoundBank(AudioEngine audioEngine, string filename) { }
        public Cue GetCue(string name) { return new Cue(); }
        public void PlayCue(string name) { }
        public void Dispose() { }
    }

    public class Cue : IDisposable
    {
        internal Cue() { }
        public bool IsPrepared { get { return true; } }
        public bool IsPlaying { get; private set; }
        public void Play() { IsPlaying = true; }
        public void Stop(AudioStopOptions options) { IsPlaying = false; }
        public void Apply3D(AudioListener listener, AudioEmitter emitter) { }
        public void Dispose() { IsPlaying = false; }
    }
}
