/*
 * Holds Inspector-assigned references for the guide view: a finger image, a tile transform and a
 * description text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Num2048
{
	public class UI2048NewGuidViewBind : MonoBehaviour
	{
		public Image  Fingerimage;
		
		public Transform  Numstranform;
		
		public Text  Des; 
	}
}
