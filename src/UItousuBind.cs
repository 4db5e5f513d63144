/*
 * Inspector references for the complaint form: heading, list and submit frames, row container and
 * template, title, input, counter, submit button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UItousuBind : MonoBehaviour
{
    public Text topText;

    public Button closeBtn;

    public GameObject frameScrollView;
    public GameObject frameSubmit;
    public RectTransform contentRect;
    public GameObject itemPrefab;
    /// <summary>
    /// 标题
    /// </summary>
    public Text biaotiText;
    public InputField inputField;
    /// <summary>
    /// 小于200/200
    /// </summary>
    public Text textCount;
    public Button submitBtn;
}
