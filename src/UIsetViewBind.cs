/*
 * References: exit and close buttons, plus music, sound and shake buttons with their state images.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIsetViewBind : MonoBehaviour
{
	public Button ExitBtn;
	public Button MusicBtn;
	public Button SoundBtn;
	public Button ShakeBtn;
	public Image MusicImage;
	public Image SoundImage;
	public Image ShakeImage;
	public Button CloseBtn;
}
