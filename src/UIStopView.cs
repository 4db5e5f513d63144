/*
 * Pause panel shown during play. It lets the player toggle music, sound and vibration through
 * SetMgr, open the agreement pages, restart through UIRestartView, return home or quit the
 * application. Player name, ID and avatar are filled in once, when the panel loads. The avatar is
 * copied from UIZumaMainView.Instance, which must already exist at that point. Showing and closing
 * the panel each dispatch a message through CMsgDispatcher.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zuma;

public class UIStopView : UIInstance, IMsgSender
{
    UIStopViewBind _bind;
    private SetMgr _setMgr;
    /// <summary>
    /// Callback from the opener, invoked when the player returns home.
    /// </summary>
    private Action _uIInstance;
    private static IMsgSender msgSender;

    public static void Show(Action uIInstance)
    {
        UIMgr.Show<UIStopView>((obj) =>
        {
            obj._uIInstance = uIInstance;
        });
    }

    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        _bind = GetComponent<UIStopViewBind>();
        _setMgr = GameController.Instance.SetMgr;
        _bind.MusicBtn.onClick.AddListener(OnMusicBtn);
        _bind.SoundBtn.onClick.AddListener(OnSoundBtn);
        _bind.ShakeBtn.onClick.AddListener(OnShakeBtn);
        _bind.CloseBtn.onClick.AddListener(OnCloseBtn);
        _bind.RestStartBtn.onClick.AddListener(OnReStartBtn);
        _bind.ReturnHomeBtn.onClick.AddListener(OnHomBtn);
        // Quit is bound directly, with no confirmation step.
        _bind.outGameBtn.onClick.AddListener(Application.Quit);
        _bind.yhBtn.onClick.AddListener(OnyhBtn);
        _bind.ysBtn.onClick.AddListener(OnysBtn);

        _bind.myWxName.text = StatesGame.nickname;
        _bind.myID.text = "ID:" + StatesGame.id;
        // The sprite is copied at load time only, so a later change to the home avatar does not
        // show here.
        _bind.face.sprite = UIZumaMainView.Instance._bind.faceIcon.sprite;
    }

    void OnysBtn()
    {
        Application.OpenURL(StatesGame.privacy);
    }

    void OnyhBtn()
    {
        Application.OpenURL(StatesGame.agreement);
    }

    public override void OnClose()
    {
        base.OnClose();
	    // Sent with this panel as the sender on every close, including closes from OnCloseBtn and
	    // OnHomBtn.
	    CMsgDispatcher.DispatchMessage(this, ECustomMessageType.关闭原生信息流);
    }

    protected override void OnShow()
    {
        base.OnShow();
        // Unlike in OnClose, the sender here is the static msgSender rather than this instance.
        CMsgDispatcher.DispatchMessage(msgSender, ECustomMessageType.显示广告, GGname.原生信息流广告);
        AudiosMgr.Instance().PlaySound(SoundName.open);
        Init();
        // The version text is rewritten from Application.version on each show.
        _bind.banben.text = "版本号: " + Application.version;
    }

    protected override void Disable()
    {
        base.Disable();
    }

    protected override void Enable()
    {
        base.Enable();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    /// <summary>
    /// Each toggle icon follows the stored setting, with its own on and off sprites.
    /// </summary>
    private void Init()
    {
        if (_setMgr.IsMusic())
        {
            UIUtility.SetSprite(_bind.MusicImage, EImagePath.icon, "Btn_Music");
        }
        else
        {
            UIUtility.SetSprite(_bind.MusicImage, EImagePath.icon, "Btn_musicOff");
        }
        if (_setMgr.IsSound())
        {
            UIUtility.SetSprite(_bind.SoundImage, EImagePath.icon, "Btn_Voice");
        }
        else
        {
            UIUtility.SetSprite(_bind.SoundImage, EImagePath.icon, "Btn_voiceOff");
        }
        if (_setMgr.Shock())
        {
            UIUtility.SetSprite(_bind.ShakeImage, EImagePath.icon, "Btn_Shock");
        }
        else
        {
            UIUtility.SetSprite(_bind.ShakeImage, EImagePath.icon, "Btn_shockOff");
        }
    }

    void OnMusicBtn()
    {
        // The setting is flipped first, and the sprite is then chosen from the new state.
        _setMgr.SetMusicSate();
        if (_setMgr.IsMusic())
        {
            UIUtility.SetSprite(_bind.MusicImage, EImagePath.icon, "Btn_Music");
        }
        else
        {
            UIUtility.SetSprite(_bind.MusicImage, EImagePath.icon, "Btn_musicOff");
        }
    }

    void OnSoundBtn()
    {
        _setMgr.SetSoundSate();
        if (_setMgr.IsSound())
        {
            UIUtility.SetSprite(_bind.SoundImage, EImagePath.icon, "Btn_Voice");
        }
        else
        {
            UIUtility.SetSprite(_bind.SoundImage, EImagePath.icon, "Btn_voiceOff");
        }
    }

    void OnShakeBtn()
    {
        // Vibration is toggled by writing the negation of the current value, and the icon then
        // follows the new value.
        _setMgr.SetShock(!_setMgr.Shock());
        if (_setMgr.Shock())
        {
            UIUtility.SetSprite(_bind.ShakeImage, EImagePath.icon, "Btn_Shock");
        }
        else
        {
            UIUtility.SetSprite(_bind.ShakeImage, EImagePath.icon, "Btn_shockOff");
        }
    }

    void OnCloseBtn()
    {
        AudiosMgr.Instance().PlaySound(SoundName.close);
        OnClose();
    }

    void OnReStartBtn()
    {
        // Passing this panel lets the restart dialog close it when the player confirms.
        UIRestartView.Show(this, GameController.Instance.GameTypeMgr.GetCurGameType());

    }

    void OnHomBtn()
    {
        // The home screen is shown before the opener's callback runs and before this panel closes.
        UIMainView.Show();
        _uIInstance?.Invoke();
        OnClose();
    }
}
