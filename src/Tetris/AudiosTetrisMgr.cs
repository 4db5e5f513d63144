/*
 * Plays the Tetris background music and sound effects through one persistent GameObject that
 * carries nine AudioSources: a looping one for music and one for each effect kind, so different
 * effects can sound at once without cutting each other off. Instance() builds that object on first
 * use, and Awake then loads the MusicBlockConfig table. FindBgmName and FindSoundName scan that
 * table to turn an enum value into a resource path. Playback is asynchronous:
 * ResourcesDatabase.Load hands back the clip in a callback, which assigns it, sets the volume from
 * the music or sound setting, and starts the source if it is idle.
 */
using UnityEngine;

namespace Tetris
{
    public class AudiosTetrisMgr : MonoBehaviour
    {
        /// <summary>
        /// The sources are static and shared by whatever instance exists. They are assigned only
        /// inside Instance().
        /// </summary>
        static AudioSource _bgmSource;
        static AudioSource _ponputSource;
        static AudioSource _shiftSource;
        static AudioSource _bombSource;
        static AudioSource _universalSource;
        static AudioSource _combo8Source;
        static AudioSource _bomb9Source;
        static AudioSource _bomb10Source;
        static AudioSource _bomb11Source;

        /// <summary>
        /// Rows of MusicBlockConfig, indexed from 1 to count inclusive. Rows with Type 1 are music
        /// and rows with Type 2 are effects.
        /// </summary>
        private TableT<MusicConfig> _musicConfig;
        private static AudiosTetrisMgr _instance;

        /// <summary>
        /// 获取声音控制脚本
        /// </summary>
        /// <returns></returns>
        public static AudiosTetrisMgr Instance()
        {
            // Unity's overloaded bool test is used, so a destroyed instance also counts as
            // missing, and a fresh object with new sources is built.
            if (!_instance)
            {
                GameObject go = new GameObject();
                go.name = typeof(AudiosTetrisMgr).ToString();
                // Only the music source loops. Every source has playOnAwake off, so nothing sounds
                // until a clip has been loaded into it.
                _bgmSource = go.AddComponent<AudioSource>();
                _bgmSource.playOnAwake = false;
                _bgmSource.loop = true;

                _ponputSource = go.AddComponent<AudioSource>();
                _ponputSource.playOnAwake = false;
                _shiftSource = go.AddComponent<AudioSource>();
                _shiftSource.playOnAwake = false;
                _bombSource = go.AddComponent<AudioSource>();
                _bombSource.playOnAwake = false;

                _combo8Source = go.AddComponent<AudioSource>();
                _combo8Source.playOnAwake = false;
                _bomb9Source = go.AddComponent<AudioSource>();
                _bomb9Source.playOnAwake = false;
                _bomb10Source = go.AddComponent<AudioSource>();
                _bomb10Source.playOnAwake = false;
                _bomb11Source = go.AddComponent<AudioSource>();
                _bomb11Source.playOnAwake = false;

                _universalSource = go.AddComponent<AudioSource>();
                _universalSource.playOnAwake = false;

                // The component is added after all sources exist. Unity runs Awake as soon as it
                // is added to this active object, so the config table is loaded before Instance()
                // returns.
                _instance = go.AddComponent<AudiosTetrisMgr>();

                // Keeps the object and its sources alive across scene loads, so the music carries
                // on.
                DontDestroyOnLoad(go);
            }

            return _instance;
        }

        private void Awake()
        {
            _musicConfig = TableDatabase.Load<MusicConfig>("MusicBlockConfig");
        }

        /// <summary>
        /// 播放背景音乐
        /// </summary>
        public void PlayBGM(BgmName bgmName)
        {
            // The clip arrives in a load callback, so the music may start after this call has
            // returned.
            LoadBGM(FindBgmName(bgmName), _bgmSource);
        }

        /// <summary>
        /// 设置背景音音量
        /// </summary>
        /// <param name="vol"></param>
        public void SetBGMVoice(float vol)
        {
            _bgmSource.volume = vol;
        }

