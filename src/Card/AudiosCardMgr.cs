/*
 * Plays background music and five kinds of sound effects through one persistent GameObject that is
 * created on the first call to Instance(). Instance() attaches one looping AudioSource for music
 * and one per effect, then adds the manager, whose Awake loads the MusicPaperConfig table. A play
 * request turns an enum into a resource path by scanning that table (Type 1 rows for music, Type 2
 * rows for effects). It then loads the clip through ResourcesDatabase.Load and plays it in the
 * load callback. Volume is set to 1 or 0 from the music or sound switch on
 * GameController.Instance.SetMgr, so a switched-off source still plays, only silently.
 */
using DG.Tweening;
using UnityEngine;

namespace Card
{
    public class AudiosCardMgr : MonoBehaviour
    {
        /// <summary>
        /// 音乐相关
        /// </summary>
        private static AudioSource _bgmSource;
        /// <summary>
        /// Each effect has its own source so that different effects can overlap. All sources are
        /// static and are assigned only in Instance(), so every method below needs Instance() to
        /// have run first.
        /// </summary>
        private static AudioSource _winningSource;
        private static AudioSource _universalSource;
        private static AudioSource _cutSource;
        private static AudioSource _deleteSource;
        private static AudioSource _cardSource;
        /// <summary>
        /// Rows are read with 1-based indices, from 1 to count inclusive.
        /// </summary>
        private TableT<MusicConfig> _musicConfig;
        private static AudiosCardMgr _instance;
        public static AudiosCardMgr Instance()
        {
            // Unity's bool conversion is also false for a destroyed manager; in that case a fresh
            // GameObject and fresh static sources replace the old ones.
            if (!_instance)
            {
                GameObject go = new GameObject();
                go.name = typeof(AudiosCardMgr).ToString();
                _bgmSource = go.AddComponent<AudioSource>();
                _bgmSource.playOnAwake = false;
                _bgmSource.loop = true;
                _winningSource = go.AddComponent<AudioSource>();
                _winningSource.playOnAwake = false;
                _universalSource = go.AddComponent<AudioSource>();
                _universalSource.playOnAwake = false;
                _cutSource = go.AddComponent<AudioSource>();
                _cutSource.playOnAwake = false;
                _deleteSource = go.AddComponent<AudioSource>();
                _deleteSource.playOnAwake = false;
                _cardSource = go.AddComponent<AudioSource>();
                _cardSource.playOnAwake = false;
                
                // The manager is added last because Awake runs inside AddComponent and loads the
                // table, so both the sources and the config are ready when Instance() returns.
                _instance = go.AddComponent<AudiosCardMgr>();
                // The object survives scene loads, so music keeps playing across scenes.
                DontDestroyOnLoad(go);
            }
            return _instance;
        }

