/*
 * Base for each view. LoadUi instantiates the prefab, attaches the concrete view type and calls
 * OnLoadFinish before handing the view to the caller. Visibility runs through a lazily created
 * CanvasGroup in SetViewActive, which also triggers the zoom animation and the AddUi2048ViewCount
 * counter. OnClose either destroys or hides the view, depending on its load type.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// UI 基类
/// </summary>
public abstract class UIInstance : MonoBehaviour
{
    public UIInfo UiInfo; //UI基础信息

    /// <summary>
    /// 战斗与界面更新
    /// </summary>
    public Action UpdateDioman;

    private CanvasGroup _canvasGroup; //Canvas组件

    private Sequence _showAniSequence; //播放动画的 Sequence


    //在UI资源加载完成后调用
    protected virtual void OnLoadFinish()
    {

    }

    //加载界面前调用
    protected virtual void OnShowBefore()
    {

    }


    public void AfterOnShow()
    {
        // Lets outside code run the protected OnShow hook.
        OnShow();
    }

    protected virtual void OnShow()
    {

    }



    //关闭T类型的界面
    protected static void Close<T>() where T : UIInstance
    {
        UIMgr.Close<T>();
    }

    //在界面销毁时调用
    protected virtual void Destroy()
    {

    }

    //在界面更新时调用
    protected virtual void OnUpdate()
    {

    }

    /// <summary>
    /// Multi views are destroyed and Single views are only hidden, so a Single view keeps its state
    /// and listeners for the next show. Any other load type does nothing here.
    /// </summary>
    public virtual void OnClose()
    {
        //如果是动态创建的UI直接就摧毁了
        if (UiInfo.LoadType == UILoadType.Multi)
        {
            Destroy(gameObject);
        }
        //关闭隐藏UI
        else if (UiInfo.LoadType == UILoadType.Single)
        {
            SetViewActive(false);
        }
    }


    //设置界面显示
    public void SetViewActive(bool value)
    {
        UIUtility.SetActiveByCanvasGroup(GetCanvasGroup(), value);

        if (value)
        {
            Enable();
        }
        else
        {
            Disable();
        }
    }

    //判断UI是否显示
    public bool IsActive()
    {
        // The CanvasGroup alpha must be above zero and the object's own active flag must be set.
        // An inactive parent is not checked, because activeSelf ignores it.
        return GetCanvasGroup().alpha > 0 && gameObject.activeSelf;
    }

    //---------------------------------------------Private-------------------------------------------------------

    //销毁时调用
    private void OnDestroy()
    {
        // Runs the subclass Destroy hook first, then removes this view from UIMgr.
        Destroy();
        UIMgr.OnDestroyInManager(this);
    }

    //加载界面执行逻辑
    public static void LoadUi(string resource, Type typeUi, Action<UIInstance> notify)
    {
        ResourcesDatabase.Load(resource, (obj) =>
        {
            ResourcesDatabase.InstantiateX(obj, (uiObject) =>
            {
                uiObject.SetActive(true);
                // The as-cast yields null when typeUi does not derive from UIInstance, which leads
                // to the error branch. OnLoadFinish runs before notify, so the notify callback
                // sees the fields it binds.
                UIInstance ui = uiObject.AddComponent(typeUi) as UIInstance;

                if (ui)
                {
                    ui.OnLoadFinish();
                    notify?.Invoke(ui);
                }
                else
                {
                    Debug.LogError($"Load UI fail ui == null resource{resource}");
                }
            });
        });
    }

    private void Update()
    {
        OnUpdate();
    }

    

    protected virtual void Enable()
    {
        TryPlayShowAni();
        // Only Game2048 or Universal views with NeedNoTouch add one. Disable subtracts one under
        // the same test, so the two stay balanced.
        if (UiInfo.GameType == GameType.Game2048 || UiInfo.GameType == GameType.Universal)
            if (UiInfo.NeedNoTouch)
                UIMgr.AddUi2048ViewCount(1);
    }

    protected virtual void Disable()
    {
        if (UiInfo.GameType == GameType.Game2048 || UiInfo.GameType == GameType.Universal)
            if (UiInfo.NeedNoTouch)
                StartCoroutine(DiaableCall());
    }

    IEnumerator DiaableCall()
    {
        yield return new WaitForSeconds(0.01f);
        UIMgr.AddUi2048ViewCount(-1);
    }

    private void TryPlayShowAni()
    {
        if (UiInfo.ShowZoom)
        {
            // Killing the previous sequence keeps a second show from stacking onto a pop that is
            // still running.
            if (_showAniSequence != null)
                _showAniSequence.Kill();

            _showAniSequence = DOTween.Sequence();
            // Pops to 1.2 and back to 1 over 0.4 s in total. The z scale stays 1.
            _showAniSequence.Append(transform.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.2f));
            _showAniSequence.Append(transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f));
        }
    }

    //获取Canvas组件
    private CanvasGroup GetCanvasGroup()
    {
        if (_canvasGroup == null)
        {
            _canvasGroup = UIUtility.CreateCanvasGroup(this);
        }

        return _canvasGroup;
    }
}
