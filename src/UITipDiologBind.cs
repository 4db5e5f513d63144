/*
 * Holds the frame that shakes, the label that shows the text and the button that closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITipDiologBind : MonoBehaviour
{
    public Transform frame;
    public Text myText;
    public Button okBtn;
}
