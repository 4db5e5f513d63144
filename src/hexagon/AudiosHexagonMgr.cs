/*
 * Plays the hexagon mode's background music and sound effects through one persistent GameObject
 * that carries a looping music source and five effect sources, one for each SoundName that
 * PlaySound handles. Instance() builds that object on first use, and adding the manager component
 * runs Awake, which loads the music table. FindBgmName and FindSoundName scan that table to turn
 * an enum value into a resource path. Playback then goes through ResourcesDatabase.Load, whose
 * callback assigns the clip, sets volume to 1 or 0 from the settings manager's music or sound
 * switch, and starts the source.
 */
using System;
using UnityEngine;

namespace hexagon
{
    public class AudiosHexagonMgr : MonoBehaviour
    {
        /// <summary>
        /// The sources are static and shared by every call, and all of them sit on the one
        /// GameObject made in Instance().
        /// </summary>
        private static AudioSource _bgmSource; //背景音源
        private static AudioSource _ponputSource; //放置音源
        private static AudioSource _shiftSource; //连续动作音源
        private static AudioSource _refreshSource; //刷新音源
        private static AudioSource _combo8Source; //特效音源
        private static AudioSource _fuseSource; //特效音源

        /// <summary>
        /// The lookup methods below read rows 1-based, from 1 to count inclusive.
        /// </summary>
        private TableT<MusicConfig> _musicConfig;

        private static AudiosHexagonMgr _instance;

        public static AudiosHexagonMgr Instance()
        {
            // Unity's overloaded bool test is also false for a destroyed object, so a destroyed
            // instance is rebuilt with fresh sources.
            if (!_instance)
            {
                var obj = new GameObject();
                obj.name = typeof(AudiosHexagonMgr).ToString();
                _bgmSource = obj.AddComponent<AudioSource>();
                _bgmSource.playOnAwake = false;
                _bgmSource.loop = true;
                _ponputSource = obj.AddComponent<AudioSource>();
                _ponputSource.playOnAwake = false;
                _shiftSource = obj.AddComponent<AudioSource>();
                _shiftSource.playOnAwake = false;
                _refreshSource = obj.AddComponent<AudioSource>();
                _refreshSource.playOnAwake = false;
                _combo8Source = obj.AddComponent<AudioSource>();
                _combo8Source.playOnAwake = false;
                _fuseSource = obj.AddComponent<AudioSource>();
                _fuseSource.playOnAwake = false;
                // AddComponent runs Awake at once on this active object, so the music table is
                // loaded before Instance() returns.
                _instance = obj.AddComponent<AudiosHexagonMgr>();
                // Keeps the object and its sources alive across scene loads, so music carries on
                // through scene changes.
                DontDestroyOnLoad(obj);
            }

            return _instance;
        }

        private void Awake()
        {
            _musicConfig = TableDatabase.Load<MusicConfig>("MusicHexagonConfig");
        }

        //播放BGM
        public void PlayBGM(BgmName bgmName)
        {
            // Loading is asynchronous, and the clip is swapped and played only when LoadBGM's
            // callback receives the resource.
            LoadBGM(FindBgmName(bgmName), _bgmSource);
        }

        //改变背景音乐音量
        public void SetBGMVoice(float vol)
        {
            _bgmSource.volume = vol;
        }

        //设置BGM开关
        public void ChangeBGMStatus(bool bo)
        {
            // Off stops playback outright, while on resumes only a stopped source, so a playing
            // track is not restarted from the beginning.
            if (!bo)
            {
                _bgmSource.Stop();
                return;
            }

            if (!_bgmSource.isPlaying)
            {
                _bgmSource.Play();
            }
        }

        //播放音效
        public void PlaySound(SoundName soundName)
        {
            // Each effect has its own source, so different effects can sound at once; a value with
            // no branch here plays nothing.
            if (soundName == SoundName.ponput)
            {
                LoadSound(FindSoundName(soundName), _ponputSource);
            }
            else if (soundName == SoundName.shift)
            {
                LoadSound(FindSoundName(soundName), _shiftSource);
            }
            else if (soundName == SoundName.refresh)
            {
                LoadSound(FindSoundName(soundName), _refreshSource);
            }
            else if (soundName == SoundName.combo8)
            {
                LoadSound(FindSoundName(soundName), _combo8Source);
            }
            else if (soundName == SoundName.fuse)
            {
                LoadSound(FindSoundName(soundName), _fuseSource);
            }
        }

        public void PlayBtnSound()
        {
        }

        //改变音效音量
        public void SetSoundVoice(float vol)
        {
            // Music volume is left alone; only the five effect sources change.
            _ponputSource.volume = vol;
            _shiftSource.volume = vol;
            _refreshSource.volume = vol;
            _combo8Source.volume = vol;
            _fuseSource.volume = vol;
        }

