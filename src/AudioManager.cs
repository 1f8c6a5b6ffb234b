/*
 * Loads each clip by path from Resources when it is needed. It plays the clips on two AudioSources
 * on one GameObject, one for one-shot effects and one for looped music.
 */
using UnityEngine;

namespace PirateKings
{
    /// <summary>
    /// Plays sound effects once and the music in a loop, each on its own AudioSource.
    /// </summary>
    public class AudioManager
    {
        public enum SoundFXType
        {
            EasterMiniGameLeavesOpen,
            EasterMiniGameLeavesClose,
            EasterMiniGameBombExplosion
        }

        private const string SOUND_FX_PATH = "Audio/SoundFX/";
        private const string MAIN_THEME_PATH = "Audio/Music/MainTheme";

        private readonly AudioSource _soundFXSource;
        private readonly AudioSource _musicSource;

        public AudioManager()
        {
            GameObject audioGameObject = new GameObject("AudioManager");
            _soundFXSource = audioGameObject.AddComponent<AudioSource>();
            _musicSource = audioGameObject.AddComponent<AudioSource>();
        }

        public void PlayFX(SoundFXType soundFXType)
        {
            // The clip path is built from the enum member's name, so EasterMiniGameBombExplosion
            // loads Audio/SoundFX/EasterMiniGameBombExplosion.
            _soundFXSource.PlayOneShot(Resources.Load<AudioClip>(SOUND_FX_PATH + soundFXType));
        }

        public void ChangeMusicToMainTheme()
        {
            _musicSource.clip = Resources.Load<AudioClip>(MAIN_THEME_PATH);
            // The clip and the loop flag are set before Play, so the main theme starts from its
            // beginning and repeats.
            _musicSource.loop = true;
            _musicSource.Play();
        }
    }
}
