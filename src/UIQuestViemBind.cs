/*
 * Inspector references for a quest panel: close button, item container, item template, second
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIQuestViemBind : MonoBehaviour
{
    public Button closeBtn;
    public RectTransform itemRect;
    public GameObject itemPrefab;
    public Button chenjiuQuestBtn;
}
