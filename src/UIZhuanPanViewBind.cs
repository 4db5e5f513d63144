/*
 * References: several texts and buttons, a Spine SkeletonGraphic, gift prefab objects, five
 * images, and a frame with its own close and confirm buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
public class UIZhuanPanViewBind : MonoBehaviour
{
	public Text hbj;
	public Text yb;
	public Button explainBtn;
	public Button chachaBtn;
	public SkeletonGraphic PanZi;
	public GameObject[] giftPrefab;
	public Text zhuanCount;
	public GameObject zhuanTime_10;
	public Button chouBtn;
	public Button chouGGBtn;
	public Image shao;
	public Image zhong;
	public Image da;
	public Image tenfold;
	public Image nullsp;
	public GameObject get10frame;
	public Button get10CloseBtn;
	public Button get10Btn;
}
