/*
 * Plays the Tieline background music and sound effects through one persistent GameObject that is
 * built on the first call to Instance(). That object carries a looping music source, six effect
 * sources and the manager component, whose Awake loads the MusicTielineConfig table that every
 * path lookup here scans. A play request finds a clip path in the table and loads it
 * asynchronously through ResourcesDatabase; the callback then assigns the clip and starts it. The
 * music and sound settings from GameController's SetMgr are applied as volume 1 or 0 when a clip
 * finishes loading, rather than by skipping playback.
 */
using UnityEngine;

namespace Tieline
{
    /// <summary>
    /// Tieline音乐管理器
    /// </summary>
	public class AudiosTielineMgr : MonoBehaviour
	{

        /// <summary>
        /// 音效
        /// </summary>
        private static AudioSource _bgmSource;
        /// <summary>
        /// Each effect has its own AudioSource on the manager's GameObject, so different effects
        /// can sound at once. These statics are assigned only inside Instance() and stay null until
        /// it has run.
        /// </summary>
        private static AudioSource _compoundSource;
        private static AudioSource _combo8Source;
        private static AudioSource _combo9Source;
        private static AudioSource _combo10Source;
        private static AudioSource _combo11Source;
        private static AudioSource _clickSource;


        /// <summary>
        /// Rows are read by 1-based index, from 1 to count inclusive, in the lookups below.
        /// </summary>
        private TableT<MusicConfig> _musicConfig = null;

		static AudiosTielineMgr _instance = null;

		/// <summary>
		/// The object is created on the first call only. Awake runs during the AddComponent call,
		/// so the config table is loaded before the instance is returned. DontDestroyOnLoad keeps
		/// the sources alive across scene loads.
		/// </summary>
		public static AudiosTielineMgr Instance()
		{
			if (_instance == null)
			{
				GameObject go = new GameObject();
				go.name = typeof(AudiosTielineMgr).ToString();

                _bgmSource = go.AddComponent<AudioSource>();
                _bgmSource.playOnAwake = false;
                // Only the music source loops; the effect sources play once.
                _bgmSource.loop = true;

                _combo8Source = go.AddComponent<AudioSource>();
                _combo8Source.playOnAwake = false;

                _combo9Source = go.AddComponent<AudioSource>();
                _combo9Source.playOnAwake = false;

                _combo10Source = go.AddComponent<AudioSource>();
                _combo10Source.playOnAwake = false;

                _combo11Source = go.AddComponent<AudioSource>();
                _combo11Source.playOnAwake = false;

                _compoundSource = go.AddComponent<AudioSource>();
                _compoundSource.playOnAwake = false;

                _clickSource = go.AddComponent<AudioSource>();
                _clickSource.playOnAwake = false;

                _instance = go.AddComponent<AudiosTielineMgr>();

                DontDestroyOnLoad(go);
			}
			return _instance;
		}

        void Awake()
        {
            _musicConfig = TableDatabase.Load<MusicConfig>("MusicTielineConfig");
        }

        public void PlayBGM(BgmName bgmName)
        {
            string path = FindBgmName(bgmName);
            LoadBGM(path, _bgmSource);
        }

        /// <summary>
        /// 设置音量
        /// </summary>
        public void SetBGMVoice(float vol)
        {
            _bgmSource.volume = vol;
        }

