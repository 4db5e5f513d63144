// The start (host/), doing the engine's part: the objects that the game's Unity scene holds. Not the engine.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The objects that the game's Unity scene holds, created as the engine would load them: inspector
/// fields are set while the object is inactive, so Awake sees them.
/// </summary>
public static class Scene
{
    public static readonly string[] Layers = { "View", "View2", "Dialog", "Tips", "Effect", "Loading" };

    public static void Build()
    {
        var cameraObject = new GameObject("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0, 0, -10);
        var camera = cameraObject.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 6.4f;

        var uiRoot = new GameObject("UIRoot");
        uiRoot.SetActive(false);
        var bind = uiRoot.AddComponent<UIMgrBind>();
        var layers = new Transform[Layers.Length];
        for (int i = 0; i < Layers.Length; i++)
        {
            var layer = new GameObject(Layers[i], typeof(RectTransform));
            layer.transform.SetParent(uiRoot.transform, false);
            var canvas = layer.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            canvas.sortingOrder = i * 10;
            layer.AddComponent<GraphicRaycaster>();
            layers[i] = layer.transform;
        }
        bind.View = layers[0];
        bind.View2 = layers[1];
        bind.Dialog = layers[2];
        bind.Tips = layers[3];
        bind.Effect = layers[4];
        bind.Loading = layers[5];
        var loadingMask = new GameObject("Mask", typeof(RectTransform));
        loadingMask.transform.SetParent(bind.Loading, false);
        loadingMask.AddComponent<Image>().raycastTarget = false;
        loadingMask.SetActive(false);
        bind.jkgonggao = new GameObject("jkgonggao", typeof(RectTransform));
        bind.jkgonggao.transform.SetParent(bind.Tips, false);
        bind.LineMaterial = new Material(Shader.Find("Sprites/Line")) { name = "LineMaterial" };
        bind.SpriteMaterial = new Material(Shader.Find("Sprites/Default")) { name = "SpriteMaterial" };
        uiRoot.SetActive(true);

        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("UdpMgr").AddComponent<UdpMgr>();
        new GameObject("GameEventMgr").AddComponent<GameEventMgr>();
        new GameObject("AndroidCallBack").AddComponent<AndroidCallBack>();
        if (Application.platform == RuntimePlatform.Android)
        {
            // The phone's activity hands its channel and device ids over as the game starts; the
            // game itself asks again only for a new player.
            new AndroidJavaClass("com.unity3d.player.UnityPlayerActivity").CallStatic("GetUnityCall");
        }

        var controllerObject = new GameObject("GameController");
        controllerObject.SetActive(false);
        var controller = controllerObject.AddComponent<GameController>();
        controller.UiMgrBind = bind;
        controller.GameCamera = camera;
        controllerObject.SetActive(true);
    }
}
