/*
 * Plays background music and sound effects through one persistent GameObject. That object is built
 * on the first call to Instance() and holds a looping music source plus one effect source per
 * sound group. PlaySound and PlayBGM turn an enum value into a resource path by scanning the
 * MusicConfig table. A load callback then assigns the clip, applies a volume of 1 or 0 from the
 * player's settings, and starts playback. The sources live in shared static fields, so the volume
 * and on/off methods act on whatever clip was last loaded into each one.
 */
using System;
using UnityEngine;
public class AudiosMgr : MonoBehaviour
{
    /// <summary>
    /// 背景音乐
    /// </summary>
    static AudioSource _bgmSource;
    /// <summary>
    /// 打开关闭
    /// </summary>
    static AudioSource _openCloseSource;
    static AudioSource _loadSource;
    static AudioSource _exchangeSource;//兑换
    static AudioSource _hammerSource;//砸开
    static AudioSource _loseSource;
    static AudioSource _rewardSource;//奖杯
    static AudioSource _combo1Source;//连击
    static AudioSource _combo2Source;
    static AudioSource _combo3Source;
    static AudioSource _combo4Source;
    static AudioSource _combo5Source;
    static AudioSource _combo6Source;
    static AudioSource _combo7Source;
    static AudioSource _unlockSource;//解锁新玩法
    /// <summary>
    /// Config rows are read by 1-based index, from 1 through count inclusive; the table is loaded
    /// in Awake.
    /// </summary>
    private TableT<MusicConfig> _musicConfig;
    static AudiosMgr _instance;
    /// <summary>
    /// The sources are added before the AudiosMgr component because Awake runs during AddComponent
    /// and loads the table. The check `!_instance` uses Unity's null test, so a destroyed manager
    /// is rebuilt with fresh sources.
    /// </summary>
    public static AudiosMgr Instance()
    {
        if (!_instance)
        {
            var obj = new GameObject();
            obj.name = typeof(AudiosMgr).ToString();
            _bgmSource = obj.AddComponent<AudioSource>();
            _bgmSource.playOnAwake = false;
            // Only the BGM source loops; every effect source plays its clip once per Play.
            _bgmSource.loop = true;
            _openCloseSource = obj.AddComponent<AudioSource>();
            _openCloseSource.playOnAwake = false;
            _loadSource = obj.AddComponent<AudioSource>();
            _loadSource.playOnAwake = false;
            _loseSource = obj.AddComponent<AudioSource>();
            _loseSource.playOnAwake = false;
            _exchangeSource = obj.AddComponent<AudioSource>();
            _exchangeSource.playOnAwake = false;
            _hammerSource = obj.AddComponent<AudioSource>();
            _hammerSource.playOnAwake = false;
            _rewardSource = obj.AddComponent<AudioSource>();
            _rewardSource.playOnAwake = false;
            _combo1Source = obj.AddComponent<AudioSource>();
            _combo1Source.playOnAwake = false;
            _combo2Source = obj.AddComponent<AudioSource>();
            _combo2Source.playOnAwake = false;
            _combo3Source = obj.AddComponent<AudioSource>();
            _combo3Source.playOnAwake = false;
            _combo4Source = obj.AddComponent<AudioSource>();
            _combo4Source.playOnAwake = false;
            _combo5Source = obj.AddComponent<AudioSource>();
            _combo5Source.playOnAwake = false;
            _combo6Source = obj.AddComponent<AudioSource>();
            _combo6Source.playOnAwake = false;
            _combo7Source = obj.AddComponent<AudioSource>();
            _combo7Source.playOnAwake = false;
            _unlockSource = obj.AddComponent<AudioSource>();
            _unlockSource.playOnAwake = false;
            _instance = obj.AddComponent<AudiosMgr>();
            // Keeps the object, and with it every source and its current clip, alive across scene
            // loads.
            DontDestroyOnLoad(obj);

        }
        return _instance;
    }
    private void Awake()
    {
        _musicConfig = TableDatabase.Load<MusicConfig>("MusicConfig");
    }
    /// <summary>
    /// 播放BGM
    /// </summary>
    /// <param name="bgmName">背景音乐名</param>
    public void PlayBGM(BgmName bgmName)
    {
        // The single looping BGM source is reused, and a new request replaces its clip inside the
        // load callback.
        LoadBGM(FindBgmName(bgmName), _bgmSource);
    }
    /// <summary>
    /// BGM音量设置
    /// </summary>
    /// <param name="vol">音量0-1</param>
    public void SetBGMVoice(float vol)
    {
        _bgmSource.volume = vol;
    }
    /// <summary>
    /// BGM音量开关
    /// </summary>
    /// <param name="bo">开关</param>
    public void ChangeBGMStatus(bool bo)
    {
        // Play restarts a clip from the beginning, so it is called only when the source is
        // stopped. Because turning off uses Stop, turning on again starts the track over rather
        // than resuming it.
        if (bo)
        {
            if (!_bgmSource.isPlaying)
            {
                _bgmSource.Play();
            }
        }
        else
        {
            _bgmSource.Stop();
        }

    }
    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="soundName">音效名</param>
    public void PlaySound(SoundName soundName)
    {

        // Open and close share one source, so starting either while the other plays goes to the
        // same source. Every other handled value has its own source, and values with no branch
        // here play nothing.
        if (soundName == SoundName.open || soundName == SoundName.close)
        {
            LoadSound(FindSoundName(soundName), _openCloseSource);
        }
        else if (soundName == SoundName.loading)
        {
            LoadSound(FindSoundName(soundName), _loadSource);
        }
        else if (soundName == SoundName.lose)
        {
            LoadSound(FindSoundName(soundName), _loseSource);
        }

        else if (soundName == SoundName.prize)
        {
            LoadSound(FindSoundName(soundName), _rewardSource);
        }
        else if (soundName == SoundName.hammer)
        {
            LoadSound(FindSoundName(soundName), _hammerSource);
        }

        else if (soundName == SoundName.exchange)
        {
            LoadSound(FindSoundName(soundName), _exchangeSource);
        }
        else if (soundName == SoundName.combo1)
        {
            LoadSound(FindSoundName(soundName), _combo1Source);
        }
        else if (soundName == SoundName.combo2)
        {
            LoadSound(FindSoundName(soundName), _combo2Source);
        }
        else if (soundName == SoundName.combo3)
        {
            LoadSound(FindSoundName(soundName), _combo3Source);
        }
        else if (soundName == SoundName.combo4)
        {
            LoadSound(FindSoundName(soundName), _combo4Source);
        }
        else if (soundName == SoundName.combo5)
        {
            LoadSound(FindSoundName(soundName), _combo5Source);
        }
        else if (soundName == SoundName.combo6)
        {
            LoadSound(FindSoundName(soundName), _combo6Source);
        }
        else if (soundName == SoundName.combo7)
        {
            LoadSound(FindSoundName(soundName), _combo7Source);
        }

        else if (soundName == SoundName.unlock)
        {
            LoadSound(FindSoundName(soundName), _unlockSource);
        }

    }
    public void PlayBtnSound()
    {
    }
    /// <summary>
    /// 音效设置
    /// </summary>
    /// <param name="vol">0-1</param>
    public void SetSoundVoice(float vol)
    {
        // Affects the effect sources only; the BGM source keeps its own volume.
        _openCloseSource.volume = vol;
        _loadSource.volume = vol;
        _loseSource.volume = vol;
        _rewardSource.volume = vol;
        _exchangeSource.volume = vol;
        _hammerSource.volume = vol;
        _combo1Source.volume = vol;
        _combo2Source.volume = vol;
        _combo3Source.volume = vol;
        _combo4Source.volume = vol;
        _combo5Source.volume = vol;
        _combo6Source.volume = vol;
        _combo7Source.volume = vol;
        _unlockSource.volume = vol;
    }
    /// <summary>
    /// 音效开关
    /// </summary>
    /// <param name="bo">开关</param>
    public void ChangeSoundStatus(SoundName soundName, bool bo)
    {
        // Starts at the open/close source, so a value without a case still resolves to a real
        // source instead of null.
        AudioSource audioSource = _openCloseSource;
        switch (soundName)
        {
            case SoundName.loading: audioSource = _loadSource; break;
            case SoundName.open: audioSource = _openCloseSource; break;
            case SoundName.close: audioSource = _openCloseSource; break;
            case SoundName.lose: audioSource = _loseSource; break;
            case SoundName.exchange: audioSource = _exchangeSource; break;
            case SoundName.hammer: audioSource = _hammerSource; break;
            case SoundName.prize: audioSource = _rewardSource; break;
            case SoundName.combo1: audioSource = _combo1Source; break;
            case SoundName.combo2: audioSource = _combo2Source; break;
            case SoundName.combo3: audioSource = _combo3Source; break;
            case SoundName.combo4: audioSource = _combo4Source; break;
            case SoundName.combo5: audioSource = _combo5Source; break;
            case SoundName.combo6: audioSource = _combo6Source; break;
            case SoundName.combo7: audioSource = _combo7Source; break;
            case SoundName.unlock: audioSource = _unlockSource; break;

        }
        if (bo)
        {
            // Play restarts whatever clip the source already holds; nothing is loaded here, so a
            // source never filled by a load has no clip to play.
            audioSource.Play();
        }
        else
        {
            audioSource.Stop();
        }

    }
    void LoadBGM(string path, AudioSource audioSource)
    {
        ResourcesDatabase.Load(path, (obj) =>
       {

           // The `as` cast leaves the clip null when the loaded object is not an AudioClip.
           audioSource.clip = obj as AudioClip;
           if (!audioSource.isPlaying)
           {
               audioSource.Play();
           }
           // The setting overrides any earlier SetBGMVoice value: music on gives 1 and off gives
           // 0. Muting is therefore done by volume while the clip keeps playing.
           SetBGMVoice(GameController.Instance.SetMgr.IsMusic() ? 1 : 0);
       });
    }

