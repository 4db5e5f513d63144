/*
 * Drives the startup screen: a login panel for first-time players or a progress bar for returning
 * ones, followed by the hand-off to UIZumaMainView. Callers set a target fraction through the
 * static Show. OnShow tweens lastbaifenbi toward that target, and OnUpdate copies lastbaifenbi
 * into the bar and its label every frame. When the displayed value reaches 1, LoadingCompleted
 * runs once, closes the view and destroys its GameObject. Login attempts go through WxLoginBtn and
 * end in WxCallBack or WxCallBackFaill, which either start the network login coroutine or put the
 * login panel back.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zuma;

public class UILoadingView : UIInstance
{
    private UILoadingViewBind _bind;

    /// <summary>
    /// Static so that the static Show can set it for the instance's OnShow to read; OnShow clamps
    /// it to at most 1.
    /// </summary>
    private static float baifenbi;

    public static UILoadingView _ins;

    private float lastbaifenbi;

    /// <summary>
    /// Latch so that LoadingCompleted fires only on the first frame in which the bar reaches 1.
    /// </summary>
    private bool _IsLoaded;

    private bool _isLoadAd;

    /// <summary>
    /// Passing b as true also plays the loading sound through ToMic.
    /// </summary>
    public static void Show(float f,bool b=false)
    {
        UIMgr.Show<UILoadingView>((obj) =>
        {
            baifenbi = f;
            if (b)
            {
                obj.ToMic();
            }
        });
    }

	protected override void OnLoadFinish()
	{
		base.OnLoadFinish();
        _ins = this;
        _bind = GetComponent<UILoadingViewBind>();
        _bind.wxLoginBtn.onClick.AddListener(WxLoginBtn);
        _bind.fwxy.onClick.AddListener(FwBtn);
        _bind.ysxy.onClick.AddListener(YsBtn);
        // Whether this PlayerPrefs key exists decides the path: if it does, the login panel is
        // skipped and the network login starts at once.
        var youke = !PlayerPrefs.HasKey("用户uID");
        _bind.wxObj.SetActive(youke);
        _bind.LoadingBarGob.SetActive(!youke);
        _bind.wxLoginBtn.interactable = true;
        if (!youke)
        {
            Show(0.25f);
            // The coroutine runs on GameController, so it does not depend on this view's
            // GameObject, which is destroyed on completion.
            GameController.Instance.StartCoroutine(GameController.Instance.ToNetLogin());
        }

        if (UIMgr._uiBind.jkgonggao != null)
        {
            Destroy(UIMgr._uiBind.jkgonggao);
        }
    }

    public void WxCallBack()
    {
        _bind.wxObj.SetActive(false);
        _bind.LoadingBarGob.SetActive(true);

        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            Show(0.34f);
            GameController.Instance.StartCoroutine(GameController.Instance.ToNetLogin());
            return;
        }

        // Outside the editor, both ids must be non-empty; otherwise the login panel is restored
        // the same way WxCallBackFaill does it.
        if(string.IsNullOrEmpty(StatesGame.openid)|| string.IsNullOrEmpty(StatesGame.unionid))
        {
            UITipDiolog.Show("微信登录失败请从新登录");
            _bind.wxObj.SetActive(true);
            _bind.LoadingBarGob.SetActive(false);
            _bind.wxLoginBtn.interactable = true;
            // Reset so that the next tween climbs from 0 rather than from the last value shown.
            lastbaifenbi = 0;
            return;
        }

        Show(0.34f);
        GameController.Instance.StartCoroutine(GameController.Instance.ToNetLogin());
            
        
    }

    public void WxCallBackFaill()
    {
        UITipDiolog.Show("微信登录失败请从新登录");
        _bind.wxObj.SetActive(true);
        _bind.LoadingBarGob.SetActive(false);
        _bind.wxLoginBtn.interactable = true;
        lastbaifenbi = 0;
    }

    #region 微信登录
    void WxLoginBtn()
    {
        // The agreement toggle must be on before any login attempt proceeds.
        if(!_bind.toggle.isOn)
        {
            UITipDiolog.Show("请同意协议");
            return;
        }

        Show(0.3f);
        if (Application.platform == RuntimePlatform.Android)
        {
            _bind.wxLoginBtn.interactable = false;
            Debug.LogError("开始微信回调");
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayerActivity");//固定写法
            jc.CallStatic("testWxLogin");
            return;
        }
        // Platforms other than Android go straight to the callback.
        WxCallBack();
    }

    #endregion

    public override void OnClose()
	{
		base.OnClose();
	}


    void YsBtn()
    {
        Application.OpenURL(StatesGame.privacy);
    }

    void FwBtn()
    {
        Application.OpenURL(StatesGame.agreement);
    }

    void ToMic()
    {
        AudiosMgr.Instance().PlaySound(SoundName.loading);
    }

    protected override void OnShow()
	{
		base.OnShow();

        baifenbi = Mathf.Min(1, baifenbi);
        // Animates over 1.2 s from the value currently shown; for example, after Show(0.25f) a
        // later Show(0.34f) moves the bar from 25% to 34%.
        DOTween.To(() => lastbaifenbi, x => lastbaifenbi = x , baifenbi, 1.2f);
    }

	protected override void OnUpdate()
	{
		base.OnUpdate();
        _bind.LoadingBar.fillAmount = lastbaifenbi;
		// The int cast truncates, so a value of 0.987 shows as 98.
		_bind.ProcessRate.text = string.Format("已加载...{0}%", (int)(lastbaifenbi*100));
		if (lastbaifenbi >= 1f && !_IsLoaded)
		{
			_IsLoaded = true;
            LoadingCompleted();
		}
    }

	protected override void Disable()
	{
		base.Disable();
	}

	protected override void Enable()
	{
		base.Enable();
	}

	private void LoadingCompleted()
	{
		OnClose();
		AudiosMgr.Instance().ChangeSoundStatus(SoundName.loading, false);
        UIZumaMainView.Show();
        Destroy(gameObject);
    }
}
