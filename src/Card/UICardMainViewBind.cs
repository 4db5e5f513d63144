/*
 * Holds inspector-assigned references to the card main screen's widgets. UICardMainView fetches
 * this component on load and reads or writes these fields for labels, item badges, buttons and
 * overlay layering.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Scripting;
using UnityEngine.UI;

namespace Card
{
    /// <summary>
    /// UICardMainViewBind.cs UI自动生成，请勿手动改动
    /// </summary>
    public class UICardMainViewBind : MonoBehaviour
    {
        public Text Sorce;
        public Text HistorySorce;
        public Image Diomand;
        public Text DimandCount;
        public Image TagetImage;
        public Text TagetNumText;
        public Button AddDiomandBtn;
        public Button StopBtn;
        public Button AllPowerfulCardBtn;
        public GameObject AllPowerfulcardCount;
        public Text AllPowerfulcardCountText;
        public Image DimandUniverCount;
        public Button ScissorBtn;
        public GameObject ScissorCount;
        public Text ScissorCountText;
        public Image DimandScissorCount;
        public Button RecycleBtn;
        public Image RecycleImage;
        public Text RecycleCount;
        public Image RecycleDimandImage;
        public Image RecyMask;
        public Image ItemBg;
        /// <summary>
        /// UICardMainView moves Down and Main with SetAsLastSibling so they draw above or below
        /// ItemBg during item use.
        /// </summary>
        public Transform Down;
        public Transform Main;
    }
}
