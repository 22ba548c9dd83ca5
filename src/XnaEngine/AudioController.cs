using Microsoft.Xna.Framework.Audio;

namespace MitaNex.XnaEngine
{
    /// <summary>
    /// The game's one set of XACT banks, reached through Instance.
    /// </summary>
    public class AudioController
    {
        private static AudioController _instance = new AudioController();
        private AudioEngine _audioEngine;
        // Kept so that the bank's sounds stay loaded while its cues play.
        private WaveBank _waveBank;
        private SoundBank _soundBank;

        public static AudioController Instance
        {
            get { return _instance; }
        }

        public void LoadContent(string settingsFile, string waveBankFile, string soundBankFile)
        {
            _audioEngine = new AudioEngine(settingsFile);
            _waveBank = new WaveBank(_audioEngine, waveBankFile);
            _soundBank = new SoundBank(_audioEngine, soundBankFile);
        }

        public void PlayCue(string cueName)
        {
            _soundBank.PlayCue(cueName);
        }

        public Cue GetCue(string cueName)
        {
            return _soundBank.GetCue(cueName);
        }
    }
}
