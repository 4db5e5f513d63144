/*
 * Holds the one Spine graphic whose completion ends the overlay.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class UIZumaHas2048DiologBind : MonoBehaviour
{
    public SkeletonGraphic mySpine;
}
