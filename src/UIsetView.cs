/*
 * Settings popup with music, sound and vibration toggles and a quit button. Each toggle flips the
 * state held by the SetMgr from GameController, then reads the state back to choose the on or off
 * sprite. Init does the same reading on every show, so the icons match the stored settings.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class UIsetView : UIInstance
{
    #region 构造和属性
    //UI的管理
    private UIsetViewBind _bind;

    //SetMgr
    private SetMgr _setMgr;

    public static void Show()
    {
        UIMgr.Show<UIsetView>(null);
    }

    public static void Close()
    {
        Close<UIsetView>();
    }

    //弹窗界面初始化
    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        _bind = GetComponent<UIsetViewBind>();


        // Cached once here. Init and every toggle handler depend on it.
        _setMgr = GameController.Instance.SetMgr;

        //绑定事件
        _bind.MusicBtn.onClick.AddListener(OnMusicBtn);
        _bind.SoundBtn.onClick.AddListener(OnSoundBtn);
        _bind.ShakeBtn.onClick.AddListener(OnShakeBtn);
        _bind.ExitBtn.onClick.AddListener(OnExitBtn);
        _bind.CloseBtn.onClick.AddListener(OnCloseBtn);

    }

    //事件管理
    public override void OnClose()
    {
        base.OnClose();
    }

    #endregion

    #region 生命周期

    protected override void OnShow()
    {
        base.OnShow();
        AudiosMgr.Instance().PlaySound(SoundName.open);
        //初始化界面
        Init();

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

    #endregion

    #region ui和逻辑交互

    private void Init()
    {
        // Sprite names are passed exactly as written, and the on and off variants differ in case,
        // so any rename has to match the icon assets.
        if (_setMgr.IsMusic())
        {
            UIUtility.SetSprite(_bind.MusicImage, EImagePath.icon , "Btn_Music");
        }
        else
        {
            UIUtility.SetSprite(_bind.MusicImage,  EImagePath.icon, "Btn_musicOff");
        }

        if (_setMgr.IsSound())
        {
            UIUtility.SetSprite(_bind.SoundImage,  EImagePath.icon, "Btn_Voice");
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

    private void OnMusicBtn()
    {
        _setMgr.SetMusicSate();
        // The sprite follows the state read after the toggle, not the value from before the click.
        if (_setMgr.IsMusic())
        {
            UIUtility.SetSprite(_bind.MusicImage, EImagePath.icon, "Btn_Music");
        }
        else
        {
            UIUtility.SetSprite(_bind.MusicImage, EImagePath.icon, "Btn_musicOff");
        }
    }

    private void OnSoundBtn()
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

    private void OnShakeBtn()
    {
        // Vibration has no toggle call here. The handler negates Shock() and passes the result to
        // SetShock.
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

    private void OnExitBtn()
    {
        // Application.Quit ends the player build. In the Unity editor it has no effect.
        Application.Quit();
    }

    private  void OnCloseBtn()
    {
        // The close sound is played before the view closes.
        AudiosMgr.Instance().PlaySound(SoundName.close);
        OnClose();
    }
    #endregion
}
