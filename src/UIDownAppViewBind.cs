/*
 * Inspector references for UIDownAppView: progress and path texts, two install buttons and a close
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDownAppViewBind : MonoBehaviour
{
    public Text text100;
    public Text pathText;

    public Button installBtn;

    public Button installBtn2;
    public Button closeBtn;
}
