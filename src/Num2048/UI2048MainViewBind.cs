/*
 * Holds Inspector-assigned references for the 2048 main screen: tool, stop and ration buttons,
 * score and target displays, Diomond and tool-count texts, price buttons, the tile parent and the
 * Num2048Mgr board manager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Num2048
{
	public class UI2048MainViewBind : MonoBehaviour
	{
		public Button  ExchangeBtn;
		
		public Button  HammerBtn;
		
		public Button  RationBtn;
		
		public Button  StopBtn;
		
		public Image  Bg;
		
		public Transform  NumParent;
		
		public Text  HighestSorce;
		
		public Text  CurSorcetext;
		
		public Image  Tageticon;
		
		public Text  TagetNum;
		
		public Text  DiomondCount;
		
		public Text  ExchangeCount;
		
		public Text  HammerCount;
		
		public Text  ItemCount;
		
		public Button  ExchangePriceBtn;
		
		public Button  HammerPriceBtn;

		public Button AddDiomandBtn;

		public Num2048Mgr Num2048Mgr;

		public Image DiomandImage;
	}
}
