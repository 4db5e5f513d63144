/*
 * Holds the root transform of each UI layer. Awake maps them into CanvasList by UILayer, so
 * lookups by layer only work after Awake. View is stored under UILayer.Main.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI 画布管理器
/// </summary>
public class UIMgrBind : MonoBehaviour
{
    public Transform View;
    public Transform View2;
    public Transform Dialog;
    public Transform Tips;
    public Transform Effect;
    public Transform Loading;
    public Material LineMaterial;
    public Material SpriteMaterial;

    public GameObject jkgonggao;

    /// <summary>
    /// Only the six layers set in Awake have entries; any other UILayer is missing.
    /// </summary>
    public Dictionary<UILayer, Transform> CanvasList = new Dictionary<UILayer, Transform>();

    private void Awake()
    {
        CanvasList[UILayer.Main] = View;
        CanvasList[UILayer.View2] = View2;
        CanvasList[UILayer.Dialog] = Dialog;
        CanvasList[UILayer.Tips] = Tips;
        CanvasList[UILayer.Effect] = Effect;
        CanvasList[UILayer.Loading] = Loading;
    }

    public void CreatAni()
    {
    }
}
