/*
 * Keeps a registry of UI view types, each with its prefab path, canvas layer and load mode, and
 * loads, parents and shows views on request. Init must run first, because it creates the
 * dictionaries every other method reads and fills the registry through RegisterUI. Show finds a
 * type's registered info by its full name. Single views are loaded once, cached by type and shown
 * again from the cache; Multi views are loaded fresh on each call and never cached. Showing a view
 * places it under its layer's canvas as the last child, and views marked as exclusive are queued
 * so only one of them is visible at a time.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// UI的管理器，用于分配显示
/// </summary>

public static class UIMgr
{
    public static GameObject UiRoot;
    /// <summary>
    /// Bound UIMgrBind whose CanvasList gives, for each UILayer, the transform that views are
    /// placed under.
    /// </summary>
    public static UIMgrBind _uiBind;
    //注册的UI
    private static Dictionary<Type, UIInstance> _uiInstanceDic;
    /// <summary>
    /// Registered UIInfo keyed by the view type's FullName, so types that share a short name but
    /// sit in different namespaces stay distinct.
    /// </summary>
    private static Dictionary<string, UIInfo> _uiRegisterDic;
    /// <summary>
    /// Per prefab path, true while a Single view is loading. ShowInstanceUi sets it before LoadUi
    /// and clears it in the load callback, so a second Show during the load is rejected instead of
    /// loading a duplicate.
    /// </summary>
    private static Dictionary<string, bool> _uiInstanceLoadStateDic;
    //排斥显示的页面列表
    private static List<UIInstance> _exclusionViewList;
    //正在展示的排斥页面
    private static UIInstance _curExclusionView;
    /// <summary>
    /// Changed here only through AddInstanceCount and reset to 0 by Init; nothing here ties it to
    /// the cached instances.
    /// </summary>
    private static int _uiInstanceCount;
    private static int _ui2048ViewCount;
    public static UIMgrBind GetUiBind()
    {
        return _uiBind;
    }
    public static int GetInstanceCount()
    {
        return _uiInstanceCount;
    }
    public static int GetUi2048ViewCount()
    {
        return _ui2048ViewCount;
    }
    public static void AddInstanceCount(int count)
    {
        UIMgr._uiInstanceCount += count;
    }
    public static void AddUi2048ViewCount(int count)
    {
        UIMgr._ui2048ViewCount += count;
    }
    
    //排斥显示页面
    private static void ExclusionViewShow(UIInstance view)
    {
        // The first exclusive view shown becomes current. Any exclusive view shown while one is
        // current is hidden and queued in arrival order.
        if (_curExclusionView != null)
        {
            //如果当前有排斥页面正在显示，则隐藏，并添加进列表
            _exclusionViewList.Add(view);
            // ShowUiView already activated the view in AfterLoadInstance, so it is switched off
            // again here until its turn comes.
            view.SetViewActive(false);
        }
        else
        {
            //添加当前显示为排斥显示
            _curExclusionView = view;
        }
    }

    //排斥页面关闭
    private static void ExclusionViewClose(UIInstance view)
    {
        //如果关闭的页面是正在显示的排斥页面
        if (view == _curExclusionView)
        {
            //取消当前正在显示的排斥页面的标记
            _curExclusionView = null;
            // Promotes the oldest queued view, first in first out, and reactivates it. With an
            // empty queue, no exclusive view is current afterwards.
            if (_exclusionViewList.Count > 0)
            {
                //取列表中的下一个显示
                _curExclusionView = _exclusionViewList[0];
                _exclusionViewList.RemoveAt(0);
                _curExclusionView.SetViewActive(true);
            }
        }
    }

    /// <summary>
    /// 初始化UI管理器，并注册所有UI
    /// </summary>
    public static void Init(UIMgrBind uiMgrBind)
    {
        // Every dictionary is created here, so Init must run before any other call. Calling it
        // again drops all cached instance references and registrations and rebuilds them.
        _uiInstanceCount = 0;
        _uiInstanceDic = new Dictionary<Type, UIInstance>();
        _uiRegisterDic = new Dictionary<string, UIInfo>();
        _uiInstanceLoadStateDic = new Dictionary<string, bool>();
        UiRoot = uiMgrBind.gameObject;
        _uiBind = uiMgrBind;
        RegisterUI();
        _exclusionViewList = new List<UIInstance>();
    }
    
    /// <summary>
    /// 打开一个UI，通过预设统一打开
    /// </summary>
    public static void Show<T>(Action<T> notify = null) where T : UIInstance
    {
        // Null for an unregistered type; nothing is then loaded or shown.
        var uiInfo = GetUiInfo<T>();
        if (uiInfo == null)
        {
            Debug.LogError("UI未注册，请在XUI_LIST.cs中注册:" + typeof(T).FullName);
            return;
        }

        if (uiInfo.LoadType == UILoadType.Single)
        {
            ShowInstanceUi(uiInfo, notify);
            return;
        }

        // A Multi view gets a new instance on each call, and that instance is not cached.
        // Close<T>, TryGetInstance and OnChangeLanguage therefore cannot reach it, and the caller
        // must keep the instance passed to notify in order to close it. Exclusion is not applied
        // on this path.
        if (uiInfo.LoadType == UILoadType.Multi)
        {
            UIInstance.LoadUi(uiInfo.ViewPath, typeof(T), (instance) =>
            {
                instance.UiInfo = uiInfo;
                ShowUiView(instance, uiInfo.Layer);
                // notify runs after the view is parented and active but before AfterOnShow, the
                // same order AfterLoadInstance uses.
                notify?.Invoke(instance as T);
                instance.AfterOnShow();
            });
        }
    }

    /// <summary>
    /// Refreshes XUI_Text components under each cached Single view. The parameterless
    /// GetComponentsInChildren skips inactive objects, so texts in hidden views are not refreshed
    /// here.
    /// </summary>
    public static void OnChangeLanguage()
    {
        foreach (KeyValuePair<Type, UIInstance> kv in _uiInstanceDic)
        {
            XUI_Text[] texts =  kv.Value.GetComponentsInChildren<XUI_Text>();
            foreach (XUI_Text text in texts)
            {
                text.Refresh();
            }
        }
    }

    /// <summary>
    /// Extension method, so a view can close itself. A null instance is ignored, which lets
    /// Close&lt;T&gt; pass TryGetInstance's result straight through. Exclusion bookkeeping runs
    /// before OnClose so that the next queued exclusive view is shown.
    /// </summary>
    public static void OnCloseView(this UIInstance instance, Action notify = null)
    {
        if (instance == null)
        {
            return;
        }

        //如果是排斥显示的页面，关闭
        ExclusionViewClose(instance);
        instance.OnClose();
    }

    /// <summary>
    /// Closes the cached Single view of type T; nothing happens when it has never been shown.
    /// </summary>
    public static void Close<T>() where T : UIInstance
    {
        // Only the cache is consulted, so a Multi instance of T is never closed this way.
        OnCloseView(TryGetInstance<T>());
    }

    /// <summary>
    /// Removes the cache entry for the instance's runtime type, so the next Show of that type loads
    /// the prefab again. Without this call, the cache would keep handing back a destroyed object.
    /// </summary>
    public static void OnDestroyInManager(this UIInstance instance)
    {
        if (_uiInstanceDic.ContainsKey(instance.GetType()))
        {
            _uiInstanceDic.Remove(instance.GetType());
        }
    }

    /// <summary>
    /// Returns the cached Single instance for exactly type T. Returns null if that type was never
    /// shown or OnDestroyInManager removed it.
    /// </summary>
    public static UIInstance TryGetInstance<T>() where T : UIInstance
    {
        var t = typeof(T);
        UIInstance instance = null;
        _uiInstanceDic.TryGetValue(t, out instance);
        return instance;
    }

    /// <summary>
    /// Moves an instance to another layer's canvas and keeps its local transform. Unlike
    /// ShowUiView, it neither brings the view to the front nor changes UiInfo.Layer, so the next
    /// Show from the cache puts the view back on its registered layer.
    /// </summary>
    public static void ChangeInstanceLayer(UIInstance instance, UILayer changeLayer)
    {
        var changeTrans = _uiBind.CanvasList[changeLayer];
        if (changeTrans == null)
        {
            Debug.LogError("ShowUIView 层级错误，使用了存在不存在的层：" + changeLayer);
            return;
        }
        instance.transform.SetParent(changeTrans, false);
    }

    /// <summary>
    /// 加载单例UI界面
    /// </summary>
    private static void ShowInstanceUi<T>(UIInfo uiInfo, Action<T> notify = null, Type classType = null) where T : UIInstance
    {
        // If a load for this prefab path is already in progress, the call only logs an error, and
        // the caller's notify is never invoked.
        if (_uiInstanceLoadStateDic.ContainsKey(uiInfo.ViewPath) && _uiInstanceLoadStateDic[uiInfo.ViewPath])
        {
            Debug.LogError($"单例{typeof(T).FullName}正在加载中.");
            return;
        }

        // When classType is given, it replaces T as both the cache key and the type to load. Show
        // passes none, so the key is T.
        var typeKey = classType ?? typeof(T);
        if (_uiInstanceDic.ContainsKey(typeKey))
        {
            // Already cached: the same instance is shown again without loading, through the same
            // steps a fresh load uses.
            AfterLoadInstance(_uiInstanceDic[typeKey], uiInfo, notify);
            return;
        }

        _uiInstanceLoadStateDic[uiInfo.ViewPath] = true;
        UIInstance.LoadUi(uiInfo.ViewPath, typeKey, (inst) =>
        {
            _uiInstanceLoadStateDic[uiInfo.ViewPath] = false;
            // Cached before the show steps, so notify and AfterOnShow can already find the view
            // through TryGetInstance.
            _uiInstanceDic[typeKey] = inst;
            AfterLoadInstance(inst, uiInfo, notify);
        });
    }

    private static void AfterLoadInstance<T>(UIInstance inst, UIInfo uiInfo, Action<T> notify) where T : UIInstance
    {
        inst.UiInfo = uiInfo;
        ShowUiView(inst, uiInfo.Layer);
        notify?.Invoke(inst as T);
        inst.AfterOnShow();
        // Exclusion is checked only after the view is shown. A view that has to wait is therefore
        // briefly active and notified before ExclusionViewShow hides and queues it.
        if (inst.UiInfo.Exclusion)
        {
            ExclusionViewShow(inst);
        }
    }
    
    /// <summary>
    /// 通过层级的区别，对当前显示的UI进行区分显示，切换层级
    /// </summary>
    private static void ShowUiView(UIInstance view, UILayer layerName)
    {
        // Unity's overloaded == also treats a destroyed view as null here.
        if (view == null)
        {
            Debug.LogError("ShowUiView View Is null, layer:" + layerName);
            return;
        }
        string layerNameString = Enum.GetName(typeof(UILayer), layerName);
        var trans = _uiBind.CanvasList[layerName];
        if (trans == null)
        {
            Debug.LogError("ShowUIView 层级错误，使用了存在不存在的层：" + layerNameString);
            return;
        }

        // Passing false keeps the prefab's local position, rotation and scale under the new canvas
        // instead of keeping its world placement.
        view.transform.SetParent(trans, false);
        // The last sibling renders above the other views on the same canvas, so the view shown
        // most recently covers older ones.
        view.transform.SetAsLastSibling();
        view.SetViewActive(true);
    }

    //在这里注册所有的UI，也可以写在外部，然后进行重写
    private static void RegisterUI()
    {
        // Each entry maps a view type to a prefab path, layer, load mode and game group. Entries
        // without gameType fall into GameType.Main, and no entry in this list passes exclusion or
        // showZoom.
        RegisterUI<UIMainView>("UIMainView.prefab", UILayer.Main, UILoadType.Single, noTouch:false);
        RegisterUI<UIMoreView>("UIMoreView.prefab", UILayer.Dialog, UILoadType.Single, noTouch:false);
        RegisterUI<UIsetView>("UISetView.prefab", UILayer.Dialog, UILoadType.Single, noTouch:false);
        RegisterUI<UILoadingView>("UILoadingView.prefab", UILayer.Loading, UILoadType.Single, noTouch:false);
        RegisterUI<UIUnluckTipView>("UIUnluckTipView.prefab", UILayer.Dialog, UILoadType.Single, noTouch:false);
        RegisterUI<UIResultView>("UIResultView.prefab", UILayer.Dialog, UILoadType.Single, noTouch:true, gameType: GameType.Universal);
        RegisterUI<UIDiomandView>("UIDiomandView.prefab", UILayer.Dialog, UILoadType.Single, noTouch:true, gameType: GameType.Universal);
        RegisterUI<UIUseItemView>("UIUseItemView.prefab", UILayer.Dialog, UILoadType.Single, noTouch:true, gameType: GameType.Universal);
        RegisterUI<UIRestartView>("UIRestartView.prefab", UILayer.Dialog, UILoadType.Single, noTouch:true, gameType: GameType.Universal);
        RegisterUI<UINewModelView>("UINewModelView.prefab", UILayer.Dialog, UILoadType.Single, noTouch:true, gameType: GameType.Universal);
        RegisterUI<UIFailView>("UIFailView.prefab", UILayer.Dialog, UILoadType.Single, noTouch:true, gameType: GameType.Universal);
        RegisterUI<UICommView>("UICommView.prefab", UILayer.Dialog, UILoadType.Single, noTouch:true, gameType: GameType.Universal);
        RegisterUI<UIStopView>("UIStopView.prefab", UILayer.Dialog, UILoadType.Single, noTouch:false, gameType: GameType.Universal);
        

        //--end
        //2048UI
        RegisterUI<Num2048.UI2048MainView>("Game2048/UI2048MainView.prefab", UILayer.Main, UILoadType.Single, noTouch:false, gameType: GameType.Game2048);
        RegisterUI<Num2048.UI2048StopView>("Game2048/UI2048StopView.prefab", UILayer.Dialog, UILoadType.Single, noTouch:true, gameType: GameType.Game2048);
        RegisterUI<Num2048.UI2048NewGuidView>("Game2048/UI2048GuidView.prefab", UILayer.Main, UILoadType.Single, noTouch:true, gameType: GameType.Game2048);
       
        //--end
        RegisterUI<Tieline.UITielineMainView>("tieline/UITielineMainView.prefab", UILayer.Main, UILoadType.Single, noTouch:false, gameType: GameType.tieline);
        RegisterUI<Tieline.UITielieStopView>("tieline/UITielieStopView.prefab", UILayer.Dialog, UILoadType.Single, noTouch:true, gameType: GameType.tieline);
        RegisterUI<Tieline.UITielieNewGuidView>("tieline/UITielieNewGuidView.prefab", UILayer.Dialog, UILoadType.Single, noTouch:true, gameType: GameType.tieline);
        //--end
        
        //--card
        RegisterUI<Card.UICardMainView>("card/UICardMainView.prefab", UILayer.Main, UILoadType.Single, noTouch:false, gameType: GameType.card);
        // The only Multi registration in the list, so each Show of this view creates another
        // instance.
        RegisterUI<Card.UICardCombView>("card/UICardCombView.prefab", UILayer.Dialog, UILoadType.Multi, noTouch:false, gameType: GameType.card);
        RegisterUI<Card.UICardGuidView>("card/UICardGuidView.prefab", UILayer.Dialog, UILoadType.Single, noTouch:false, gameType: GameType.card);
        
        
        //---supaZuma
        RegisterUI<Zuma.UIZumaMainView>("zuma/UIZumaMainView.prefab", UILayer.Main, UILoadType.Single, noTouch:false, gameType: GameType.zuma);
        RegisterUI<Zuma.UIZumaGuidView>("zuma/UIZumaGuidView.prefab", UILayer.Dialog, UILoadType.Single, noTouch:false, gameType: GameType.zuma);
        RegisterUI<UIZumaHas2048Diolog>("zuma/UIHas2048Diolog.prefab", UILayer.Dialog, UILoadType.Single, noTouch:false, gameType: GameType.zuma);
        RegisterUI<UIZhuanPanView>("zuma/UIZhuanPanView.prefab", UILayer.Dialog, UILoadType.Single, noTouch:false, gameType: GameType.zuma);
        RegisterUI<UITipDiolog>("zuma/UITipDiolog.prefab", UILayer.Dialog, UILoadType.Single, noTouch:false, gameType: GameType.zuma);
        RegisterUI<UITipBigDiolog>("zuma/UITipBigDiolog.prefab", UILayer.Dialog, UILoadType.Single, noTouch:false, gameType: GameType.zuma);
        RegisterUI<UIFlyHongbaoDiolog>("Moneys/UIFlyHongbaoDiolog.prefab", UILayer.View2, UILoadType.Single, noTouch:false, gameType: GameType.zuma);
        RegisterUI<UISuperHBDiolog>("Moneys/UISuperHBDiolog.prefab", UILayer.Dialog, UILoadType.Single, noTouch:false, gameType: GameType.zuma);
        RegisterUI<UILuckyHBDiolog>("Moneys/UILuckyHBDiolog.prefab", UILayer.Dialog, UILoadType.Single, noTouch:false, gameType: GameType.zuma);
        RegisterUI<UIOnlineHBDiolog>("Moneys/UIOnlineHBDiolog.prefab", UILayer.Dialog, UILoadType.Single, noTouch:false, gameType: GameType.zuma);
        RegisterUI<UIGetMoneyDiolog>("Moneys/UIGetMoneyDiolog.prefab", UILayer.Dialog, UILoadType.Single, noTouch:false, gameType: GameType.zuma);
        RegisterUI<UIDownAppView>("zuma/UIDownAppView.prefab", UILayer.Dialog, UILoadType.Single, noTouch:false, gameType: GameType.zuma);
        RegisterUI<UIDownAppView>("zuma/UIDownAppView.prefab", UILayer.Dialog, UILoadType.Single, noTouch:false, gameType: GameType.zuma);
        RegisterUI<UICqgViem>("Moneys/UICqgViem.prefab", UILayer.Dialog, UILoadType.Single, noTouch:false, gameType: GameType.zuma);
        RegisterUI<UIflyHB_YBViem>("Moneys/UIflyHB_YBViem.prefab",UILayer.Effect,UILoadType.Single,noTouch:false,gameType:GameType.zuma);
        RegisterUI<UIGongXiViem>("Moneys/UIGongXiViem.prefab",UILayer.Dialog,UILoadType.Single,noTouch:false,gameType:GameType.zuma);
        RegisterUI<UIQianDaoViem>("Moneys/UIQianDaoViem.prefab",UILayer.Dialog,UILoadType.Single,noTouch:false,gameType:GameType.zuma);
        RegisterUI<UIQuestViem>("Moneys/UIQuestViem.prefab",UILayer.Dialog,UILoadType.Single,noTouch:false,gameType:GameType.zuma);
        RegisterUI<UIYsxyView>("Moneys/UIYsxyView.prefab",UILayer.View2,UILoadType.Single,noTouch:false,gameType:GameType.zuma);
        RegisterUI<UIXsHBDiolog>("Moneys/UIXsHBDiolog.prefab",UILayer.Dialog,UILoadType.Single,noTouch:false,gameType:GameType.zuma);
        RegisterUI<UIggWait>("Moneys/UIggWait.prefab",UILayer.Dialog,UILoadType.Single,noTouch:false,gameType:GameType.zuma);
        RegisterUI<UIteaching>("Moneys/UIteaching.prefab",UILayer.Tips,UILoadType.Single,noTouch:false,gameType:GameType.zuma);
        RegisterUI<UItousu>("Moneys/UItousu.prefab",UILayer.Dialog,UILoadType.Single,noTouch:false,gameType:GameType.zuma);
        //--2048Hexagon
        RegisterUI<hexagon.UI2048HexagonMainView>("hexagon/UI2048HexagonMainView.prefab", UILayer.Main, UILoadType.Single, noTouch:false, gameType: GameType.hexagon);
        RegisterUI<hexagon.UIHexagonCombView>("hexagon/UIHexagonCombView.prefab", UILayer.Dialog, UILoadType.Single, noTouch:false, gameType: GameType.hexagon);
        RegisterUI<hexagon.UIHexagonGuidView>("hexagon/UIHexagonGuidView.prefab", UILayer.Dialog, UILoadType.Single, noTouch:false, gameType: GameType.hexagon);

        //--end
        RegisterUI<Tetris.UITetrisView>("tetris/UITetrisView.prefab", UILayer.Main, UILoadType.Single, noTouch:false, gameType: GameType.tetris);
        RegisterUI<Tetris.UINewTetrisGuidView>("tetris/UINewTetrisGuidView.prefab", UILayer.Dialog, UILoadType.Single, noTouch:false, gameType: GameType.tetris);   
        //end
    }

    private static UIInfo GetUiInfo<T>() where T : UIInstance
    {
        if (_uiRegisterDic.ContainsKey(typeof(T).FullName))
        {
            return _uiRegisterDic[typeof(T).FullName];
        }

        Debug.LogError("UI未注册，请在RegisterUI()中注册:" + typeof(T).FullName);
        return null;
    }

    /// <summary>
    /// noTouch defaults to true and gameType to Main. The path gets its prefix before it is stored,
    /// so ViewPath holds the full resource path. The first registration of a FullName wins, and
    /// later calls for the same name return without changing it.
    /// </summary>
    private static void RegisterUI<T>(string viewPath, UILayer layer, UILoadType loadType, bool exclusion = false,
        bool showZoom = false, bool noTouch = true, GameType gameType = GameType.Main) where T : UIInstance
    {
        viewPath = FormatUiPath(viewPath);
        if (_uiRegisterDic.ContainsKey(typeof(T).FullName))
        {
            return;
        }

        var uiInfo = new UIInfo
        {
            Type = typeof(T),
            ViewPath = viewPath,
            Layer = layer,
            LoadType = loadType,
            Exclusion = exclusion,
            ShowZoom = showZoom,
            NeedNoTouch = noTouch,
            GameType = gameType
        };
        _uiRegisterDic[typeof(T).FullName] = uiInfo;
    }

    /// <summary>
    /// Example: "card/UICardMainView.prefab" becomes "ui/prefabs/card/UICardMainView.prefab".
    /// </summary>
    private static string FormatUiPath(string viewPath)
    {
        return string.Format("ui/prefabs/{0}", viewPath);
    }

    /// <summary>
    /// Builds a LanguageConfig and discards the reference, so any effect comes from its
    /// constructor.
    /// </summary>
    public static void RegisterTable()
    {
        LanguageConfig languageConfig = new LanguageConfig();
    }
}
