/*
 * Inspector references to the accept, decline and two link buttons.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 隐私协议界面
/// </summary>
public class UIYsxyViewBind : MonoBehaviour
{
    public Button okBtn;
    public Button noBtn;
    public Button fwBtn;
    public Button ysBtn;
}
