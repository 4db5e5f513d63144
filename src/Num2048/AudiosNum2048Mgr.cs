/*
 * Plays the 2048 mode's background music and three kinds of effect sound through four AudioSource
 * components on one persistent object. Instance() builds that object on first use, stores the
 * sources in static fields and then adds this component, whose Awake loads the music config table.
 * A play request looks up a resource path in that table by row type (1 for background music, 2 for
 * effects) and loads it through ResourcesDatabase. The load callback assigns the clip, sets the
 * volume from the game's music or sound setting and starts playback. The sources exist only after
 * Instance() has run, so every caller goes through it first.
 */
using UnityEngine;

namespace Num2048
{
    public class AudiosNum2048Mgr : MonoBehaviour {

        /// <summary>
        /// Static so they can be set up in Instance() before the component exists; giving each
        /// effect kind its own source lets different effects play at the same time instead of
        /// replacing each other's clip.
        /// </summary>
        static AudioSource _bgmSource;
        static AudioSource _moveSource;
        static AudioSource _irremovabilitySource;
        static AudioSource _compoundSource;

        /// <summary>
        /// Rows are read by 1-based index, from 1 up to and including count, in the lookup methods
        /// below.
        /// </summary>
        private TableT<MusicConfig> _musicConfig;

        static AudiosNum2048Mgr _instance = null;
        public static AudiosNum2048Mgr Instance()
        {
            // Unity's bool conversion on UnityEngine.Object also treats a destroyed object as
            // false, so a destroyed manager is rebuilt on the next call.
            if (!_instance)
            {
                GameObject go = new GameObject();
                go.name = typeof(AudiosNum2048Mgr).ToString();
                _bgmSource = go.AddComponent<AudioSource>();

                _bgmSource.playOnAwake = false;
                // Only the background source loops; each effect source plays its clip once.
                _bgmSource.loop = true;
                _moveSource = go.AddComponent<AudioSource>();
                _moveSource.playOnAwake = false;
                _irremovabilitySource = go.AddComponent<AudioSource>();
                _irremovabilitySource.playOnAwake = false;
                _compoundSource = go.AddComponent<AudioSource>();
                _compoundSource.playOnAwake = false;

                // Added after the sources are assigned; AddComponent on an active object runs
                // Awake at once, so the config table is loaded before Instance() returns.
                _instance = go.AddComponent<AudiosNum2048Mgr>();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }

        private void Awake()
        {
            _musicConfig = TableDatabase.Load<MusicConfig>("MusicNum2048Config");
        }

        public void PlayBGM(BgmName bgmName)
        {
            LoadBGM(FindBgmName(bgmName), _bgmSource);
        }
        
        public  void SetBGMVoice(float vol)
        {
            _bgmSource.volume = vol;
        }
        
        /// <summary>
        /// false stops the track; true calls Play only when nothing is playing, because
        /// AudioSource.Play on a playing source would restart it from the beginning.
        /// </summary>
        public void ChangeBGMStatus(bool bo)
        {
            if (bo == false)
            {
                _bgmSource.Stop();
            }
            else
            {
                if (!_bgmSource.isPlaying)
                {
                    _bgmSource.Play();
                }
            }
        }

        public void PlaySound(SoundName soundName)
        {
            // Each effect kind maps to its own source; any other SoundName value plays nothing.
            if (soundName == SoundName.move)
            {
                LoadSound(FindSoundName(soundName), _moveSource);
            }
            else if (soundName == SoundName.irremovability)
            {
                LoadSound(FindSoundName(soundName), _irremovabilitySource);
            }
            else if (soundName == SoundName.compound_grid)
            {
                LoadSound(FindSoundName(soundName), _compoundSource);
            }
        }

        public void PlayBtnSound()
        {
        }
        
        /// <summary>
        /// Sets only the three effect sources; the background source has its own setter,
        /// SetBGMVoice.
        /// </summary>
        public void SetSoundVoice(float vol)
        {
            _compoundSource.volume = vol;
            _irremovabilitySource.volume = vol;
            _moveSource.volume = vol;
        }

        public void ChangeSoundStatus(SoundName soundName , bool bo)
        {
            AudioSource audioSource = null;
            // An unmatched SoundName leaves audioSource null, and then both the stop branch and
            // the play branch do nothing.
            switch (soundName)
            {
                case SoundName.move:
                    audioSource = _moveSource;
                    break;
                case SoundName.irremovability:
                    audioSource = _irremovabilitySource;
                    break;
                case SoundName.compound_grid:
                    audioSource = _compoundSource;
                    break;
            }

            if (bo == false)
            {
                if (audioSource != null)
                {
                    audioSource.Stop();
                }
            }
            else
            {
                audioSource?.Play();
            }
        }

        private void LoadBGM(string path, AudioSource audioSource)
        {
            // The clip is assigned inside the load callback, so playback cannot start before the
            // resource is delivered; the volume is then set to 1 when music is on and 0 when it is
            // off.
            ResourcesDatabase.Load(path, (obj) =>
            {
                audioSource.clip = obj as AudioClip;
                if (!audioSource.isPlaying)
                {
                    audioSource.Play();
                }
                SetBGMVoice( GameController.Instance.SetMgr.IsMusic() ? 1 : 0);
            });
        }

        private void LoadSound(string path, AudioSource audioSource)
        {
            ResourcesDatabase.Load(path, (obj) =>
            {
                audioSource.clip = obj as AudioClip;
                // Volume is set before Play, so with sound switched off the clip still plays, but
                // at volume 0.
                audioSource.volume = GameController.Instance.SetMgr.IsSound() ? 1 : 0;
                if (!audioSource.isPlaying)
                {
                    audioSource.Play();
                }
            });
        }

        /// <summary>
        /// Unlike LoadSound, this plays on a source supplied by the caller and calls Play even when
        /// that source is already playing.
        /// </summary>
        public void LoadAndPaySound(SoundName name, AudioSource audioSource)
        {
            string path = FindSoundName(name);
            if (audioSource.clip != null)
            {
                // Only the requested sound's own clip is replayed; any other sound is loaded.
                if (audioSource.clip.name == name.ToString().ToLower())
                {
                    // Replays the clip already on the source without going through
                    // ResourcesDatabase; SetSoundVoice then sets the manager's three effect
                    // sources, not necessarily the source that was passed in.
                    audioSource.Play();
                    SetSoundVoice(GameController.Instance.SetMgr.IsSound() ? 1 : 0);
                    return;
                }
            }
            ResourcesDatabase.Load(path, (obj) =>
            {
                audioSource.clip = obj as AudioClip;
                audioSource.volume = GameController.Instance.SetMgr.IsSound() ? 1 : 0;
                audioSource.Play();
            });
        }

        /// <summary>
        /// Returns the Volume of the first row whose MusicName equals path, or 1 when no row
        /// matches.
        /// </summary>
        private float ByMusicNameGetId(string path)
        {
            for (int i = 1; i <= _musicConfig.count; i++)
            {
                if (_musicConfig.GetSection(i).MusicName == path)
                {
                   return _musicConfig.GetSection(i).Volume;
                }
            }

            return 1;
        }

        /// <summary>
        /// Returns the full MusicName path of the first row whose Type is 1, or an empty string
        /// when the table has no such row.
        /// </summary>
        private string FindBgmName(BgmName bgmName)
        {
            var backGropund = "";
            for (var i = 1; i <= _musicConfig.count; i++)
            {
                if (_musicConfig.GetSection(i) .Type == 1)
                {
                    backGropund = _musicConfig[i].MusicName.Split('/')[2].Split('.')[0];
                    return _musicConfig[i].MusicName;
                }
            }

            return backGropund;
        }
        
        private string FindSoundName(SoundName soundName)
        {
            var soundNameStr = "";
            for (var i = 1; i <= _musicConfig.count; i++)
            {
                if (_musicConfig.GetSection(i) .Type == 2)
                {
                    // For a MusicName such as a/b/move.wav this yields move, which is compared
                    // with the lowercased enum name; a MusicName with fewer than three
                    // slash-separated segments makes the [2] index throw.
                    soundNameStr = _musicConfig[i].MusicName.Split('/')[2].Split('.')[0];
                    if (soundName.ToString().ToLower() == soundNameStr)
                    {
                        return _musicConfig[i].MusicName;
                    }
                }
            }

            return soundNameStr;
        }
    }
}
