/*
 * Holds the Spine graphic and the two buttons that UISuperHBDiolog wires up.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class UISuperHBDiologBind : MonoBehaviour
{
    public SkeletonGraphic mySpine;
    public Button getBtn;
    public Button closeBtn;
}