    void LoadSound(string path, AudioSource audioSource)
    {
       ResourcesDatabase.Load(path, (obj) =>
       {
           audioSource.clip = obj as AudioClip;
           // Volume is set on this source at every load, so a sound turned off in settings still
           // plays, but at volume 0.
           audioSource.volume = GameController.Instance.SetMgr.IsSound() ? 1: 0;
           // While the source is still playing, the clip is replaced but Play is not called again.
           if (!audioSource.isPlaying)
           {
               audioSource.Play();
           }
       });
    }
    public void LoadAndPaySound(SoundName name,AudioSource audioSource)
    {
        var path = FindSoundName(name);
        // A source that already has a clip is replayed without loading again, and every effect
        // source's volume is reset from the setting; open and close share a source, so they load.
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
           // Unlike LoadSound, this path calls Play unconditionally, so a source that is already
           // playing restarts with the new clip.
           audioSource.clip = obj as AudioClip;
           audioSource.volume = GameController.Instance.SetMgr.IsSound() ? 1 : 0;
           audioSource.Play();
       });
    }

    private float ByMusicNameGetId(string path)
    {
        for (int i = 1; i <= _musicConfig.count; i++)
        {
            var section = _musicConfig.GetSection(i);
            if (section.MusicName == path)
            {
                return section.Volume;
            }
        }
        return 1;
    }
    string FindBgmName(BgmName bgmName)
    {
        string listName = "";
        // Returns the MusicName path of the first row with Type 1, so row order in the table
        // decides which track plays.
        for (int i = 1; i <= _musicConfig.count; i++)
        {
            var section = _musicConfig.GetSection(i);
            if (section.Type == 1)
            {
                listName = _musicConfig[i].MusicName.Split('/')[2].Split('.')[0];
                return _musicConfig[i].MusicName;
            }
        }
        return listName;
    }
    string FindSoundName(SoundName soundName)
    {
        string listName = "";
        for (int i = 1; i <= _musicConfig.count; i++)
        {
            var section = _musicConfig.GetSection(i);
            // Type 2 rows hold sound effects. Their path must contain at least two '/' characters,
            // or the [2] index throws.
            if (section.Type == 2)
            {
                // Takes the third '/' segment and cuts it at the first '.'. For example,
                // "a/b/combo1.ogg" gives "combo1", which matches SoundName.combo1 after ToLower.
                listName = _musicConfig[i].MusicName.Split('/')[2].Split('.')[0];
                // Only the enum name is lowered, so the file stems in the table must already be
                // lowercase to match.
                if (soundName.ToString().ToLower() == listName)
                {
                    return _musicConfig[i].MusicName;
                }
            }

        }
        return listName;
    }
}
