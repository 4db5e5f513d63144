/*
 * Plays the Zuma game's music and sound effects through one persistent object. Instance() lazily
 * builds a GameObject with a looping music source and one AudioSource per effect, then adds the
 * manager itself, whose Awake loads the MusicZumaConfig table. A play request maps an enum value
 * to a row of that table, loads the clip asynchronously through ResourcesDatabase and starts it
 * once loaded. The volume is 1 or 0, taken from the player's music or sound setting. The sources
 * are static and are only created in Instance(), so that call must come first.
 */
using UnityEngine;

namespace Zuma
{
    public class AudiosZumaMgr:MonoBehaviour
    {

        /// <summary>
        /// One source per effect lets different effects overlap; each is created in Instance() and
        /// is null before then.
        /// </summary>
        static AudioSource _bgmSource;
        static AudioSource _shootSource { get; set; }
        static AudioSource _backSource;
        static AudioSource _bombSource;
        static AudioSource _bomb8Source;
        static AudioSource _bomb9Source;
        static AudioSource _bomb10Source;
        static AudioSource _bomb11Source;
        static AudioSource _universalSource;
        static AudioSource _hongbao;
        static AudioSource _2048;
        static AudioSource _cunqian;


        /// <summary>
        /// Assigned once in Instance(); the null check there makes this the single shared manager.
        /// </summary>
        private static AudiosZumaMgr _instance;

        /// <summary>
        /// Every lookup below reads rows 1-based, from 1 to count inclusive.
        /// </summary>
        private TableT<MusicConfig> _musicConfig;


        public static AudiosZumaMgr Instance()
        {
            // Every public call should go through here first, because the static sources are only
            // created in this branch.
            if (_instance == null)
            {
                var o = new GameObject();
                o.name = typeof(AudiosZumaMgr).ToString();

                _bgmSource = o.AddComponent<AudioSource>();
                _bgmSource.playOnAwake = false;
                // Only the music source loops; effect sources play once per Play call.
                _bgmSource.loop = true;

                _shootSource = o.AddComponent<AudioSource>();
                _shootSource.playOnAwake = false;

                _backSource = o.AddComponent<AudioSource>();
                _backSource.playOnAwake = false;

                _bombSource = o.AddComponent<AudioSource>();
                _bombSource.playOnAwake = false;

                _bomb8Source = o.AddComponent<AudioSource>();
                _bomb8Source.playOnAwake = false;

                _bomb9Source = o.AddComponent<AudioSource>();
                _bomb9Source.playOnAwake = false;

                _bomb10Source = o.AddComponent<AudioSource>();
                _bomb10Source.playOnAwake = false;

                _bomb11Source = o.AddComponent<AudioSource>();
                _bomb11Source.playOnAwake = false;

                _universalSource = o.AddComponent<AudioSource>();
                _universalSource.playOnAwake = false;

                _hongbao = o.AddComponent<AudioSource>();
                _hongbao.playOnAwake = false;

                _2048 = o.AddComponent<AudioSource>();
                _2048.playOnAwake = false;

                _cunqian = o.AddComponent<AudioSource>();
                _cunqian.playOnAwake = false;



                // Unity runs Awake during AddComponent, so the config table is already loaded when
                // the instance is returned.
                _instance = o.AddComponent<AudiosZumaMgr>();
                // Keeps the object and all its sources alive across scene loads, so music carries
                // on after a scene change.
                DontDestroyOnLoad(o);
            }

            return _instance;
        }

        void Awake()
        {
            _musicConfig = TableDatabase.Load<MusicConfig>("MusicZumaConfig");
        }

        public void PlayBGM(BgmName bgmName)
        {
            // The clip starts when the asynchronous load calls back, not when this method returns.
            LoadBGM(FindBgmName(bgmName), _bgmSource);
        }

        //设置音量
        public void SetBGMVoice(float vol)
        {
            _bgmSource.volume = vol;
        }

        
        public void ChangeBGMStatus(bool bo)
        {
            // false stops the music; true resumes it only if it is not already playing, keeping
            // the current clip.
            if (!bo)
            {
                _bgmSource.Stop();
                return;
            }

            if (!_bgmSource.isPlaying)
                _bgmSource.Play();
        }

        /// <summary>
        /// 播放声音
        /// </summary>
        /// <param name="soundName"></param>
        public void PlaySound(SoundName soundName)
        {
            // Each enum value picks its own source, so a combo sound does not cut off a shoot
            // sound; the volume comes from the sound setting once the clip arrives.
            if (soundName == SoundName.shoot)
            {
                LoadSound(FindSoundName(soundName), _shootSource);
            }
            if (soundName == SoundName.back)
            {
                LoadSound(FindSoundName(soundName), _backSource);
            }
            if (soundName == SoundName.bomb)
            {
                LoadSound(FindSoundName(soundName), _bombSource);
            }
            if (soundName == SoundName.combo8)
            {
                LoadSound(FindSoundName(soundName), _bomb8Source);
            }
            if (soundName == SoundName.combo9)
            {
                LoadSound(FindSoundName(soundName), _bomb9Source);
            }
            if (soundName == SoundName.combo10)
            {
                LoadSound(FindSoundName(soundName), _bomb10Source);
            }
            if (soundName == SoundName.combo11)
            {
                LoadSound(FindSoundName(soundName), _bomb11Source);
            }
            if (soundName == SoundName.universal)
            {
                LoadSound(FindSoundName(soundName), _universalSource);
            }
            if (soundName == SoundName.hongbao)
            {
                LoadSound(FindSoundName(soundName), _hongbao);
            }
            if (soundName == SoundName._2048)
            {
                LoadSound(FindSoundName(soundName), _2048);
            }
            if (soundName == SoundName.cunqian)
            {
                LoadSound(FindSoundName(soundName), _cunqian);
            }
        }

       
        public void PlayBtnSound()
        {
        }

