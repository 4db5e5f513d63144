/*
 * Holds the Spine graphic, the claim button and the finger hint object.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class UIXsHBDiologBind : MonoBehaviour
{
    public SkeletonGraphic mySpine;
    public Button getBtn;
    public GameObject finger;
}
