/*
 * Drives one numbered block on the puzzle board. It stores the block's index and its starting grid
 * coordinates, and draws its sprite and label from that index. It runs DOTween sequences for
 * pop-in, drops, homing, gathering, merging and fading, and each sequence fires the caller's
 * callback when it finishes. Some callbacks first report back to TetrisMgr through DropComPand or
 * ClearCub, and the merge and hide-guide paths detach and destroy the block. A click is routed to
 * the hammer item only while the item manager says an item is in use and usable.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Tetris
{
    /// <summary>
    /// 消除的方块
    /// </summary>
    public class TetrisCub : MonoBehaviour
    {
        public GameObject Cub;                              // 方块

        // 方块对应的index
        public int NumIndex;
        // 初始化位置
        public int InitX;
        /// <summary>
        /// InitX and InitY only feed HomingMove. There they scale the x and y steps, so the target
        /// moves right by InitX steps and down by InitY steps.
        /// </summary>
        public int InitY;
        [SerializeField]
        private Image NumImage;
        public bool isDestory;

        private void Start()
        {
            // The listener is added in Start, so a Button component must sit on this same
            // GameObject.
            GetComponent<Button>().onClick.AddListener(OnButtonClick);
        }

        private void Update()
        {

        }
               
       /// <summary>
       /// 创建时效果
       /// </summary>
        public void CreatAni()
        {
            // This is a pop-in pulse: scale to 0.95 by 0.1s, up to 1.1 by 0.2s, then settle at 1
            // by 0.3s. It always ends at uniform scale 1, whatever the starting scale.
            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(transform.DOScale(0.95f, 0.1f));
            mySequence.Insert(0.1f, transform.DOScale(1.1f, 0.1f));
            mySequence.Insert(0.2f, transform.DOScale(1f, 0.1f));
        }

        /// <summary>
        /// 设置IndexNum
        /// </summary>
        /// <param name="index"></param>
        public void SetNumIndex(int index)
        {
            NumIndex = index;
        }
        /// <summary>
        /// 下落动画
        /// </summary>
        public void DropMove(Vector3 pos,System.Action action)
        {
            // The move takes 0.15s, then a Y-only squash and stretch runs from 0.15s to 0.30s. The
            // callback waits for the whole 0.3s.
            Sequence sequence = DOTween.Sequence();
            sequence.Append(transform.DOLocalMove(pos, 0.15f)).SetEase(Ease.Linear);
            sequence.Insert(0.15f, transform.DOScaleY(0.85f, 0.05f));
            sequence.Insert(0.20f, transform.DOScaleY(1.3f, 0.05f));
            sequence.Insert(0.25f, transform.DOScaleY(1f, 0.05f));

            sequence.onComplete = () => {
                action?.Invoke();
            };
        }
        /// <summary>
        /// 大块下落
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="action"></param>
        public void DropCurCubMove(Vector3 pos, System.Action action)
        {
            // This is the fast version: the move ends at 0.015s and the bounce ends at 0.03s, when
            // the callback fires.
            Sequence sequence = DOTween.Sequence();
            sequence.Append(transform.DOLocalMove(pos, 0.015f)).SetEase(Ease.Linear);
            sequence.Insert(0.015f, transform.DOLocalMove(pos, 0.005f)).SetEase(Ease.Linear);
            sequence.Insert(0.015f, transform.DOScale(0.95f, 0.005f));
            sequence.Insert(0.02f, transform.DOScale(1.3f, 0.005f));
            sequence.Insert(0.025f, transform.DOScale(1f, 0.005f));


            sequence.onComplete = () => {
                action?.Invoke();
            };

        }
        //自动引导
        public void HomingMove(Vector3 pos, float x,float y, System.Action action)
        {
            // The target is offset from pos by whole grid steps. For example, pos (100,200), x=50,
            // y=60, InitX=2 and InitY=3 give (200, 20, 0). Z is 0 because only two components are
            // passed.
            Vector3 v = new Vector3(pos.x + (x * InitX), pos.y - (y * InitY));
            Sequence sequence = DOTween.Sequence();
            sequence.Append(transform.DOLocalMove(v, 0.015f)).SetEase(Ease.Linear);
            sequence.Insert(0.015f, transform.DOScale(0.95f, 0.005f));
            sequence.Insert(0.02f, transform.DOScale(1.3f, 0.005f));
            sequence.Insert(0.025f, transform.DOScale(1f, 0.005f));


            sequence.onComplete = () => {
                action?.Invoke();
            };
        }

        /// <summary>
        /// 大块组合块单独下落
        /// </summary>
        /// <param name="posY"></param>
        /// <param name="action"></param>
        public void DropChildCompandMove(float posY, System.Action action)
        {
            // posY is added to the local Y at call time, so the caller passes a negative value to
            // move the block down. X and Z are kept.
            Vector3 v = transform.localPosition + new Vector3(0, posY, 0);
            Sequence sequence = DOTween.Sequence();
            sequence.Append(transform.DOLocalMove(v, 0.1f)).SetEase(Ease.Linear);

            sequence.onComplete = () => {
                action?.Invoke();
            };
        }
   /// <summary>
   /// 下落动画 
   /// </summary>
   /// <param name="posY"></param>
   /// <param name="action"></param>
        public void DropMove(float posY,System.Action action)
        {
            Sequence sequence = DOTween.Sequence();
            // Unlike the overload above, posY is subtracted here. A posY of 40 lowers the block by
            // 40 local units, and only Y is tweened.
            sequence.Append(transform.DOLocalMoveY(transform.localPosition.y-posY, 0.015f)).SetEase(Ease.Linear);
            sequence.Insert(0.015f, transform.DOScale(0.95f, 0.005f));
            sequence.Insert(0.02f, transform.DOScale(1.3f, 0.005f));
            sequence.Insert(0.025f, transform.DOScale(1f, 0.005f));


            // The manager's DropComPand sees the landed block before the caller's action runs, so
            // the action observes the state after the manager has handled it.
            sequence.onComplete = () => {
                TetrisMgr.Instance.DropComPand(this);
                
                action?.Invoke();
            };
        }

        /// <summary>
        /// 爆炸聚集动画
        /// </summary>
        /// <param name="pos"></param>
        public void CompandMove(Vector3 pos, System.Action action1, int index, string num)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(transform.DOLocalMove(pos, 0.03f)).SetEase(Ease.Linear);
            // index and num go to ClearCub unchanged once the block reaches the gather point. Only
            // after that does action1 run.
            sequence.onComplete = () => {
                TetrisMgr.Instance.ClearCub(this, index, num);
                action1?.Invoke();
            };
        }

        /// <summary>
        /// 合成效果
        /// </summary>
        /// <param name="action"></param>
        public void FadeEffect(System.Action action,int index)
        {
            // The block is repainted for the merged index first. The label is then hidden so that
            // only the image fades out.
            SetNumImage(index);
            GetComponentInChildren<Text>().enabled = false;
            Sequence sequence = DOTween.Sequence();
            sequence.Append(GetComponent<Image>().DOFade(0, 0.5f)).SetEase(Ease.Linear);
            // Join runs the grow to 1.5x in parallel with the 0.5s fade, so both finish together.
            sequence.Join(transform.DOScale(Vector3.one * 1.5f, 0.5f)).SetEase(Ease.Linear);
          
            // The callback runs while the block is still parented and alive. After that the block
            // is detached, deactivated and destroyed.
            sequence.onComplete = () => {
                action?.Invoke();
                transform.SetParent(null);
                UIUtility.Setactive(this.gameObject, false);
                Destroy(this.gameObject);
            };
        }

        /// <summary>
        /// 设置块的Image
        /// </summary>
        /// <param name="index"></param>
        public void SetNumImage(int index)
        {
            // -1 and -2 are special indices with fixed sprites and an empty label. The early
            // returns keep them out of the numeric lookup below.
            if (index == -1)
            {
                UIUtility.SetSprite(this.GetComponent<Image>(), EImagePath.num, "Tetris_U");
                this.GetComponentInChildren<Text>().text = "";
                return;
            }
            if (index == -2)
            {
                UIUtility.SetSprite(this.GetComponent<Image>(), EImagePath.num, "ballBomb");
                this.GetComponentInChildren<Text>().text = "";
                return;
            }
            // Any index up to 12, including negatives other than -1 and -2, picks the sprite
            // Tetris{index} directly and shows the plain number. A larger index reuses a base
            // sprite chosen by GetBallColor and shows the value formatted by SwitchUnit.
            if(index <= 12)
            {
                UIUtility.SetSprite(this.GetComponent<Image>(), EImagePath.num, string.Format("Tetris{0}", index));
                this.GetComponentInChildren<Text>().text = Utility.GetObjectBallNum(index).ToString();
            }
            else
            {
                int color = Utility.GetBallColor(index, Utility.GetUntil(Utility.GetObjectBallNum(index)));
                UIUtility.SetSprite(this.GetComponent<Image>(), EImagePath.num, string.Format("Tetris{0}", color));
                this.GetComponentInChildren<Text>().text = Utility.SwitchUnit(Utility.GetObjectBallNum(index));
            }
          
        }
               
        /// <summary>
        /// 设置块的Image
        /// </summary>
        public void SetNumImage()
        {
            // This overload has the same rules as SetNumImage(int) but reads the stored NumIndex,
            // so changes must be made to both.
            if (NumIndex == -1)
            {
                UIUtility.SetSprite(this.GetComponent<Image>(), EImagePath.num, "Tetris_U");
                this.GetComponentInChildren<Text>().text = "";
                return;
            }

            if (NumIndex == -2)
            {
                UIUtility.SetSprite(this.GetComponent<Image>(), EImagePath.num, "ballBomb");
                this.GetComponentInChildren<Text>().text = "";
                return;
            }

            if (NumIndex <= 12)
            {

                UIUtility.SetSprite(this.GetComponent<Image>(), EImagePath.num, string.Format("Tetris{0}", NumIndex));
                this.GetComponentInChildren<Text>().text = Utility.GetObjectBallNum(NumIndex).ToString();
            }
            else
            {

                int color=Utility.GetBallColor(NumIndex, Utility.GetUntil(Utility.GetObjectBallNum(NumIndex)));
                UIUtility.SetSprite(this.GetComponent<Image>(), EImagePath.num, string.Format("Tetris{0}", color));
                this.GetComponentInChildren<Text>().text = Utility.SwitchUnit(Utility.GetObjectBallNum(NumIndex));
            }
         
        }

        public void OnButtonClick()
        {
            Debug.Log("点击了方块");
            // Nothing happens on a click unless an item is active and IsCanuse passes. The block
            // then hands itself to the hammer item as the target.
            if (GameController.Instance.TetrisController.ItemTetrisMgr.IsUsingItem())
            {
                var item = GameController.Instance.TetrisController.ItemTetrisMgr.GetCurItem();
                if (!GameController.Instance.TetrisController.ItemTetrisMgr.IsCanuse())
                {
                    return;
                }
                (item as HammerItem).StartUserItem(this);
                
            }
        }

        /// <summary>
        /// 禁止点击时显示效果
        /// </summary>
        public void ShowGuidAni()
        {
            // GetComponentsInChildren includes this object itself, so the block's own image and
            // label fade back to full alpha over 0.5s. No callback follows.
            var images = GetComponentsInChildren<Image>();
            foreach (var item in images)
            {
                item.DOFade(1, 0.5f);
            }
            var texts = GetComponentsInChildren<Text>();
            foreach (var item in texts)
            {
                item.DOFade(1, 0.5f);
            }
        }
        /// <summary>
        /// 隐藏禁止点击效果
        /// </summary>
        public void HideGuidAni()
        {
            // The images fade out in 0.5s and have empty completion handlers.
            var images = GetComponentsInChildren<Image>();
            for (int i = 0; i < images.Length; i++)
            {
                Sequence sequence = DOTween.Sequence();
                sequence.Append(images[i].DOFade(0, 0.5f));
                sequence.onComplete = () => {
                };
            }

            var texts = GetComponentsInChildren<Text>();
            // The texts take 0.6s, so destruction comes after the images have faded. If the block
            // has no Text, these loops never run and the block is never destroyed here.
            for (int i = 0; i < texts.Length; i++)
            {
                Sequence sequence = DOTween.Sequence();
                sequence.Append(texts[i].DOFade(0, 0.6f));
                sequence.onComplete = () => {
                    UIUtility.Setactive(this.gameObject, false);
                    this.transform.SetParent(null);
                    Destroy(this.gameObject);
                };
            }
        }
    }
}