        //设置音量
        public void SetSoundVoice(float vol)
        {
            // Applies one volume to all eleven effect sources at once; the music source is set
            // separately by SetBGMVoice.
            _shootSource.volume = vol;
            _backSource.volume = vol;
            _bombSource.volume = vol;
            _bomb8Source.volume = vol;
            _bomb9Source.volume = vol;
            _bomb10Source.volume = vol;
            _bomb11Source.volume = vol;
            _universalSource.volume = vol;
            _hongbao.volume = vol;
            _2048.volume = vol;
            _cunqian.volume = vol;
        }

        public void ChangeSoundStatus(SoundName soundName, bool bo)
        {
            // hongbao, _2048 and cunqian fall to the default branch and leave player null, so for
            // them the null-conditional calls below do nothing.
            AudioSource player = null;
            switch (soundName)
            {
                case SoundName.shoot:
                    player = _shootSource;
                    break;
                case SoundName.back:
                    player = _backSource;
                    break;
                case SoundName.bomb:
                    player = _bombSource;
                    break;
                case SoundName.combo8:
                    player = _bomb8Source;
                    break;
                case SoundName.combo9:
                    player = _bomb9Source;
                    break;
                case SoundName.combo10:
                    player = _bomb10Source;
                    break;
                case SoundName.combo11:
                    player = _bomb11Source;
                    break;
                case SoundName.universal:
                    player = _universalSource;
                    break;
                default:
                    break;
            }

            // false stops the chosen source; true calls Play, which restarts its current clip from
            // the beginning.
            if (!bo)
            {
                player?.Stop();
                return;
            }

            player?.Play();
        }

        private void LoadBGM(string path, AudioSource audioSource)
        {
            // The callback may run later, and the volume follows IsMusic at that moment: 1 when
            // music is on, 0 when it is off.
            ResourcesDatabase.Load(path, (obj) =>
            {
                audioSource.clip = obj as AudioClip;
                if (!audioSource.isPlaying)
                    audioSource.Play();

                SetBGMVoice(GameController.Instance.SetMgr.IsMusic() ? 1 : 0);
            });
        }

        private void LoadSound(string path, AudioSource audioSource)
        {
            ResourcesDatabase.Load(path, (obj) =>
            {
                // obj as AudioClip yields null if the loaded object is not a clip; if the source
                // is still playing, Play is not called again.
                audioSource.clip = obj as AudioClip;
                audioSource.volume = GameController.Instance.SetMgr.IsSound() ? 1 : 0;
                if (!audioSource.isPlaying)
                    audioSource.Play();
            });
        }

        //流传加载音频
        public void LoadAndPaySound(SoundName name,AudioSource audioSource)
        {
            // A source that already has a clip is replayed without reloading, except for open and
            // close, which are always reloaded. In the replay branch the volume is set through
            // SetSoundVoice on the manager's own sources, not on audioSource.
            var path = FindSoundName(name);
            
            if (audioSource.clip != null)
            {
                if (name.ToString() != "open" && name.ToString() != "close")
                {
                    audioSource.Play();
                    SetSoundVoice(GameController.Instance.SetMgr.IsSound() ? 1 : 0);
                    return;
                }
                
            }
            // This path is reached when the source has no clip yet, or for the open and close sounds.
            ResourcesDatabase.Load(path, (obj) =>
            {
                audioSource.clip = obj as AudioClip;
                audioSource.volume = GameController.Instance.SetMgr.IsSound() ? 1 : 0;
                audioSource.Play();
            });
        }

        /// <summary>
        /// Returns the Volume of the first row whose MusicName equals path exactly, or 1 when no
        /// row does.
        /// </summary>
        private float ByMusicNameGetId(string path)
        {
            for (var i = 1; i <= _musicConfig.count; i++)
                if (_musicConfig.GetSection(i).MusicName == path)
                    return _musicConfig.GetSection(i).Volume;
            return 1;
        }


        private string FindBgmName(BgmName bgmName)
        {
            // Takes the first row whose Type is 1 and returns its full MusicName; with no such row
            // the result is an empty string.
            var resBgm = "";
            for (var i = 1; i <= _musicConfig.count; i++)
            {
                if (_musicConfig.GetSection(i).Type == 1)
                {
                    // MusicName must have at least three '/'-separated parts, or the [2] index
                    // throws.
                    resBgm = _musicConfig[i].MusicName.Split('/')[2].Split('.')[0];
                    return _musicConfig[i].MusicName;
                }

                
            }

            
            return resBgm;
        }

        private string FindSoundName(SoundName soundName)
        {
            var resSound = "";
            for (var i = 1; i <= _musicConfig.count; i++)
            {
                if (_musicConfig.GetSection(i).Type == 2)
                {
                    // Takes the file stem of the third path part: Audio/Zuma/shoot.mp3 gives
                    // shoot, which matches SoundName.shoot after ToLower.
                    resSound = _musicConfig[i].MusicName.Split('/')[2].Split('.')[0];
                    if (soundName.ToString().ToLower() == resSound) return _musicConfig[i].MusicName;
                }
            }

            // With no match, this returns the stem of the last Type 2 row, or an empty string when
            // there is none, and that value is then passed to the loader as a path.
            return resSound;
        }
    }
}
