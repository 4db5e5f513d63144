/*
 * A UI card that reports its area in canvas coordinates, shows its number sprite and label, and
 * animates with DOTween sequences. Start caches the canvas from GameController and the card's
 * starting anchored position, so the rect methods and GetInitPos need Start to have run. Every
 * move method ends by writing the exact target position and then invoking the optional callback,
 * so callers can chain their logic on completion.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
namespace Card
{
    public class Card : MonoBehaviour
    {
        public int Index;
        public int IntX;
        public int IntY;

        public RectTransform RectTransform;
        public RectTransform CheckTranform;
        /// <summary>
        /// Anchored position captured in Start; GetInitPos returns it.
        /// </summary>
        private Vector3 pos;
        public RectTransform Canvas;

        /// <summary>
        /// Holds the last result of GetCurRect and is overwritten on each call.
        /// </summary>
        public Rect Rect;
        public Image CardImage;

        private Canvas _canvas;
        private Transform _parent;
        private bool _isMain;
        /// <summary>
        /// Set only by SetMainCard; nothing here clears it.
        /// </summary>
        public bool IsMain => _isMain;

        public bool Iscontrol = false;
        public Transform Mask;

        public bool IsStopMove;
        private void Start()
        {
            _canvas = GameController.Instance.UiMgrBind.View.GetComponent<Canvas>();
            Canvas = _canvas.GetComponent<RectTransform>();
            pos = transform.GetComponent<RectTransform>().anchoredPosition3D;

            _parent = transform.parent;
        }

        public Rect GetCurRect()
        {
            var width = CheckTranform.transform.GetComponent<RectTransform>().rect.width;
            var height = CheckTranform.transform.GetComponent<RectTransform>().rect.height;
            var pos = CheckTranform.transform.GetComponent<RectTransform>().anchoredPosition.x - width / 2;
            var pos1 = CheckTranform.transform.GetComponent<RectTransform>().anchoredPosition.y - height / 2;
            Vector3[] RectCorners = new Vector3[4];
            // Corner 0 from GetWorldCorners is the bottom-left, so the rect's origin is the
            // lower-left point in canvas-local space. Width and height come from the local rect.
            CheckTranform.GetWorldCorners(RectCorners);
            Vector2 startPos = WorldToCanvasPos(_canvas, RectCorners[0]);
            Rect = new Rect(startPos, new Vector2(width, height));
            return Rect;
        }

        public Rect GetCurPutDownRect()
        {
            var width = CardImage.transform.GetComponent<RectTransform>().rect.width;
            var height = CardImage.transform.GetComponent<RectTransform>().rect.height;
            var pos = CardImage.transform.GetComponent<RectTransform>().anchoredPosition.x - width / 2;
            var pos1 = CardImage.transform.GetComponent<RectTransform>().anchoredPosition.y - height / 2;
            Vector3[] RectCorners = new Vector3[4];
            CardImage.GetComponent<RectTransform>().GetWorldCorners(RectCorners);
            // Same calculation as GetCurRect but on CardImage, and the Rect field is left
            // unchanged.
            return new Rect(WorldToCanvasPos(_canvas, RectCorners[0]), new Vector2(width, height));
        }
        Vector2 WorldToCanvasPos(Canvas canvas, Vector3 world)
        {
            // The world point is passed as a screen point. The camera is whatever Camera component
            // sits on the canvas object; when that is null, Unity converts as it would for an
            // overlay canvas.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, world, canvas.GetComponent<Camera>(), out var localPoint);
            return localPoint;
        }

        private void Update()
        {

        }

        public void UpdateNumAndimage()
        {
            
            // The sprite key is built for every index, so Index 5 loads Card5.
            UIUtility.SetSprite(CardImage, EImagePath.num, $"Card{this.Index}");
            // Index 0 and -1 blank the label; any other index shows
            // Utility.GetObjectBallNum(Index).
            if (Index == 0 ||Index == -1)
            {
                GetComponentInChildren<Text>().text = "";
            }
            else
            {
                GetComponentInChildren<Text>().text = Utility.GetObjectBallNum(Index) + "";
            }
            
        }

        public bool CheckPointIntRect(Rect rect)
        {
            // Tests the card's own anchored position against rect, so rect must be in the same
            // space as that position.
            if (Utility.CheckPointIntRect(rect, RectTransform.anchoredPosition))
            {
                return true;
            }

            return false;
        }

        public void FailAni()
        {
            // Grows to 1.15 over 0.25 s, then from 0.25 s shrinks back to 1, taking 0.5 s in all.
            var seq = DOTween.Sequence();
            seq.Append(transform.DOScale(Vector3.one * 1.15f, 0.25f));
            seq.Insert(0.25f, transform.DOScale(Vector3.one, 0.25f));
        }

        public void ShowMask()
        {
            this.Mask.gameObject.Setactive(true);
        }

        public void CloseMask()
        {
            this.Mask.gameObject.Setactive(false);
        }

        public bool CheckPointIntRect(Rect rect, Vector2 pos)
        {
            if (Utility.CheckPointIntRect(rect, pos))
            {
                return true;
            }

            return false;
        }

        public void SetMainCard()
        {
            _isMain = true;
        }

        public void Move(Vector3 pos, Action action = null)
        {

            var seq = DOTween.Sequence();
            // A 0.01 s tween makes this an almost instant jump. onComplete writes pos again so the
            // final position is exact.
            seq.Append(RectTransform.DOAnchorPos3D(pos, 0.01f));
            seq.onComplete = () =>
            {
                RectTransform.anchoredPosition3D = pos;
                action?.Invoke();
            };
        }

        public void Move(Vector3 pos, float time, Action action = null)
        {
            var seq = DOTween.Sequence();
            seq.Append(RectTransform.DOAnchorPos3D(pos, time));
            seq.onComplete = () =>
            {
                RectTransform.anchoredPosition3D = pos;
                action?.Invoke();
            };
        }

        public void UpdateMove(Vector3 pos, Action action = null)
        {
            var seq = DOTween.Sequence();
            // The sequence holds no tweens, so the position is set only through the completion
            // callback.
            seq.onComplete = () =>
            {
                RectTransform.anchoredPosition3D = pos;
                action?.Invoke();
            };
        }

        public void CompandAni()
        {
            transform.localScale = Vector3.one * 0.6f;
            var seq = DOTween.Sequence();
            // Append returns the sequence, so the ease applies to the whole sequence.
            seq.Append(transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f)).SetEase(Ease.InOutQuint);
            seq.onComplete = () =>
            {
            };
        }

        public void MoveMain(Vector3 pos, Action action = null)
        {
            var seq = DOTween.Sequence();
            // Each SetEase here is called on the sequence, so the last call, Linear, is the one in
            // force. Timeline: the move ends by 0.01 s, y squashes to 0.6 by 0.16 s, stretches to
            // 1.2 by 0.31 s and settles back to 1 at 0.38 s.
            seq.Append(RectTransform.DOAnchorPos3D(pos, 0.01f)).SetEase(Ease.InOutQuint);
            seq.Insert(0.01f, transform.DOScale(new Vector3(1, 0.6f, 1), 0.15f)).SetEase(Ease.Linear);
            seq.Insert(0.16f, transform.DOScale(new Vector3(1, 1.2f, 1), 0.15f)).SetEase(Ease.Linear);
            seq.Insert(0.31f, transform.DOScale(new Vector3(1f, 1f, 1), 0.07f)).SetEase(Ease.Linear);
            seq.onComplete = () =>
            {
                RectTransform.anchoredPosition3D = pos;
                action?.Invoke();
            };
        }

        public void CreatMove(Vector3 pos, Action action = null)
        {

            var seq = DOTween.Sequence();
            seq.Append(RectTransform.DOAnchorPos3D(pos, 0.3f));
            // Join runs the scale alongside the move, both over 0.3 s; CreatOneMove below does the
            // same move without the scale.
            seq.Join(transform.DOScale(Vector3.one, 0.3f));
            seq.onComplete = () =>
            {
                RectTransform.anchoredPosition3D = pos;
                action?.Invoke();
            };
        }
        public void CreatOneMove(Vector3 pos, Action action = null)
        {

            var seq = DOTween.Sequence();
            seq.Append(RectTransform.DOAnchorPos3D(pos, 0.3f));
            seq.onComplete = () =>
            {
                RectTransform.anchoredPosition3D = pos;
                action?.Invoke();
            };
        }

        public Vector3 GetInitPos()
        {
            return pos;
        }
    }
}
