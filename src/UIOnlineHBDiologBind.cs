/*
 * Holds the scene references UIOnlineHBDiolog fetches; the dialog wires getBtn and norBtn and
 * drives mySpine.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class UIOnlineHBDiologBind : MonoBehaviour
{
    public SkeletonGraphic mySpine;
    public Button getBtn;
    public Button norBtn;
    public RectTransform norP;
    public RectTransform upP;
    public GameObject tenfoldImage;
}
