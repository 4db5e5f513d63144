/*
 * Drives one ball on the board. It shows the ball's number and colour and runs its DOTween
 * animations: dropping in, falling after removals, merging, bouncing, swapping and fading. Grid
 * coordinates InitX and InitY map to local positions 150 units apart, measured from a sibling
 * transform named Mark that Start looks up. A click does nothing unless the item manager reports
 * an item in use. Item Id 2 is handled as a swap that needs two different balls: the first click
 * starts it and the second ends it. Any other item is cast to HammerItem and started on this ball.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Tieline
{
    /// <summary>
    /// 单个铁球的属性脚本
    /// </summary>
    public class TielieNum : MonoBehaviour
    {
        /// <summary>
        /// Start overwrites this with the sibling named Mark, so the inspector value is replaced.
        /// </summary>
        [SerializeField]
        /// <summary>
        /// 遮罩
        /// </summary>
        private Transform _mask;
        /// <summary>
        /// Index handed to Utility to look up this ball's value and colour.
        /// </summary>
        public int NumIndex;
        /// <summary>
        /// Grid column and row. UpdatePos rewrites them, and HammerItem reads them when this ball
        /// is struck.
        /// </summary>
        public int InitX;
        public int InitY;
        Button _button;
        public Transform Line;

        public Image ImageIcon_1;
        public Image ImageIcon_2;
        public Image Seleteimage;
        private ItemTielineMgr _ItemTielineMgr;
        public bool isDestory;

        // Start is called before the first frame update
        private void Start()
        {
             // Requires a sibling named Mark under the same parent; every position below is
             // measured from it.
             _mask = transform.parent.Find("Mark").transform;
             _button = GetComponent<Button>();
            _button.onClick.AddListener(OnButtonClick);
            // Cached once here; every later click goes through this reference.
            _ItemTielineMgr = GameController.Instance.TieLieController?.ItemTielineMgr;
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Sets the icons and text fully transparent, then fades them back in over 3 seconds
        /// through NewGuidShowAni.
        /// </summary>
        public void Setlucency()
        {
            ImageIcon_1.color = new Color(ImageIcon_1.color.r, ImageIcon_1.color.g, ImageIcon_1.color.b, 0);
            ImageIcon_2.color = new Color(ImageIcon_2.color.r, ImageIcon_2.color.g, ImageIcon_2.color.b, 0);
            GetComponentInChildren<Text>().color = new Color(1, 1, 1, 0);
            NewGuidShowAni();
        }

        public void NewGuidShowAni()
        {
            ImageIcon_1.DOFade(1, 3);
            ImageIcon_2.DOFade(1, 3);
            GetComponentInChildren<Text>().DOFade(1, 3);
        }
        public void UpdateNum()
        {
            SetColor();
           
            var number = Utility.GetObjectBallNum(NumIndex);
            // Values above 4096 go through SwitchUnit, while 4096 itself still shows as the plain
            // digits "4096".
            string showNum = number > 4096L ? Utility.SwitchUnit(number) : number.ToString();
                GetComponentInChildren<Text>().text = showNum;
        }

        /// <summary>
        /// 当消除后其他数字新生成的数字动画
        /// </summary>
        public void NewNumAni()
        {
            //缩放动画
            Sequence sequence = DOTween.Sequence();
            // Grows to 1.2 over 0.2 s, while a shrink back to 1 starts at 0.1 s, so the pulse ends
            // at 0.3 s at normal size.
            sequence.Append(transform.DOScale(Vector3.one * 1.2f, 0.2f));
            sequence.Insert(0.1f,transform.DOScale(Vector3.one, 0.2f));
        }
        public void ShowAni(Action action)
        {
            SetColor();
           
            // Unlike UpdateNum, this writes the raw number with no unit conversion.
            GetComponentInChildren<Text>().text = Utility.GetObjectBallNum(NumIndex).ToString();
            Sequence sequence = DOTween.Sequence();
            // Falls linearly over 1 s to 600 units below the mask's local y; the action runs only
            // once the fall completes.
            sequence.Append(transform.DOLocalMoveY(_mask.transform.localPosition.y - 600, 1)).SetEase(Ease.Linear);
            sequence.onComplete = () =>
            {
                action?.Invoke();
            };
        }
        /// <summary>
        /// Same fall as above but in 0.5 s, without setting the text; the action is optional.
        /// </summary>
        public void ShowAni(int y,Action action=null)
        {
            SetColor();
            Sequence sequence = DOTween.Sequence();
            sequence.Append(transform.DOLocalMoveY(_mask.transform.localPosition.y - 600, 0.5f)).SetEase(Ease.Linear);
            sequence.onComplete = () =>
            {
                action?.Invoke();
            };
        }
        /// <summary>
        /// Keeps ClickAni from restarting while a previous pulse is still running.
        /// </summary>
        bool isClick;
        public void ClickAni()
        {
            if (isClick)
            {
                return;
            }

            isClick = true;
            Sequence sequence = DOTween.Sequence();
            sequence.Append(ImageIcon_1.transform.DOScale(Vector3.one * 1.5f, 0.3f));
            sequence.Join(ImageIcon_1.DOFade(0, 0.3f));
            sequence.onComplete = () =>
            {
                // Restores full alpha and scale so the next click starts from rest.
                ImageIcon_1.DOFade(1, 0.01f);
                ImageIcon_1.transform.localScale = Vector3.one;
                isClick = false;
            };
        }

        public void Bounce()
        {
            var oldpos = transform.localPosition;
            Sequence sequence = DOTween.Sequence();
            // Rises 20 units over 0.4 s, then returns to the saved position between 0.4 s and 0.7
            // s.
            sequence.Append(transform.DOLocalMove(new Vector3(oldpos.x, oldpos.y + 20, oldpos.z), 0.4f));
            sequence.Insert(0.4f,transform.DOLocalMove(oldpos, 0.3f));
        }

        public void Move(Vector3 tielieNumPos,Action action)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(transform.DOMove(tielieNumPos, 0.21f));
            sequence.Join(transform.DOScale(Vector3.zero, 0.2f));
            // The ball is hidden and the action runs before the object is destroyed.
            sequence.onComplete = () => {
                UIUtility.Setactive(gameObject,false);
                action?.Invoke();
                Destroy(gameObject); };
        }
        /// <summary>
        /// 消除后 下落
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="action"></param>
        public void UpdatePos(int x,int y,Action action = null)
        {
            InitX = x;
            InitY = y;
            Sequence sequence = DOTween.Sequence();
            // For example, x = 2 and y = 3 moves the ball to the mask's x + 300 and y − 450.
            sequence.Append(transform.DOLocalMove(new Vector3(_mask.transform.localPosition.x + 150 * x, _mask.transform.localPosition.y - 150 *y, 0), 0.5f)).SetEase(Ease.Linear);
           
            sequence.onComplete = () =>
            {
                action?.Invoke();
            };
        }


        public void SetColor()
        {
            // The colour is chosen from the index together with the unit bucket of the ball's
            // value.
            var color = UIUtility.GetColorNum(Utility.GetBallColor(NumIndex, Utility.GetUntil(Utility.GetObjectBallNum(NumIndex))));
            ImageIcon_1.color = color;
            ImageIcon_2.color = color;
        }
        /// <summary>
        /// Loops a pulse on ImageIcon_2: it grows to 1.2 and back. At 0.25 s and 0.85 s it checks
        /// whether an item is still in use. The tween inserted at 1 s holds scale 1 for another
        /// second, making each cycle 2 s, and OnComplete starts the next cycle.
        /// </summary>
        public void UseItemAni_1()
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(ImageIcon_2.transform.DOScale(Vector3.one * 1.2f, 0.5f));
            sequence.InsertCallback(0.25f, () => {

                CannelAni(sequence);
            });
            sequence.Insert(0.5f, ImageIcon_2.transform.DOScale(Vector3.one, 0.5f));
            sequence.InsertCallback(0.85f, () => {

                CannelAni(sequence);
            });
            sequence.Insert(1f, ImageIcon_2.transform.DOScale(Vector3.one, 1f));
            sequence.OnComplete(UseItemAni_1);
        }

        /// <summary>
        /// A plain Kill does not fire OnComplete, so the loop ends here; the scale is reset because
        /// the tween may stop mid-grow.
        /// </summary>
        private void CannelAni(Sequence sequence)
        {
            if (!GameController.Instance.TieLieController.ItemTielineMgr.IsUsingItem())
            {
                sequence.Kill();
                ImageIcon_2.transform.localScale = Vector3.one;
            }
        }

        private void ShowSeleteImage()
        {
            UIUtility.SetSprite(Seleteimage, EImagePath.icon, "select");
            UIUtility.Setactive(Seleteimage.gameObject, true);
        }

        public void CloseSeleteImage()
        {
            UIUtility.Setactive(Seleteimage.gameObject, false);
        }

       public void ExChangePos(Vector3 pos, Action action = null)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(transform.DOLocalMove(pos, 0.5f)).SetEase(Ease.InOutSine);
            sequence.onComplete = () => {
                UITielineMainView.Instance.CloseUseItemBg();
                CloseSeleteImage();
                UITielineMainView.Instance.UpdateExchangPosCount();
                action?.Invoke();
                    };

        }

        public void OnButtonClick()
        {
            // Clicks only act while an item is in use.
            if (_ItemTielineMgr.IsUsingItem())
            {                   
                var item = _ItemTielineMgr.GetCurItem();
                if (item == null)
                {
                    return;
                }

                if (item.Id == 2)
                {
                    
                    // isUseing true means a first ball has already been picked for this swap.
                    var bomItem = item as ExchangePosItem;
                    if (bomItem.isUseing)
                    {
                        // Clicking the first ball again, or any ball after a second one is set, is
                        // ignored.
                        if (bomItem.OneNum ==this)
                        {
                            return;
                        }
                        if (bomItem.TwoNum!= null)
                        {
                            return;
                        }
                        ShowSeleteImage();
                        bomItem.EndUserItem(this);
                        
                        return;
                    }
                    // Only a new swap checks IsCanuse; the second pick above skips this check.
                    if (!_ItemTielineMgr.IsCanuse())
                    {
                        return;
                    }
                    ShowSeleteImage();
                    bomItem.StartUserItem(this);       
                }

                else
                {
                    if (!_ItemTielineMgr.IsCanuse())
                    {
                        return;
                    }
                    // Any id other than 2 is handled as the hammer.
                    var hammer =item as HammerItem;
                    hammer.StartUserItem(this);
                }
               
            }
        }
    }
}
