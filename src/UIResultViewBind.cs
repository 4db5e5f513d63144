/*
 * References: target icon and count, diamond text, reward and double buttons, effect and no
 * button.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIResultViewBind : MonoBehaviour
{
	public Image TagetIcon;
	public Text TagetNum;
	public Text DiomondCount;
	public Button RewardBtn;
	public GameObject Effect;
	public Button DoubleRewardBtn;
	public Button NoBtn;
}