        void Awake()
        {
            _musicConfig = TableDatabase.Load<MusicConfig>("MusicPaperConfig");
        }
        public void PlayBGM(BgmName bgmName)
        {
            LoadBGM(FindBgmName(bgmName), _bgmSource);
        }
        public void SetBGMVoice(float vol)
        {
            _bgmSource.volume = vol;
        }
        /// <summary>
        /// 改变音乐播放状态
        /// </summary>
        /// <param name="bo"></param>
        public void ChangeBGMStatus(bool bo)
        {
            // False stops the music. True starts it only when it is not playing, and because Stop
            // was used the clip begins again from its start.
            if (!bo)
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
        /// 音效相关
        /// </summary>

        public void PlaySound(SoundName soundName)
        {
            // Names other than these five do nothing through this method.
            if (soundName == SoundName.universal)
            {
                LoadSound(FindSoundName(soundName), _universalSource);
            }
            else if (soundName == SoundName.cut)
            {
                LoadSound(FindSoundName(soundName), _cutSource);
            }
            else if (soundName == SoundName.winning)
            {
                LoadSound(FindSoundName(soundName), _winningSource);
            }
            else if (soundName == SoundName.delete)
            {
                LoadSound(FindSoundName(soundName), _deleteSource);
            }
            else if (soundName == SoundName.card)
            {
                LoadSound(FindSoundName(soundName), _cardSource);
            }
        }

        public void PlayBtnSound()
        {
        }

        public void SetSoundVoice(float vol)
        {
            // Only the five effect sources are set here; music volume goes through SetBGMVoice.
            _winningSource.volume = vol;
            _cutSource.volume = vol;
            _universalSource.volume = vol;
            _deleteSource.volume = vol;
            _cardSource.volume = vol;
            
        }
        /// <summary>
        /// 改变音效状态
        /// </summary>
        /// <param name="soundName"></param>
        /// <param name="bo"></param>
        public void ChangeSoundStatus(SoundName soundName, bool bo)
        {
            // The source stays null for names without a dedicated source, and the ?. calls below
            // then do nothing.
            AudioSource source = null;
            switch (soundName)
            {
                case SoundName.universal:
                    source = _universalSource;
                    break;
                case SoundName.cut:
                    source = _cutSource;
                    break;
                case SoundName.winning:
                    source = _winningSource;
                    break;
                case SoundName.delete:
                    source = _deleteSource;
                    break;
                case SoundName.card:
                    source = _cardSource;
                    break;

            }

            if (!bo)
            {
                source?.Stop();
            }
            else
            {
                source?.Play();
            }
        }

        #region 私有

        /// <summary>
        /// 背景音播放
        /// </summary>

        void LoadBGM(string path, AudioSource audioSource)
        {
            // The clip is assigned and played inside the load callback. Play is skipped if the
            // source is already playing, and the music switch then sets the volume to 1 or 0.
            ResourcesDatabase.Load(path, (obj) =>
            {
                audioSource.clip = obj as AudioClip;
                if (!audioSource.isPlaying)
                {
                    audioSource.Play();
                }

                SetBGMVoice(GameController.Instance.SetMgr.IsMusic() ? 1 : 0);
            });
        }

        /// <summary>
        /// 音效播放
        /// </summary>
        /// <param name="path"></param>
        /// <param name="audioSource"></param>
        void LoadSound(string path, AudioSource audioSource)
        {
            ResourcesDatabase.Load(path, (obj) =>
            {
                audioSource.clip = obj as AudioClip;
                // Volume is set before playing, so a disabled sound switch plays the clip
                // silently.
                audioSource.volume = GameController.Instance.SetMgr.IsSound() ? 1 : 0;
                if (!audioSource.isPlaying)
                {
                    audioSource.Play();
                }
            });
        }

        /// <summary>
        /// 实时加载播放声音
        /// </summary>
        /// <param name="name"></param>
        /// <param name="audioSource"></param>
        public void LoadAndPaySound(SoundName name, AudioSource audioSource)
        {
            var path = FindSoundName(name);
            // A source that already holds a clip is replayed without loading, except for open and
            // close, which always reload. On that path the sound switch is applied to the five
            // shared effect sources through SetSoundVoice, not to audioSource.
            if (audioSource.clip != null)
            {
                if (name != SoundName.open && name != SoundName.close)
                {
                    audioSource.Play();
                    SetSoundVoice(GameController.Instance.SetMgr.IsSound() ? 1 : 0);
                    return;
                }
            }
            ResourcesDatabase.Load(path, (obj) =>
            {
                audioSource.clip = obj as AudioClip;
                audioSource.volume = GameController.Instance.SetMgr.IsSound() ? 1 : 0;
                // Unlike LoadSound, this calls Play even when the source is already playing, which
                // restarts it.
                audioSource.Play();
            });
        }
        float ByMusicNameGetId(string path)
        {
            // Returns the Volume of the first row whose MusicName equals path exactly, or 1 when
            // no row matches.
            for (int i = 1; i <= _musicConfig.count; i++)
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
            string valueName = "";
            // Picks the first Type 1 row in table order; bgmName takes no part in the choice. An
            // empty string comes back when no Type 1 row exists.
            for (int i = 1; i <= _musicConfig.count; i++)
            {
                if (_musicConfig.GetSection(i).Type == 1)
                {
                    valueName = _musicConfig[i].MusicName.Split('/')[2].Split('.')[0];
                    return _musicConfig[i].MusicName;
                }

            }
            return valueName;
        }
        string FindSoundName(SoundName soundName)
        {
            string valueName = "";
            //名称字段比较
            for (int i = 1; i <= _musicConfig.count; i++)
            {
                if (_musicConfig.GetSection(i).Type == 2)
                {
                    // Takes the third '/'-separated segment up to its first '.', so a/b/cut.mp3
                    // gives cut, which matches SoundName.cut after ToLower. A Type 2 path with
                    // fewer than two '/' makes the [2] index throw.
                    valueName = _musicConfig[i].MusicName.Split('/')[2].Split('.')[0];
                    if (soundName.ToString().ToLower() == valueName)
                    {
                        return _musicConfig[i].MusicName;
                    }
                }

            }
            // With no match, this returns the short name of the last Type 2 row seen rather than a
            // full path, or an empty string if there are no Type 2 rows.
            return valueName;
        }
        #endregion
    }
}
