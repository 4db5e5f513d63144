/*
 * References: an effect, a game sprite, and continue and play buttons.
 */
using UnityEngine;
using UnityEngine.UI;
public class UINewModelViewBind : MonoBehaviour
{
	public GameObject Effect;
	public Image GameSprite;
	public Button ContinuBtn;
	public Button PlayNewGameBtn;
}
