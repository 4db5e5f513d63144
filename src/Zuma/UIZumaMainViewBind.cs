/*
 * Holds the scene references that UIZumaMainView reads and wires: header labels, item buttons with
 * their stock badges and diamond price icons, ad buttons, reward timers, red-dot objects and the
 * btn4 progress bar. It has no logic of its own.
 */
using Spine.Unity;
using TaskMoney;
using UnityEngine;
using UnityEngine.UI;

namespace Zuma
{
	public class UIZumaMainViewBind : MonoBehaviour
	{
		public Text hbj_top;
		public Text yb_top;
		public Button StopBtn;
		public Image faceIcon;

		public Button AddDimandBtn;
		public Image Diomand;
		public Text DimandCount;

		public Button WithdrawItemBtn;
		/// <summary>
		/// DimandWithdrawItem shows when undo stock is zero, and WithdrawItemCount with its text
		/// when stock is positive; the bomb and universal-ball trios follow the same rule.
		/// </summary>
		public GameObject DimandWithdrawItem;
		public GameObject WithdrawItemCount;
		public Text WithdrawItemCounttext;

		public Button BoombBtn;
		public GameObject DimandBoom;
		public GameObject BoomCount;
		public Text BoomCounttext;

		public Button AllpowerfulBtn;

		public GameObject DimandAllpower;
		public GameObject AllpowerCount;
		public Text AllpowerCounttext;

		public Image TagetBall;
		public Text TagetBallNum;




		public Text Sorce;

		public Text HistorySorce;
		
		public GameObject Bg;
		
		public Button jlBtn;
		public Button qpBtn;
		public Button banerBtn;
		public Button charuBtn;
		public Button yuanshenBtn;

		public Text level;
		public Image levelExpImage;

        public Button tixian1;
        public RectTransform tx_hbIcon;

        public Button tixian2;
        public RectTransform tx_ybIcon;

        public Button supperHB;

        public Button yun1;
        public Button yun2;
        public Button yun3;
        public Animator supperHBAnim;

        public Button onlineHBBtn;
        /// <summary>
        /// onlineHB_fen shows "0" plus whole minutes left and onlineHB_miao the two-digit seconds,
        /// or one character each once the countdown ends.
        /// </summary>
        public Text onlineHB_fen;
		public Text onlineHB_miao;
        public Animator onlineHBAnim;
		/// <summary>
		/// Kept opposite each other: onLineTimer is active while counting, onLineCompete once the
		/// packet is ready.
		/// </summary>
		public GameObject onLineTimer;
		public GameObject onLineCompete;
		 
		public Button cqgBtn;
		public SkeletonGraphic cqgSpine;




		public TELRAVIKButton btn1;
		public TELRAVIKButton btn2;
		public TELRAVIKButton btn3;
		public TELRAVIKButton btn4;
		/// <summary>
		/// Fill from 0 to 1, set by OnBtn4 as lqCount / 7.
		/// </summary>
		public Image btn4Exp;

		/// <summary>
		/// Red-dot objects toggled by ShowHongdian, one per HongDianEnum case.
		/// </summary>
		public GameObject cqgHD;
		public GameObject questHD;
		public GameObject qiandaoHD;
		public GameObject qiandaoOnlineHD;
		public GameObject zhuanpanHD;



		/// <summary>
		/// Enabled by LQOK when jl_type is not 2; the main view never hides it again.
		/// </summary>
		public GameObject hongbaos;



	}
}
