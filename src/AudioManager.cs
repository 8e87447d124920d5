/*
 * Plays one-shot sound effects and background music through two AudioSources, looking clips up by
 * enum in dictionaries filled from the inspector arrays in Start. Music changes go through
 * PlayMusic, which stops the music, starts a track at once when nothing is playing, or fades the
 * current track out in a coroutine before starting the new one. The object survives scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
    [SerializeField]
    private AudioSource _backgroundMusicAudioSource;
    [SerializeField]
    private AudioSource _soundEffectAudioSource;
    [SerializeField]
    private SoundEffect[] _soundEffects;
    [SerializeField]
    private BackgroundMusic[] _music;

    public enum SoundEffectType
    {
        None,
        CameraShutter,
        Pop,
        Impact,
        CashRegister
    };

    public enum BackgroundMusicType
    {
        None,
        Music,
    };

    private Dictionary<SoundEffectType, AudioClip> _soundEffectDict = new Dictionary<SoundEffectType, AudioClip>();
    private Dictionary<BackgroundMusicType, AudioClip> _musicDict = new Dictionary<BackgroundMusicType, AudioClip>();

    /// <summary>
    /// Type of music most recently requested. None means nothing is playing, and PlayMusic uses
    /// that to choose between starting at once and fading.
    /// </summary>
    private BackgroundMusicType _currentType;

    private Coroutine _musicSwitchRoutine;

    private void Start()
    {
        // Keeps this object, and with it the music, alive across scene loads.
        DontDestroyOnLoad(gameObject);

        // Dictionary.Add throws if two inspector entries share a type, so each type may appear
        // only once.
        for (int i = 0, len = _music.Length; i < len; i++)
        {
            BackgroundMusic c = _music[i];
            _musicDict.Add(c.Type, c.Music);
        }

        for (int i = 0, len = _soundEffects.Length; i < len; i++)
        {
            SoundEffect c = _soundEffects[i];
            _soundEffectDict.Add(c.Type, c.Sound);
        }

        // Starts the default track; _currentType is still None here, so it begins at once without
        // a fade.
        PlayMusic(BackgroundMusicType.Music);
    }

    public void PlaySoundEffect(SoundEffectType type)
    {
        if (type == SoundEffectType.None)
        {
            return;
        }

        // A type other than None with no configured clip throws KeyNotFoundException here.
        var sfx = _soundEffectDict[type];
        _soundEffectAudioSource.PlayOneShot(sfx, 1f);
    }

    public void PlayMusic(BackgroundMusicType type)
    {
        // Stop music
        if (type == BackgroundMusicType.None)
        {
            _currentType = type;
            if (_musicSwitchRoutine != null)
            {
                StopCoroutine(_musicSwitchRoutine);
                _musicSwitchRoutine = null;
            }
            _backgroundMusicAudioSource.Stop();
            _backgroundMusicAudioSource.clip = null;
        }
        // No music playing
        else if (_currentType == BackgroundMusicType.None)
        {
            // Nothing was playing, so the clip is swapped in and played without fading.
            _backgroundMusicAudioSource.clip = _musicDict[type];
            _backgroundMusicAudioSource.Play();

            _currentType = type;
        }
        // Switch clips
        else if (type != _currentType)
        {
            // The new target is stored before the fade starts, and MusicSwitchRoutine reads
            // _currentType only after the fade ends, so a later request during the fade changes
            // which clip follows it. A non-None request equal to the current type matches no
            // branch and does nothing.
            _currentType = type;
            if (_musicSwitchRoutine != null)
            {
                StopCoroutine(_musicSwitchRoutine);
            }
            StartCoroutine(MusicSwitchRoutine());
        }
    }

    private IEnumerator MusicSwitchRoutine()
    {
        // Lowers the volume by the frame's delta time each frame, so from full volume the fade
        // lasts about one second, e.g. roughly 60 frames at 60 fps.
        while (_backgroundMusicAudioSource.volume > 0)
        {
            _backgroundMusicAudioSource.volume -= Time.deltaTime;
            yield return null;
        }

        // Volume is restored to full before the new clip plays, so the next track starts loud
        // rather than fading in.
        _backgroundMusicAudioSource.volume = 1f;
        _backgroundMusicAudioSource.clip = _musicDict[_currentType];
        _backgroundMusicAudioSource.Play();

        _musicSwitchRoutine = null;
    }

    /// <summary>
    /// Inspector pair that binds one clip to one effect type; it is read-only from code.
    /// </summary>
    [System.Serializable]
    private class SoundEffect
    {
        [SerializeField]
        private AudioClip _sound;
        [SerializeField]
        private SoundEffectType _type;

        public AudioClip Sound
        {
            get { return _sound; }
        }
        public SoundEffectType Type
        {
            get { return _type; }
        }
    }

    [System.Serializable]
    private class BackgroundMusic
    {
        [SerializeField]
        private AudioClip _music;
        [SerializeField]
        private BackgroundMusicType _type;

        public AudioClip Music
        {
            get { return _music; }
        }
        public BackgroundMusicType Type
        {
            get { return _type; }
        }
    }
}