        /// <summary>
        /// 设置音乐的开关
        /// </summary>
        public void ChangeBGMStatus(bool bo)
        {
            // Off stops the music source. On starts it only when it is silent, because calling
            // Play on a playing source restarts the clip from the beginning.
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
        /// 播放音效
        /// </summary>
        /// <param name="soundName"></param>
        public void PlaySound(SoundName soundName)
        {
            // Each effect name goes to its own source, so a new combo sound does not cut off the
            // click or merge sound. A name without a case does nothing.
            switch (soundName)
            {
                case SoundName.click:
                    LoadSound(FindSoundName(soundName), _clickSource);
                    break;
                case SoundName.combo10:
                    LoadSound(FindSoundName(soundName), _combo10Source);
                    break;
                case SoundName.combo11:
                    LoadSound(FindSoundName(soundName), _combo11Source);
                    break;
                case SoundName.combo8:
                    LoadSound(FindSoundName(soundName), _combo8Source);
                    break;
                case SoundName.combo9:
                    LoadSound(FindSoundName(soundName), _combo9Source);
                    break;
                case SoundName.compound_line:
                    LoadSound(FindSoundName(soundName), _compoundSource);
                    break;
            }
        }

        public void PlayBtnSound()
        {
        }


        /// <summary>
        /// Applies one volume to all six effect sources; the music source is set separately through
        /// SetBGMVoice.
        /// </summary>
        public void SetSoundVoice(float vol)
        {
            _clickSource.volume = vol;
            _combo10Source.volume = vol;
            _compoundSource.volume = vol;

            _combo11Source.volume = vol;
            _combo9Source.volume = vol;
            _combo8Source.volume = vol;
        }

        /// <summary>
        /// 设置音效的开关
        /// </summary>
        /// <param name="soundName"></param>
        /// <param name="bo"></param>
        public void ChangeSoundStatus(SoundName soundName, bool bo)
        {
            AudioSource source = null;
            // Picks the source for the named effect. Off stops it; on calls Play on whatever clip
            // the source already holds, without loading one.
            switch (soundName)
            {
                case SoundName.click:
                    source = _clickSource;
                    break;
                case SoundName.compound_line:
                    source = _compoundSource;
                    break;
                case SoundName.combo8:
                    source = _combo8Source;
                    break;
                case SoundName.combo9:
                    source = _combo9Source;
                    break;
                case SoundName.combo10:
                    source = _combo10Source;
                    break;
                case SoundName.combo11:
                    source = _combo11Source;
                    break;
            }

            if (!bo)
            {
                source.Stop();
            }
            else
            {
                source.Play();
            }
        }
    
        /// <summary>
        /// Loading is asynchronous, so the clip is swapped, started and given its volume only
        /// inside the callback. Music off is applied as volume 0, which leaves the source playing
        /// silently.
        /// </summary>
        private void LoadBGM(string path, AudioSource audioSource)
        {
            ResourcesDatabase.Load(path, (obj) => {
                audioSource.clip = obj as AudioClip;
                if (!audioSource.isPlaying)
                {
                    audioSource.Play();
                }

                if (GameController.Instance.SetMgr.IsMusic())
                {
                    SetBGMVoice(1);
                }
                else
                {
                    SetBGMVoice(0);
                }

            });
        }

		/// <summary>
		/// Assigns the loaded clip to the given source and sets its volume from the sound setting
		/// on every load (1 when on, 0 when off). Play is called only when the source is idle.
		/// </summary>
		private void LoadSound(string path,AudioSource audioSource)
		{
            ResourcesDatabase.Load(path, (obj) => {
                    audioSource.clip = obj as AudioClip;
                    audioSource.volume = GameController.Instance.SetMgr.IsSound() ? 1 : 0;

                    if (!audioSource.isPlaying)
                    {
                        audioSource.Play();
                    }
            });
		}

        /// <summary>
        /// Plays an effect on a caller-supplied source and reuses that source's current clip. The
        /// clip is loaded from the table path instead when the source has no clip, or when the name
        /// is "open" or "close".
        /// </summary>
        public void LoadAndPaySound(SoundName name, AudioSource audioSource)
        {
            string path = FindSoundName(name);

            if(audioSource.clip != null)
            {
                if(name.ToString() != "open" && name.ToString() != "close")
                {
                    audioSource.Play();
                    // On the reuse path, volume goes through SetSoundVoice, so it reaches the six
                    // effect sources rather than being set on the passed source directly.
                    SetSoundVoice(GameController.Instance.SetMgr.IsSound() ? 1 : 0);
                    return;
                }
            }

            ResourcesDatabase.Load (path, (obj) => {
                audioSource.clip = obj as AudioClip;
                audioSource.volume = GameController.Instance.SetMgr.IsSound() ? 1 : 0;

                audioSource.Play();
            });

        }

        /// <summary>
        /// 按照name找音量
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
		private float ByMusicNameGetId(string path)
		{
            // Returns the Volume of the first row whose MusicName equals path exactly, or 1 when
            // no row matches.
            for (int i = 1; i <= _musicConfig.count; i++)
            {
                if(_musicConfig.GetSection(i).MusicName == path)
                {
                    return _musicConfig.GetSection(i).Volume;
                }
            }

            return 1;
		}

        /// <summary>
        /// Returns the full MusicName of the first row whose Type is 1, or an empty string when the
        /// table has no such row.
        /// </summary>
        private string FindBgmName(BgmName bgmName)
        {
            string path = "";
            for (int i = 1; i <= _musicConfig.count; i++)
            {
                
                if (_musicConfig.GetSection(i).Type == 1)
                {
                    path = _musicConfig[i].MusicName.Split(new char[]{'/'})[2].Split(new char[]{'.'})[0];
                    return _musicConfig[i].MusicName;
                }
            }

            return path;
        }

        /// <summary>
        /// Matches an effect by file stem. For each Type 2 row, MusicName is split on '/', the
        /// third segment is cut at its first '.', and the result is compared with the lower-cased
        /// enum name; "a/b/combo8.ogg" gives "combo8", which matches SoundName.combo8. Each Type 2
        /// MusicName needs at least three '/'-separated segments, or the index throws.
        /// </summary>
        private string FindSoundName(SoundName soundName)
        {
            string path = "";
            for (int i = 1; i <= _musicConfig.count; i++)
            {

                if (_musicConfig.GetSection(i).Type == 2)
                {
                    path = _musicConfig[i].MusicName.Split(new char[] { '/' })[2].Split(new char[] { '.' })[0];
                    if (soundName.ToString().ToLower() == path)
                    {
                        return _musicConfig[i].MusicName;
                    }
                }
            }

            return path;
        }
    }
}
