/*
 * Holds Inspector-assigned references for the stop view: music, sound and shake buttons with their
 * icons, restart, home and close buttons, and a speed slider.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Num2048
{
	public class UI2048StopViewBind : MonoBehaviour
	{
		public Button  MusicBtn;
		
		public Button  SoundBtn;
		
		public Button  ShakeBtn;
		
		public Image  MusicImage;
		
		public Image  SoundImage;
		
		public Image  ShakeImage;
		
		public Button  RestStartBtn;
		
		public Button  ReturnHomeBtn;
		
		public Button  CloseBtn;
		
		public Slider SpeedSlider;	
	}
}
