/*
 * Inspector references for the main game view: score, diamond and target displays, and item
 * buttons with their counts and price buttons. It also holds the pause button, top bar and mask,
 * the item-use background, and the parent transform for the balls.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tieline
{
    public class UITielineMainViewBind : MonoBehaviour
    {
        public Transform Lines;
        public Transform MainBg;
        public Text HistorySorce;
        public Text CurSorce;
        public Text Diomand;
        public Text TagetNum;
        public Image TagetImage;
        public Button AddDimandBtn;
        public Button ExchangeBtn;
        public Button HammerBtn;
        public Button StopBtn;
        public Button ExchangPriceBtn;
        public Button HammerPriceBtn;
        public GameObject TopInfo;
        public GameObject TopMask;
        public GameObject UseitemBg;
        public Text ExchangeCount;
        public Text HammerCount;
        public Text ItemCount;
        public Transform NumParent;
        public Image DiomandImage;
    }
}