        //设置音效开关
        public void ChangeSoundStatus(SoundName soundName, bool bo)
        {
            // Stays null for any SoundName without a case, and then neither Stop nor Play runs.
            AudioSource audioSource = null;
            switch (soundName)
            {
                case SoundName.ponput:
                    audioSource = _ponputSource;
                    break;
                case SoundName.shift:
                    audioSource = _shiftSource;
                    break;
                case SoundName.refresh:
                    audioSource = _refreshSource;
                    break;
                case SoundName.combo8:
                    audioSource = _combo8Source;
                    break;
                case SoundName.fuse:
                    audioSource = _fuseSource;
                    break;
            }

            if (!bo)
            {
                if (audioSource != null)
                {
                    audioSource.Stop();
                }
            }
            else
            {
                if (audioSource != null)
                {
                    // Play restarts the source's current clip from the start, and with no clip
                    // assigned yet nothing is heard.
                    audioSource.Play();
                }
            }
        }

        private void LoadBGM(string path, AudioSource audioSource)
        {
            ResourcesDatabase.Load(path, obj =>
            {
                audioSource.clip = obj as AudioClip;
                if (!audioSource.isPlaying)
                {
                    audioSource.Play();
                }

                SetBGMVoice(
                    GameController.Instance.SetMgr.IsMusic() ? 1 : 0); //0 为关闭状态 调用SetBGMVoice(0)是为了防止第一次播放状态为关闭时还会有背景音乐的情况
            });
        }

        private void LoadSound(string path, AudioSource audioSource)
        {
            ResourcesDatabase.Load(path, obj =>
            {
                audioSource.clip = obj as AudioClip;
                audioSource.volume =
                    GameController.Instance.SetMgr.IsSound() ? 1 : 0; //0 为关闭状态 调用SetSoundVoice(0)是为了防止第一次播放状态为关闭时还会有音节声的情况
                if (!audioSource.isPlaying)
                {
                    audioSource.Play();
                }
            });
        }

        //通用方法
        public void LoadAndPaySound(SoundName name, AudioSource audioSource)
        {
            // A source that already holds the requested clip replays it. Any other sound is
            // loaded into it.
            var res = FindSoundName(name);
            // The match works because FindSoundName picks files whose name, without folder and
            // extension, equals the lowercased enum name: SoundName.shift against a clip named
            // shift.
            if (audioSource.clip != null && audioSource.clip.name == name.ToString().ToLower())
            {
                audioSource.Play();
                // Unlike the load path below, this sets volume on all five effect sources, not
                // only on the one passed in.
                SetSoundVoice(
                    GameController.Instance.SetMgr.IsSound()
                        ? 1
                        : 0); //0 为关闭状态 调用SetSoundVoice(0)是为了防止第一次播放状态为关闭时还会有音节声的情况
                return;
            }

            ResourcesDatabase.Load(res, obj =>
            {
                audioSource.clip = obj as AudioClip;
                audioSource.volume =
                    GameController.Instance.SetMgr.IsSound() ? 1 : 0; //0 为关闭状态 调用SetSoundVoice(0)是为了防止第一次播放状态为关闭时还会有音节声的情况
                // Plays unconditionally, restarting the source even if it was already sounding.
                audioSource.Play();
            });
        }

        // 通过音效路径获取配置的音量
        private float ByMusicNameGetId(string path)
        {
            // Linear scan that returns the Volume of the first row whose MusicName equals path, or
            // 1 as full volume when none does.
            for (int i = 1; i <= _musicConfig.count; i++)
            {
                if (_musicConfig.GetSection(i).MusicName == path)
                {
                    return _musicConfig.GetSection(i).Volume;
                }
            }

            return 1f;
        }

        private string FindBgmName(BgmName bgmName)
        {
            string configName = "";
            for (int i = 1; i <= _musicConfig.count; i++)
            {
                // Type 1 marks music rows, and the first one found is returned; the result is an
                // empty string if the table has none.
                if (_musicConfig.GetSection(i).Type == 1)
                {
                    // Requires the path to have at least three '/'-separated parts, otherwise the
                    // index throws.
                    configName = _musicConfig[i].MusicName.Split('/')[2].Split('.')[0];
                    return _musicConfig[i].MusicName;
                }
            }

            return configName;
        }

        private string FindSoundName(SoundName soundName)
        {
            string configName = "";
            for (int i = 1; i <= _musicConfig.count; i++)
            {
                if (_musicConfig.GetSection(i).Type == 2)
                {
                    // Takes the third '/'-separated part and drops everything from its first dot,
                    // so a/b/shift.wav gives shift; every Type 2 path needs at least three parts
                    // or this throws.
                    configName = _musicConfig[i].MusicName.Split('/')[2].Split('.')[0];
                    if (soundName.ToString().ToLower() == configName)
                    {
                        return _musicConfig[i].MusicName;
                    }
                }
            }

            // With no match this returns the short name of the last Type 2 row scanned, or an
            // empty string when there are none.
            return configName;
        }
    }
}
