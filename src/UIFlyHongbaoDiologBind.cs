/*
 * Holds the flying button and the two rects whose world positions mark where the flight starts and
 * where it ends.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class UIFlyHongbaoDiologBind : MonoBehaviour
{
    public Button myFlyBtn;
    //动画部分
    //进入动画
    public RectTransform startRct;
    public RectTransform endRct;
}
