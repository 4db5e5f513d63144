/*
 * Holds the Spine graphic and the two buttons that UILuckyHBDiolog wires up.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class UILuckyHBDiologBind : MonoBehaviour
{
    public SkeletonGraphic mySpine;
    public Button getBtn;
    public Button closeBtn;
}
