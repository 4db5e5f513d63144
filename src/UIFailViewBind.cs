/*
 * Inspector references for the game-over panel: score texts, item buttons with their bouncing
 * rects, item icons, description and count.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIFailViewBind : MonoBehaviour
{
	public Text CurSroce;
	public Text History;
	public Button HammerBtn;
	public RectTransform HammerRF;
	public Button ExchangBtn;
	public RectTransform ExchangRF;
	public Button HomeBtn;
	public Button ReStartBtn;
	public Image ItemImageOne;
	public Image ItemImageTwo;
	public GameObject ItemDes;
	public Text _2048Count;
}