        /// <summary>
        /// 改变背景音播放状态
        /// </summary>
        /// <param name="bo"></param>
        public void ChangeBGMStatus(bool bo)
        {
            // Off stops the music. On starts it only when it is not already playing, so repeated
            // on calls do not restart the track.
            if (!bo)//关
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


        /// <summary>
        /// 播放音效
        /// </summary>
        public void PlaySound(SoundName soundName)
        {
            // Each effect kind has its own source, and combo9 to combo11 use the _bomb9 to _bomb11
            // sources. A value not listed here plays nothing.
            if (soundName == SoundName.ponput)
            {
                LoadSound(FindSoundName(soundName), _ponputSource);
            }
            else if (soundName == SoundName.shift)
            {
                LoadSound(FindSoundName(soundName), _shiftSource);
            }
            else if (soundName == SoundName.bomb)
            {
                LoadSound(FindSoundName(soundName), _bombSource);
            }
            else if (soundName == SoundName.combo8)
            {
                LoadSound(FindSoundName(soundName), _combo8Source);
            }
            else if (soundName == SoundName.combo9)
            {
                LoadSound(FindSoundName(soundName), _bomb9Source);
            }
            else if (soundName == SoundName.combo10)
            {
                LoadSound(FindSoundName(soundName), _bomb10Source);
            }
            else if (soundName == SoundName.combo11)
            {
                LoadSound(FindSoundName(soundName), _bomb11Source);
            }
            else if (soundName == SoundName.universal)
            {
                LoadSound(FindSoundName(soundName), _universalSource);
            }
        }

        public void PlayBtnSound()
        {
        }

        /// <summary>
        /// 设置音效的音量
        /// </summary>
        /// <param name="vol"></param>
        public void SetSoundVoice(float vol)
        {
            // Applies to all eight effect sources but not to the music source.
            _ponputSource.volume = vol;
            _shiftSource.volume = vol;
            _bombSource.volume = vol;
            _combo8Source.volume = vol;
            _bomb9Source.volume = vol;
            _bomb10Source.volume = vol;
            _bomb11Source.volume = vol;
            _universalSource.volume=vol;
        }

        /// <summary>
        /// 改变音效的播放状态
        /// </summary>
        /// <param name="bo"></param>
        public void ChangeSoundStatus(SoundName soundName, bool bo)
        {
            AudioSource aduioSource = null;

            // Values without a case leave aduioSource null, and then both branches below do
            // nothing.
            switch (soundName)
            {
                case SoundName.ponput:
                    aduioSource = _ponputSource;
                    break;
                case SoundName.shift:
                    aduioSource = _shiftSource;
                    break;
                case SoundName.bomb:
                    aduioSource = _bombSource;
                    break;
                case SoundName.combo8:
                    aduioSource = _combo8Source;
                    break;
                case SoundName.combo9:
                    aduioSource = _bomb9Source;
                    break;
                case SoundName.combo10:
                    aduioSource = _bomb10Source;
                    break;
                case SoundName.combo11:
                    aduioSource = _bomb11Source;
                    break;
                case SoundName.universal:
                    aduioSource = _universalSource;
                    break;
            }

            if (!bo)//关
            {
                if (aduioSource != null)
                {
                    aduioSource.Stop();
                }
            }
            else//开
            {
                aduioSource?.Play();
            }
        }

        /// <summary>
        /// 加载背景音
        /// </summary>
        /// <param name="path">背景音路径</param>
        /// <param name="audioSource">音效组件</param>
        void LoadBGM(string path, AudioSource audioSource)
        {
           
            // In the callback the clip is replaced and play starts only if the source is idle. The
            // volume then becomes 1 or 0 from the music setting, so muting works through volume
            // rather than by stopping.
            ResourcesDatabase.Load(path, obj =>
            {
                audioSource.clip = obj as AudioClip;
                if (!audioSource.isPlaying)
                {
                    audioSource.Play();
                }
                //背景音的音量控制
                SetBGMVoice(GameController.Instance.SetMgr.IsMusic() ? 1 : 0);
            });
        }

        /// <summary>
        /// 加载音效
        /// </summary>
        /// <param name="path"></param>
        /// <param name="audioSource"></param>
        void LoadSound(string path, AudioSource audioSource)
        {
            
            ResourcesDatabase.Load(path, obj =>
            {
                audioSource.clip = obj as AudioClip;
                // Volume is set from the sound setting before playing, so a muted effect starts
                // silent.
                audioSource.volume=GameController.Instance.SetMgr.IsSound() ? 1 : 0;
                if (!audioSource.isPlaying)
                {
                    audioSource.Play();
                }
            });
        }

        /// <summary>
        /// Unlike PlaySound, this plays on a source that the caller supplies rather than on one of
        /// the shared effect sources.
        /// </summary>
        public void LoadAndPaySound(SoundName name, AudioSource audioSource)
        {
            string path = FindSoundName(name);
            if (audioSource.clip != null)
            {
                // Only the requested sound's own clip is replayed; any other sound is loaded.
                if (audioSource.clip.name == name.ToString().ToLower())
                {
                    audioSource.Play();
                    // The volume here goes through SetSoundVoice, which sets all eight shared
                    // effect sources rather than only audioSource.
                    SetSoundVoice(GameController.Instance.SetMgr.IsSound() ? 1 : 0);
                    return;
                }
            }
            // Otherwise the clip is loaded and played unconditionally, even if the source was
            // already playing.
            ResourcesDatabase.Load(path, obj =>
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
        float ByMusicNameGetId(string path)
        {
            for (int i = 1; i <=_musicConfig.count; i++)
            {
                if (_musicConfig.GetSection(i).MusicName == path)
                {
                    return _musicConfig.GetSection(i).Volume;
                }
            }
            return 1;
        }
       
        string FindBgmName(BgmName bgmName)
        {
            string path = "";
            // Returns the full MusicName of the first Type 1 row found. When the table has no such
            // row, path keeps its empty initial value.
            for (int i = 1; i <= _musicConfig.count; i++)
            {
                if (_musicConfig.GetSection(i).Type == 1)
                {
                    path = _musicConfig[i].MusicName.Split('/')[2].Split('.')[0];
                    return _musicConfig[i].MusicName;
                }              
            }
            return path;
        }

        string FindSoundName(SoundName soundName)
        {
            string path = "";
            // For each Type 2 row, the stem is the third '/'-separated segment cut at its first
            // '.'. For example, a MusicName of a/b/shift.wav gives shift, which matches
            // SoundName.shift and returns a/b/shift.wav. Each such MusicName needs at least two
            // '/' characters, or the [2] index throws.
            for (int i = 1; i <= _musicConfig.count; i++)
            {
                if (_musicConfig.GetSection(i).Type == 2)
                {
                    path = _musicConfig[i].MusicName.Split('/')[2].Split('.')[0];
                    if (soundName.ToString().ToLower() == path)
                    {
                        return _musicConfig[i].MusicName;
                    }
                }
            }
            // With no match, the stem of the last Type 2 row checked is returned, or the empty
            // start value when there is no Type 2 row.
            return path;
        }
    }
}
