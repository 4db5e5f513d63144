/*
 * Inspector references: guide rects, the MutiRect drawing highlights, and the click button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIteachingBind : MonoBehaviour
{
    public RectTransform[] GuidesRect;
    public MutiRect m_mutiRect;
    public Button myButton;
}
