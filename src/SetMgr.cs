/*
 * Stores sound, music and vibration switches in ObscuredPrefs and applies them. The two toggle
 * methods flip a saved flag, then read it back and push volume 0 or 1 to the audio manager
 * singleton of each game. Vibration methods check the saved switch before calling Handheld.Vibrate
 * or static Java methods on the Android player activity. Each flag reads as true when nothing is
 * saved.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Pairs an integer code with a message string, as fields only.
/// </summary>
public class TestJson
{
    public int code;
    public string msg;
}

public class SetMgr
{
    private const string Soundkey = "Soundkey";

    private const string Musickey = "Musickey";

    private const string Shockkey = "Shockkey";

    /// <summary>
    /// IsSound reads and SetSoundSate writes this key.
    /// </summary>
    private const string IsSoundKey = "IsSoundKey";

    public void Init()
    {
    }

    public void SetSoundSate()
    {
        // Writes the negation of the current value, so an unsaved flag (read as true) becomes
        // false on the first toggle. The check on the next line then sees the new value.
        ObscuredPrefs.SetBool(IsSoundKey,!IsSound());
        if (!IsSound())
        {
            AudiosMgr.Instance().SetSoundVoice(0f);
            Num2048.AudiosNum2048Mgr.Instance().SetSoundVoice(0f);
            Tieline.AudiosTielineMgr.Instance().SetSoundVoice(0f);
            Card.AudiosCardMgr.Instance().SetSoundVoice(0f);
            Zuma.AudiosZumaMgr.Instance().SetSoundVoice(0f);
            Tetris.AudiosTetrisMgr.Instance().SetSoundVoice(0f);
            hexagon.AudiosHexagonMgr.Instance().SetSoundVoice(0f);
        }
        else
        {
            AudiosMgr.Instance().SetSoundVoice(1f);
            Num2048.AudiosNum2048Mgr.Instance().SetSoundVoice(1f);
            Tieline.AudiosTielineMgr.Instance().SetSoundVoice(1f);
            Card.AudiosCardMgr.Instance().SetSoundVoice(1f);
            Zuma.AudiosZumaMgr.Instance().SetSoundVoice(1f);
            Tetris.AudiosTetrisMgr.Instance().SetSoundVoice(1f);
            hexagon.AudiosHexagonMgr.Instance().SetSoundVoice(1f);
        }
    }

    public bool Shock()
    {
        return ObscuredPrefs.GetBool(Shockkey, true);
    }

    public bool IsSound()
    {
        return ObscuredPrefs.GetBool(IsSoundKey, true);
    }

    public bool IsMusic()
    {
        return ObscuredPrefs.GetBool(Musickey, true);
    }

    public void SetMusicSate()
    {
        // Uses the same flip-then-reread order as SetSoundSate, but sets each manager's BGM volume
        // from the new music flag.
        ObscuredPrefs.SetBool(Musickey,!IsMusic());
        if (!IsMusic())
        {
            Num2048.AudiosNum2048Mgr.Instance().SetBGMVoice(0f);
            Tieline.AudiosTielineMgr.Instance().SetBGMVoice(0f);
            AudiosMgr.Instance().SetBGMVoice(0f);
            Card.AudiosCardMgr.Instance().SetBGMVoice(0f);
            Zuma.AudiosZumaMgr.Instance().SetBGMVoice(0f);
            Tetris.AudiosTetrisMgr.Instance().SetBGMVoice(0f);
            hexagon.AudiosHexagonMgr.Instance().SetBGMVoice(0f);
        }
        else
        {
            AudiosMgr.Instance().SetBGMVoice(1f);
            Num2048.AudiosNum2048Mgr.Instance().SetBGMVoice(1f);
            Tieline.AudiosTielineMgr.Instance().SetBGMVoice(1f);
            Card.AudiosCardMgr.Instance().SetBGMVoice(1f);
            Zuma.AudiosZumaMgr.Instance().SetBGMVoice(1f);
            Tetris.AudiosTetrisMgr.Instance().SetBGMVoice(1f);
            hexagon.AudiosHexagonMgr.Instance().SetBGMVoice(1f);
        }
    }

    public void SetShock(bool value)
    {
        // Saves the switch first, then vibrates once only when it is turned on.
        ObscuredPrefs.SetBool(Shockkey,value);
        if(value)
        {
            Handheld.Vibrate();
        }
    }

    public void Shake()
    {
        // Shake, ShortShake and ShortTwiceShake do nothing while the switch saved by SetShock is
        // false.
        var isOpen = Shock();
        if (isOpen)
        {
            Handheld.Vibrate();
        }
    }

    public void ShortShake()
    {
        var isOpen = Shock();
        if (isOpen)
        {
            ShortVibrate();
        }
    }

    public void ShortTwiceShake()
    {
        var isOpen = Shock();
        if (isOpen)
        {
            ShortTwiceVibrate();
        }
    }

    public void ShortVibrate()
    {
        // Looks up the Java activity class by name through the Android Java bridge and calls its
        // static ShortVibration method.
        AndroidJavaClass jClass= new AndroidJavaClass("com.unity3d.player.UnityPlayerActivity");
        jClass.CallStatic("ShortVibration");
    }

    public void ShortTwiceVibrate()
    {
        // Makes the same bridge call as ShortVibrate, but to ShortTwiceVibration.
        AndroidJavaClass jClass = new AndroidJavaClass("com.unity3d.player.UnityPlayerActivity");
        jClass.CallStatic("ShortTwiceVibration");
    }
}
