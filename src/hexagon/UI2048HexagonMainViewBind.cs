/*
 * Holds the scene references that UI2048HexagonMainView reads through GetComponent: the spinning
 * background, the target sprites, score and diamond labels, four buttons, and for each item a
 * count label, its container and a diamond price marker.
 */
using UnityEngine;
using UnityEngine.UI;

namespace hexagon
{
    public class UI2048HexagonMainViewBind : MonoBehaviour 
    {
        public Transform CreatBg;
        public Image  TagetIcon;
        public Image TagetNum;
        public Text HistorySorce;
        public Text Sorce;
        public Image Diamand;
        public Text DaimandCount;
        public Button AddDiamndBtn;
        public Button StopBtn;
        public Button BoombBtn;
        public GameObject BoombDimand;
        public Text BoombCount;
        public GameObject BoombCountObj;
        public Button ReshBtn;
        public GameObject ReshDimand;
        public Text ReshCount;
        public GameObject ReshCountObj;
        public GameObject UIObj;

    }
}
