// Stand-in for XACT in XNA Framework 3.1: no file is read and nothing is heard; playing a cue writes
// "cue: NAME" to standard output.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions { AsAuthored, Immediate }

    public class AudioEngine
    {
        public AudioEngine(string settingsFile)
        {
        }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
        }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
        }

        public Cue GetCue(string name)
        {
            return new Cue(name);
        }

        public void PlayCue(string name)
        {
            GetCue(name).Play();
        }
    }

    public class Cue
    {
        private readonly string _name;

        internal Cue(string name)
        {
            _name = name;
        }

        public void Play()
        {
            Console.Out.WriteLine("cue: " + _name);
        }

        public void Stop(AudioStopOptions options)
        {
        }
    }
}
