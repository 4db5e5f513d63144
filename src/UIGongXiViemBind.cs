/*
 * Scene references for UIGongXiViem: two buttons, amount texts, the two boxes and the three slots
 * they move to.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGongXiViemBind : MonoBehaviour
{
    public Button closeBtn;
    public Text hbj;
    public Text yb;
    public GameObject kuanghbj;
    public GameObject kuangyb;
    public RectTransform pos1;
    public RectTransform pos2;
    public RectTransform pos3;
    public Button getBtn;
}
