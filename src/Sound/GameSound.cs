/*
 * Central audio service. It plays sound effects and music through two AudioSources and sets SFX
 * and music levels in decibels through exposed AudioMixer parameters. Awake reads the mixer's
 * current levels as defaults. Start injects the save manager, and once a save is loaded, Load
 * restores the stored SoundState, or stores a fresh one, and applies it through SetVolume. Effects
 * can lock a clip for part of its length to drop rapid repeats, and combat sounds fade with
 * distance from the main camera.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using LorvaTor.Injection;
using LorvaTor;

namespace Sound
{
    [System.Serializable]
    public class SoundState
    {
        /// <summary>
        /// These -1 dB values are what Load applies when no saved state exists.
        /// </summary>
        public float sfxVolume = -1f;
        public float musicVolume = -1f;
    }

    public class GameSound : MonoBehaviour
    {
        public const string STORAGE_KEY = "GameSound";
        /// <summary>
        /// Track names double as exposed mixer parameter names, since SetVolume and GetVolume pass
        /// them to SetFloat and GetFloat.
        /// </summary>
        public const string TRACK_SFX  = "SFX";
        public const string TRACK_MUSIC  = "Music";
        /// <summary>
        /// Usable range is -30 to 0 dB; any level at or below -30 is sent to the mixer as -80 dB
        /// and counts as off.
        /// </summary>
        public const float DB_MIN = -30f;
        public const float DB_MAX = 0f;
        public const float DB_MUTE = -80f;

        [Header("Libraries")]
        public InteractionLib lib;
        public CombatLib combat;
        public MusicLib music;

        [Header("Mixing")]
        public AudioMixer mixer;
        public float currentMusicVolume = 0;

        [HideInInspector]
        public AudioClip currentMusic;
        [Header("Sources")]
        public AudioSource sfxDefaultSource;
        public AudioSource musicSource;
        [Range(0.1f, 0.8f)]
        public float musicClipsVolume = 0.3f;

        [Inject(false)]
        SaveManager saveManager;

        /// <summary>
        /// Filled once in Awake from the mixer before any saved level is applied, so
        /// GetDefaultVolume returns the mixer's own levels; asking for a track not listed throws
        /// KeyNotFoundException.
        /// </summary>
        protected Dictionary<string, float> defaultVolumes = new Dictionary<string, float>();
        /// <summary>
        /// Clips locked by PlayAndLock; a listed clip is skipped until its lock coroutine removes
        /// it.
        /// </summary>
        protected List<AudioClip> lockedSounds = new List<AudioClip>();

        SoundState state = new SoundState();

        [HideInInspector]
        public bool musicOn = true, sfxOn = true;

        void Awake()
        {
            currentMusicVolume = 0f;
            defaultVolumes.Add(TRACK_SFX, GetVolume(TRACK_SFX));
            defaultVolumes.Add(TRACK_MUSIC, GetVolume(TRACK_MUSIC));

            state.sfxVolume = defaultVolumes[TRACK_SFX];
            state.musicVolume = defaultVolumes[TRACK_MUSIC];
        }

        void Start()
        {
            Injector.Inject(this);
            saveManager.onSaveLoaded.AddListener(Load);
        }

        void Load()
        {
            // Retrieve from save
            SoundState state = saveManager.Get<SoundState>(STORAGE_KEY);

            // The local variable shadows the field, and the field takes the loaded value even when
            // it is null.
            this.state = state;

            // No saved state: a new SoundState with -1 dB on both tracks is created and stored at
            // once.
            if(state == null)
            {
                this.state = new SoundState();
                Save();
            }

            // Applied through SetVolume so clamping, muting and music start or stop behave as they
            // do for a user change.
            SetVolume(TRACK_SFX, this.state.sfxVolume);
            SetVolume(TRACK_MUSIC, this.state.musicVolume);
        }

        void Clear()
        {
            Debug.LogWarning("Clearing GameSound");
            this.state = null;
            Save();
            Load();
        }

        public void Save()
        {
            saveManager.Set(STORAGE_KEY, state);
        }

        void OnEnable()
        {
            // Both sources follow this component's enabled state.
            sfxDefaultSource.gameObject.SetActive(true);
            musicSource.gameObject.SetActive(true);
        }

        void OnDisable()
        {
            sfxDefaultSource.gameObject.SetActive(false);
            musicSource.gameObject.SetActive(false);
        }

        public void SetVolume(string track, float db)
        {
            // -45 clamps to -30, which equals DB_MIN and becomes -80; -10 stays -10; 5 becomes 0.
            db = Mathf.Clamp(db, DB_MIN, DB_MAX);

            // The lower, the mute
            if(db <= DB_MIN)
            {
                db = DB_MUTE;
            }

            if(track == TRACK_SFX)
            {
                // Muted levels become -80, so the track counts as on for any level above -30.
                sfxOn = db > DB_MIN;
                if(state != null)
                    state.sfxVolume = db;
            }
            else if(track == TRACK_MUSIC)
            {
                bool previousState = musicOn;
                musicOn = db > DB_MIN;

                if(state != null)
                    state.musicVolume = db;

                if(musicOn)
                {
                    // Music resumes only on an off-to-on change, with the last requested clip and
                    // volume, so raising an already audible level does not restart it.
                    if(!previousState && currentMusic != null)
                    {
                        PlayMusic(currentMusic, currentMusicVolume);
                    }
                }
                else
                {
                    // Only playback stops; currentMusic is kept so unmuting can restart it.
                    if(currentMusic != null)
                    musicSource.Stop();
                }
            }
            else
            {
                Debug.LogError("Invalid track: '"+track+"'");
            }
            // Also reached for an invalid track name, so the mixer is still asked to set that
            // parameter.
            mixer.SetFloat(track, db);
        }

        public float GetVolume(string track)
        {
            float db = 0;
            mixer.GetFloat(track, out db);
            return db;
        }

        public float GetDefaultVolume(string track)
        {
            return defaultVolumes[track];
        }

        public AudioSource PlayMusic(AudioClip clip, float volume = 1, bool loop = true)
        {
            if(clip == null)
            {
                // A null clip clears the current music and stops playback.
                currentMusic = null;
                musicSource.Stop();
                return musicSource;
            }

            // The same clip already playing is left alone, and the new volume and loop values are
            // not applied.
            if(clip == currentMusic && musicSource.isPlaying)
                return musicSource;
            
            // Recorded before the enabled and mute check, so SetVolume can start this music later
            // on unmute; until then the method returns null.
            currentMusic = clip;
            currentMusicVolume = volume;

            // Disabled or muted: the clip is remembered but nothing plays.
            if(!enabled || !musicOn)
                return null;            

            var source = musicSource;
            source.clip = clip;
            source.volume = volume;
            source.loop = loop;
            source.Play();

            return source;
        }

        public void StopMusic()
        {
            musicSource.Stop();
        }

        public AudioSource Play(AudioClip clip, GameObject origin, float volume = 1, AudioSource source = null)
        {
            if(clip == null || !enabled || !sfxOn)
                return null;
            
            if(source == null)
            {
                // Without a given source, effects share sfxDefaultSource, and PlayOneShot lets
                // them overlap on it.
                source = sfxDefaultSource;
            }

            source.PlayOneShot(clip, volume);
            return source;
        }

        public AudioSource Play(AudioClip[] sounds, GameObject origin)
        {
            // The int overload of Random.Range excludes the upper bound, so any index from 0 to
            // Length-1 can be picked; an empty array makes the index access throw.
            AudioClip clip = sounds[Random.Range(0, sounds.Length)];

            return Play(clip, origin);
        }

        public AudioSource PlayAndLock(AudioClip clip, GameObject origin, float volume = 1, AudioSource source = null, float locked = 0.7f)
        {
            if(clip == null || !enabled)
            return null;

            // A clip still locked from a recent play is dropped and null is returned.
            if(lockedSounds.Contains(clip))
                return null;

            // The lock starts before playing, so it applies even when Play returns null because
            // effects are off.
            StartCoroutine(LockSoundFor(clip, locked));
            return Play(clip, origin, volume, source);
        }

        IEnumerator LockSoundFor(AudioClip clip, float overlap = 1)
        {
            if(clip == null || clip.length <= 0 || lockedSounds.Contains(clip))
                yield return null;
            lockedSounds.Add(clip);

            // The lock lasts a fraction of the clip: a 2 s clip with overlap 0.7 blocks repeats
            // for 1.4 s. It uses scaled time, so a time scale of 0 holds the lock.
            yield return new WaitForSeconds(clip.length * overlap);
            if(lockedSounds.Contains(clip))
                lockedSounds.Remove(clip);
        }

        public AudioSource PlayUI(AudioClip clip, float volume = 1)
        {
            if(clip == null)
                return null;

            // Clips longer than 0.7 s are locked for 40 percent of their length so repeated taps
            // do not stack them; shorter clips play without a lock.
            if(clip.length > 0.7f)
                return PlayAndLock(clip, null, volume, null, 0.4f);
            else
                return Play(clip, null, volume);
        }

        public AudioSource PlayIn(AudioClip clip, GameObject origin, float delay, float volume = 1, AudioSource source = null)
        {
            if(clip == null || !enabled || ! sfxOn)
                return null;
            
            if(source == null)
            {
                source = sfxDefaultSource;
            }

            // The source is returned at once and the clip plays after the delay; turning effects
            // off in the meantime does not cancel it.
            StartCoroutine(PlayWithDelay(clip, delay, volume, source));
            return source;
        }

        IEnumerator PlayWithDelay(AudioClip clip, float delay, float volume = 1, AudioSource source = null)
        {
            // A zero or negative delay plays the clip as soon as the coroutine starts.
            if(delay > 0)
                yield return new WaitForSeconds(delay);

            source.PlayOneShot(clip, volume);
        }

        public AudioSource PlayBuilding(AudioClip clip, GameObject origin)
        {
            return PlayAndLock(clip, origin, 1f, null, 0.7f);
        }

        public AudioSource PlayCombat(AudioClip clip, GameObject origin, float lockOverlap = 0.5f)
        {
            // Volume falls by 0.02 per unit of distance from the main camera: 10 units gives 1.0,
            // 30 gives 0.6, and 55 gives 0.1, which is dropped. Anything closer than 10 units is
            // clamped to 1.
            float volume = 1.2f - (Vector3.Distance(origin.transform.position, Camera.main.transform.position)*0.02f);
            volume = Mathf.Clamp(volume, 0, 1f);
            
            // Sounds at 0.1 or quieter, from about 55 units away, are skipped entirely.
            if(volume <= 0.1)
                return null;

            return PlayAndLock(clip, origin, volume, null, lockOverlap);
        }

        public AudioSource PlayCombat(AudioClip[] sounds, GameObject origin)
        {
            // An empty array returns null here instead of reaching the index access.
            if(sounds.Length == 0)
                return null;

            AudioClip clip = sounds[Random.Range(0, sounds.Length)];

            return PlayCombat(clip, origin);
        }
    }
}
