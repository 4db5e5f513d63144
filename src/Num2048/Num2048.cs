/*
 * A single tile on the 2048 board. It turns its grid cell (InitX, InitY) into a local position 170
 * units per step from a sibling transform named "Mark". It animates slides, swaps, pop-ins, a fail
 * shake and tool wiggles with DOTween, and draws its value from NumIndex. Taps go to the current
 * tool from Item2048Mgr: the first tap starts an exchange or hammer, and a second tap completes an
 * exchange. Most tween durations are divided by the controller's decrypted Speed, so a higher
 * speed shortens them.
 */
using System;
using BigInteger = System.Numerics.BigInteger;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Num2048
{
    public class Num2048: MonoBehaviour
    {
        public int   InitX;
        public int   InitY;
        /// <summary>
        /// Base slide duration. UpdatePos divides it by Speed, while ExchangePos uses it unchanged.
        /// </summary>
        public float moveTime = 0.1f;

        /// <summary>
        /// This is an index passed to Utility.GetObjectBallNum to get the shown value, not the
        /// value itself.
        /// </summary>
        public int NumIndex = 1;

        [SerializeField]
        private Image          NumImage;

        [SerializeField]
        private Text           Numtext;

        [SerializeField]
        private Button         ItemBtn;

        [SerializeField]
        private Image          SeleteImage;

        /// <summary>
        /// Grid origin, looked up by name among the parent's children. Init or CompInit must set it
        /// before InitPos or UpdatePos run.
        /// </summary>
        private  Transform        Mark;
        /// <summary>
        /// When set, the tile destroys itself after its current move or swap tween completes.
        /// </summary>
        public   bool             isDestory;
        public   Item2048Mgr      Item2048Mgr;
        private  Vector3          _pos;
        /// <summary>
        /// Callback stored by UpdatePos and called with _isCreat when the move tween completes.
        /// </summary>
        private  Action<bool>       Action;
        private bool              _isCreat;

        /// <summary>
        /// Awake reads Item2048Mgr from the GameController, so the controller must exist before any
        /// tile is created.
        /// </summary>
        private void Awake()
        {
            this.ItemBtn.onClick.AddListener(this.OnButtonClick);
            this.Item2048Mgr = GameController.Instance.Num2048Controller.Item2048Mgr;
            _pos             = this.transform.position;
        }

        /// <summary>
        /// Mark is found before InitPos, because InitPos computes the position from it.
        /// </summary>
        public void Init()
        {
            this.Mark = this.transform.parent.Find("Mark").transform;
            this.CreateNum();
            this.InitPos();
            this.UpdateNum();
        }

        /// <summary>
        /// Pop-in effect: scale goes from zero to 1.2, then back to 1. Each step takes 0.1/Speed,
        /// and the second is inserted at that same offset, so the steps run back to back (Speed 2
        /// gives 0.05 s each). The completion callback sets the scale to exactly one.
        /// </summary>
        public void CompInit()
        {
            this.Mark                   = this.transform.parent.Find("Mark").transform;
            this.transform.localScale   = Vector3.one;
            this.transform.localScale   = Vector3.zero;
            var sequence = DOTween.Sequence();
            sequence.Append(this.transform
                    .DOScale(Vector3.one * 1.2f, 0.1f / GameController.Instance.Num2048Controller.Speed.GetDecrypted()))
                .SetEase(Ease.Linear);
            sequence.Insert(0.1f / GameController.Instance.Num2048Controller.Speed.GetDecrypted(), this.transform
                    .DOScale(Vector3.one, 0.1f / GameController.Instance.Num2048Controller.Speed.GetDecrypted()))
                .SetEase(Ease.Linear);
            sequence.onComplete         = () => { this.transform.localScale = Vector3.one; };
            this.InitPos();
            this.UpdateNum();
        }

        public void UpdateNum()
        {
            this.UpdateImage();
        }

        private void CreateNum()
        {
            var sequence = DOTween.Sequence();
            sequence.Append(this.transform
                    .DOScale(Vector3.one, 0.3f))
                .SetEase(Ease.InOutQuad);
        }

        /// <summary>
        /// For example, Mark at (-255, 255, 0) with InitX 2 and InitY 1 gives (85, 85, 0). Larger
        /// InitY moves the tile down, so row 0 is at the top.
        /// </summary>
        private void InitPos()
        {
            this.transform.localPosition = new Vector3(this.Mark.localPosition.x + 170 * this.InitX,
                this.Mark.localPosition.y                                         - 170 * this.InitY,
                this.Mark.localPosition.z);
        }

        /// <summary>
        /// InitX and InitY are set before the tween starts, so during the move they already hold
        /// the destination cell. SetAsFirstSibling makes the tile draw beneath its siblings.
        /// </summary>
        public void UpdatePos(int x, int y, Action<bool> action, bool isCreat)
        {
            if (this.gameObject == null)
            {
                return;
            }

            this.transform.SetAsFirstSibling();
            this.Action  = action;
            this._isCreat = isCreat;

            this.InitX = x;
            this.InitY = y;
            var sequence = DOTween.Sequence();
            sequence
                .Append(this.transform.DOLocalMove(new Vector3(this.Mark.localPosition.x + 170 * x,
                        this.Mark.localPosition.y                                         - 170 * y,
                        this.Mark.localPosition.z),
                    this.moveTime / GameController.Instance.Num2048Controller.Speed.GetDecrypted()));
            sequence.onComplete = this.SetUpXAndY;
        }

        /// <summary>
        /// On completion, the order is: hide the selection and refresh the views, then the caller's
        /// callback, then self-destruction if isDestory is set.
        /// </summary>
        public void ExchangePos(Vector3 pos, Action action = null)
        {
            var sequence = DOTween.Sequence();
            sequence
                .Append(this.transform.DOLocalMove(pos, this.moveTime));
            sequence.onComplete = () =>
            {
                this.ExchangposCompleted();
                action?.Invoke();
                if (this.isDestory)
                {
                    Destroy(this.gameObject);
                }
            };
        }

        private void DestoryAni()
        {
            var sequence = DOTween.Sequence();
            sequence
                .Append(this.transform.DOScale(Vector3.one * 0.3f,
                    (this.moveTime + 0.01f) / GameController.Instance.Num2048Controller.Speed.GetDecrypted()));
            sequence.onComplete = () =>
            {
                Destroy(this.gameObject);
            };
        }

        /// <summary>
        /// Flips the sign once per step, so an even index gives -1 and an odd index gives +1. An
        /// index of zero or below gives -1.
        /// </summary>
        int IGetDirX(int index)
        {
            int result = -1;
            for (int i = 0; i < index; i++)
            {
                result *= -1;
            }
            return result;
        }
        
        int IGetDirY(int index)
        {
            int result = -1;

            for (int i = 0; i < index; i++)
            {
               result *= -1;
            }
            
            return result;
        }
        
        public void OnFailAni()
        {
            Vector3 pos = this.transform.localPosition;
            var sequence = DOTween.Sequence();
            // The product alternates in a checkerboard pattern, so neighbouring tiles shake in
            // opposite directions. For example, (0,0) gives -1 × -1 = 1 and (1,0) gives 1 × -1 =
            // -1.
            var dx = IGetDirX(InitX) * IGetDirY(InitY);
            // Damped shake: the offsets shrink from 3.2 to 0.4, alternating sides, and the last
            // step returns to the original x at 0.75 s. These timings are not scaled by Speed.
            sequence
                .Append(this.transform.DOLocalMoveX(pos.x + 3.2f * dx, 0.05f,false))
                .Insert(0.05f,this.transform.DOLocalMoveX(pos.x - 2.8f * dx, 0.09f,false))
                .Insert(0.15f,this.transform.DOLocalMoveX(pos.x + 2.4f * dx, 0.085f,false))
                .Insert(0.25f,this.transform.DOLocalMoveX(pos.x - 2.0f * dx, 0.08f,false))
                .Insert(0.35f,this.transform.DOLocalMoveX(pos.x + 1.6f * dx, 0.075f,false))
                .Insert(0.45f,this.transform.DOLocalMoveX(pos.x - 1.2f * dx, 0.07f,false))
                .Insert(0.55f,this.transform.DOLocalMoveX(pos.x + 0.8f * dx, 0.06f,false))
                .Insert(0.65f,this.transform.DOLocalMoveX(pos.x - 0.4f * dx, 0.05f,false))
                .Insert(0.75f,this.transform.DOLocalMoveX(pos.x, 0.02f,false))
                .OnComplete(()=>
                {
                });

        }
        private void ExchangposCompleted()
        {
            this.CloseSeleteImage();
            UI2048MainView.Instance.UpdateExchangPosCount();
            UI2048MainView.Instance.CloseBg();
        }

        private void SetUpXAndY()
        {
            if (this.Action != null)
            {
                this.Action(_isCreat);
            }

            if (this.isDestory)
            {
                Destroy(this.gameObject);
            }
        }

        private void UpdateImage()
        {
            // Values above 4096 are shortened with Utility.SwitchUnit, and smaller ones are shown
            // in full. The font size follows the text length so longer labels fit.
            BigInteger num = Utility.GetObjectBallNum(this.NumIndex);
            string showText = num > 4096 ? Utility.SwitchUnit(num) : num.ToString();

            UIUtility.SetSprite(this.NumImage, EImagePath.num, $"Block{Utility.GetBallColor(this.NumIndex , Utility.GetUntil(num))}", false);
            this.Numtext.text = showText;
            this.Numtext.fontSize = Utility.GetFontsize(showText.Length);
        }

        /// <summary>
        /// Tilts to -5°, 0, 5° and 0 in 0.25 s steps, then restarts itself when it completes. The
        /// checks at 0.125, 0.35, 0.65 and 0.85 s end the loop once no item is in use.
        /// </summary>
        public void UseItemAni_1()
        {
            var sequence = DOTween.Sequence();
            sequence.Append(this.transform
                    .DOLocalRotate(new Vector3(0, 0, -5), 0.25f))
                .SetEase(Ease.InOutQuint);
            sequence.InsertCallback(0.125f, () => { this.CannelAni(sequence); });
            sequence.Insert(0.25f, this.transform
                    .DOLocalRotate(new Vector3(0, 0, 0), 0.25f))
                .SetEase(Ease.InOutQuint);
            sequence.InsertCallback(0.35f, () => { this.CannelAni(sequence); });
            sequence.Insert(0.5f, this.transform
                    .DOLocalRotate(new Vector3(0, 0, 5), 0.25f))
                .SetEase(Ease.InOutQuint);
            sequence.InsertCallback(0.65f, () => { this.CannelAni(sequence); });
            sequence.Insert(0.75f, this.transform
                    .DOLocalRotate(new Vector3(0, 0, 0), 0.25f))
                .SetEase(Ease.InOutQuint);
            sequence.InsertCallback(0.85f, () => { this.CannelAni(sequence); });
            sequence.OnComplete(this.UseItemAni_1);
        }

        /// <summary>
        /// Slower wiggle between 5° and -5° at 0.5 s per step, restarting itself. Checks at 0.25
        /// and 0.75 s end the loop.
        /// </summary>
        private void UseItemAni_2()
        {
            var sequence = DOTween.Sequence();
            sequence.Append(this.transform
                    .DOLocalRotate(new Vector3(0, 0, 5), 0.5f))
                .SetEase(Ease.InOutQuint);
            sequence.InsertCallback(0.25f, () => { this.CannelAni(sequence); });
            sequence.Insert(0.5f, this.transform
                    .DOLocalRotate(new Vector3(0, 0, -5), 0.5f))
                .SetEase(Ease.InOutQuint);
            sequence.InsertCallback(0.75f, () => { this.CannelAni(sequence); });
            sequence.OnComplete(this.UseItemAni_2);
        }

        /// <summary>
        /// Kills the looping sequence and resets the rotation only when the manager reports that no
        /// item is in use.
        /// </summary>
        private void CannelAni(Sequence sequence)
        {
            if (!GameController.Instance.Num2048Controller.Item2048Mgr.IsUsingItem())
            {
                sequence.Kill();
                this.transform.localEulerAngles = Vector3.zero;
            }
        }

        /// <summary>
        /// Maps the powers of two from 2 to 2048 onto 0 to 10. Any other input falls through to 0,
        /// the same result as 2.
        /// </summary>
        private int CorrespondImageAndIndex(int NumIndex)
        {
            switch (NumIndex)
            {
                case 2:    return 0;
                case 4:    return 1;
                case 8:    return 2;
                case 16:   return 3;
                case 32:   return 4;
                case 64:   return 5;
                case 128:  return 6;
                case 256:  return 7;
                case 512:  return 8;
                case 1024: return 9;
                case 2048: return 10;
                default:   return 0;
            }
        }

        /// <summary>
        /// Taps do nothing unless a tool is active. For the exchange tool, a second tap is ignored
        /// if it hits the first tile or a second tile is already chosen. A first tap needs
        /// IsCanuse. The second tap skips IsCanuse because StartUserItem has just turned it off.
        /// Any other tool id is cast to HammerItem.
        /// </summary>
        public void OnButtonClick()
        {
            if (this.Item2048Mgr.IsUsingItem())
            {
                Item item = this.Item2048Mgr.GetCurItem();
                if (item.Id == 2)
                {
                    ExchangePosItem changeItem = item as ExchangePosItem;

                    if (changeItem.isUseing)
                    {
                        if (changeItem.OneNum == this)
                        {
                            return;
                        }

                        if (changeItem.TwoNum != null)
                        {
                            return;
                        }

                        this.ShowSeleteImage();
                        changeItem.EndUserItem(this);
                    }
                    else
                    {
                        if (!GameController.Instance.Num2048Controller.Item2048Mgr.IsCanuse())
                        {
                            return;
                        }

                        this.ShowSeleteImage();
                        changeItem.StartUserItem(this);
                    }
                }
                else
                {
                    if (!GameController.Instance.Num2048Controller.Item2048Mgr.IsCanuse())
                    {
                        return;
                    }
                    HammerItem hammeritem = item as HammerItem;
                    hammeritem.StartUserItem(this);
                }
            }
        }


        public void CloseSeleteImage()
        {
            UIUtility.Setactive(this.SeleteImage.gameObject, false);
        }

        /// <summary>
        /// The selection sprite is set each time before the image is shown.
        /// </summary>
        private void ShowSeleteImage()
        {
            UIUtility.SetSprite(this.SeleteImage, EImagePath.icon, "select", false);
            UIUtility.Setactive(this.SeleteImage.gameObject, true);
        }
    }
}
