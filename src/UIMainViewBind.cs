/*
 * References: start, more and set buttons, a game icon, one UIGameTypeView per game type and a
 * parent transform.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIMainViewBind : MonoBehaviour
{
	public Button StartBtn;
	public Button MoreBtn;
	public Button SetBtn;
	public Image Gameicon;
	public UIGameTypeView Game2048View;
	public UIGameTypeView Tielien2048View;
	public UIGameTypeView Card2048View;
	public UIGameTypeView Zuma2048View;
	public UIGameTypeView Tetris2048View;
	public UIGameTypeView Hexagon2048View;
	public Transform GameTranform;
}
