/*
 * Drives the on-screen part of the card tutorial: it shows step descriptions from the
 * NewGuidCardConfig table, points a finger image at the control to use and reveals only the item
 * button the current step needs. Callers reach the view through the static Instance, call
 * SetFingerPos and SetEndPos to place the finger and record its path, then ShowFingerAni to start
 * a looping move or pulse that runs until CloseLastGuid kills it. The universal-card and scissor
 * buttons report to NewGuidCardMgr, which advances the tutorial. OnUpdate makes the finger
 * transparent while the mouse is down and opaque again two seconds after release.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;

namespace Card
{
    public class UICardGuidView : UIInstance
    {
        private UICardGuidViewBind _bind;
        /// <summary>
        /// Set in OnLoadFinish so the tutorial manager and other callers can reach the loaded view.
        /// </summary>
        public static UICardGuidView Instance;
        private TableT<NewGuidCardConfig> _newGuidCardCofig;
        private bool  _isShowFinger = true;

        private bool _isputDown;
        /// <summary>
        /// Set on mouse release and cleared on press or hold; while set, OnUpdate counts time
        /// toward showing the finger again.
        /// </summary>
        private bool _isClsoeFingerL;
        private float _curTime = 0;

        /// <summary>
        /// Kept so CloseLastGuid can kill the loops; each Use method replaces its handle with a
        /// fresh sequence on every repeat.
        /// </summary>
        private Sequence _moveSequence;
        private Sequence _zoomSequence;
        private Canvas _canvas;

        /// <summary>
        /// Canvas-space rectangle of the recycle image, computed once at load.
        /// </summary>
        private Rect Rect;

        /// <summary>
        /// Ends of the finger's move loop in the finger's local space, set by SetEndPos before
        /// ShowFingerAni type 1 or 4.
        /// </summary>
        private Vector3 startPos;
        private Vector3 endPos;

        public static void Show()
        {
            UIMgr.Show<UICardGuidView>(obj =>
            {
            });
        }


        public static void Close()
        {
            Close<UICardGuidView>();
        }

        protected override void OnLoadFinish()
        {
            base.OnLoadFinish();
            Instance = this;
            _bind = GetComponent<UICardGuidViewBind>();

            _bind.AllPowerfulCardBtn.onClick.AddListener(OnUniveralBtn);
            _bind.ScissorBtn.onClick.AddListener(OnScissorBtn);
            // The canvas must be fetched before GetCurRect, which converts corners through it.
            _canvas = GameController.Instance.UiMgrBind.View.GetComponent<Canvas>();
            Rect=GetCurRect();
            _newGuidCardCofig = TableDatabase.Load<NewGuidCardConfig>("NewGuidCardConfig");

        }

        public override void OnClose()
        {
            base.OnClose();
        }

        protected override void OnShow()
        {
            Debug.Log("UICardGuidView.OnShow call");
            base.OnShow();
            Init();
            AudiosCardMgr.Instance().PlayBGM(BgmName.background_paper);
        }

        protected override void Disable()
        {
            base.Disable();
        }

        protected override void Enable()
        {
            base.Enable();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            // A press or hold changes only the finger's alpha, so its move or pulse tween keeps
            // running while it is invisible.
            if (Input.GetMouseButtonDown(0)) {
                _bind.Finger.color = new Color(1,1,1, 0);
                _isputDown = true;
                _isClsoeFingerL = false;
            }  

            if (Input.GetMouseButton(0)) {
                _bind.Finger.color = new Color(1, 1, 1, 0);
                _isClsoeFingerL = false;
            }

            if (Input.GetMouseButtonUp(0)) {
                _isClsoeFingerL = true;
            }

                // IsUnvieral runs only while the release flag is set, because && skips it
                // otherwise; at 60 frames per second it returns true about 120 frames after
                // release, and the finger becomes opaque. The timer is not cleared on a new press,
                // so time counted before a press carries into the next release.
                if ( _isClsoeFingerL && IsUnvieral(2))
            {
                _bind.Finger.color = new Color(1, 1, 1, 1);
                _isClsoeFingerL = false;
                _isputDown = false;

            }

        }

        /// <summary>
        /// Adds this frame's delta time and returns true once the total reaches the threshold,
        /// resetting it to zero; with time 2 and frames of 0.5 s it returns false, false, false,
        /// then true.
        /// </summary>
        private bool IsUnvieral(float time) {
            _curTime += Time.deltaTime;
            if (_curTime >= time) {
                _curTime = 0;
                return true;
            }
            return false;
        }

        private void Init() {
            _bind.Des.DOFade(1, 1.5f);
            // Section 1 holds the first step's text; UpdateDesText reads later sections by id.
            _bind.Des.text = _newGuidCardCofig.GetSection(1).Des;
           
        }

        public void UpdateDesText(int id) {
            // Only alpha is faded in; whether the finger is active is decided by SetEndPos and
            // ShowFingerAni.
            _bind.Finger.DOFade(1,1.5f);
            _bind.Des.text = _newGuidCardCofig.GetSection(id).Des;
        }

        /// <summary>
        /// Snaps the finger to startPos at normal scale and tweens it linearly to endPos over 1.5
        /// s; the completion handler calls this method again, so the move repeats until the
        /// sequence is killed. SetEase applies to the whole sequence because Append returns it.
        /// </summary>
        public void UseMoveFinger() {

            _bind.Finger.transform.localPosition = startPos;
            _bind.Finger.transform.localScale = Vector3.one;
            _moveSequence  = DOTween.Sequence();
            _moveSequence.Append(_bind.Finger.transform.DOLocalMove(endPos, 1.5f)).SetEase(Ease.Linear);
            _moveSequence.onComplete = UseMoveFinger;
          
        }

        /// <summary>
        /// Same loop as UseMoveFinger, started for type 4, whose start and end SetEndPos takes from
        /// Down's second child and the recycle button.
        /// </summary>
        public void UseMoveFinger_2()
        {
            _bind.Finger.transform.localPosition = startPos;
            _bind.Finger.transform.localScale = Vector3.one;

            _moveSequence = DOTween.Sequence();
            _moveSequence.Append(_bind.Finger.transform.DOLocalMove(endPos, 1.5f)).SetEase(Ease.Linear);
            _moveSequence.onComplete =UseMoveFinger_2;
        }

        /// <summary>
        /// One pulse lasts one second: the scale grows to 1.2 over 0.5 s, the tween inserted at 0.5
        /// s shrinks it back to 1, and completion restarts the pulse.
        /// </summary>
        public void UseZoomFinger() {
            _bind.Finger.transform.localScale = Vector3.one;
            _zoomSequence = DOTween.Sequence();
            _zoomSequence.Append(_bind.Finger.transform.DOScale(Vector3.one * 1.2f, 0.5f)).SetEase(Ease.Linear);
            _zoomSequence.Insert(0.5f, _bind.Finger.transform.DOScale(Vector3.one, 0.5f)).SetEase(Ease.Linear);
            _zoomSequence.onComplete = UseZoomFinger;
        }

        /// <summary>
        /// Width and height come from the recycle image's rect, while the origin is its bottom-left
        /// world corner, index 0 of GetWorldCorners, converted into the root canvas's local space.
        /// </summary>
        public Rect GetCurRect() {
            var width = _bind.RecycleImage.transform.GetComponent<RectTransform>().rect.width;
            var height = _bind.RecycleImage.transform.GetComponent<RectTransform>().rect.height;


            var pos = _bind.RecycleImage.transform.GetComponent<RectTransform>().anchoredPosition;
            var x = width / 2;

            var pos1 = _bind.RecycleImage.transform.GetComponent<RectTransform>().anchoredPosition;
            var y = height / 2;

            Vector3[] worldCorners = new Vector3[4];
            _bind.RecycleImage.rectTransform.GetWorldCorners(worldCorners);
            Vector2 lb2d = WorldToCanvasPos(_canvas, worldCorners[0]);
            return new Rect(lb2d,new Vector2(width,height));
        }

        private Vector2 WorldToCanvasPos(Canvas canvas, Vector3 world)
        {
            // The corner is passed as the screen point and the camera is taken from the canvas
            // object; when that object has no Camera the call gets null, which Unity treats as a
            // screen-space overlay canvas.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform,world, canvas.GetComponent<Camera>(), out var pos);
            return pos;
        }

        public void ShowRecycleMask() {
            UIUtility.Setactive(_bind.RecyMask.gameObject,true);
        }
        public void CloseeRecycleMask()
        {
            UIUtility.Setactive(_bind.RecyMask.gameObject, false);
        }

        /// <summary>
        /// Leaves at most one of the three item buttons visible, matching the item type; any other
        /// type hides all three.
        /// </summary>
        public void ShowBtn(ItemType itemType) {
            if (itemType == ItemType.ScissorItem)
            {
                UIUtility.Setactive(_bind.ScissorBtn.gameObject, true);
                UIUtility.Setactive(_bind.AllPowerfulCardBtn.gameObject, false);
                UIUtility.Setactive(_bind.RecycleBtn.gameObject, false);
            }
            else if (itemType == ItemType.UniversalCard)
            {
                UIUtility.Setactive(_bind.ScissorBtn.gameObject, false);
                UIUtility.Setactive(_bind.AllPowerfulCardBtn.gameObject, true);
                UIUtility.Setactive(_bind.RecycleBtn.gameObject, false);
            }
            else if (itemType == ItemType.RecycleCard)
            {
                UIUtility.Setactive(_bind.ScissorBtn.gameObject, false);
                UIUtility.Setactive(_bind.AllPowerfulCardBtn.gameObject, false);
                UIUtility.Setactive(_bind.RecycleBtn.gameObject, true);
            }
            else {
                UIUtility.Setactive(_bind.ScissorBtn.gameObject, false);
                UIUtility.Setactive(_bind.AllPowerfulCardBtn.gameObject, false);
                UIUtility.Setactive(_bind.RecycleBtn.gameObject, false);
            }
        }

        public void CloseFinger()
        {
            _isShowFinger = false;
            UIUtility.Setactive(_bind.Finger.gameObject, false);
        }
        /// <summary>
        /// Type 1 puts the finger on the second child of Down, type 2 on the scissor or
        /// universal-card button for the item, and any other type leaves it where it is.
        /// </summary>
        public void SetFingerPos(int type,ItemType itemType) {
            if (type == 1)
            {
                _bind.Finger.transform.position = _bind.Down.GetChild(1).transform.position;
            }
            else if(type==2)
            {
                if (itemType == ItemType.ScissorItem)
                {
                    _bind.Finger.transform.position = _bind.ScissorBtn.transform.position;
                }
                else if (itemType == ItemType.UniversalCard)
                {
                    _bind.Finger.transform.position = _bind.AllPowerfulCardBtn.transform.position;
                }
            }
            else if (type == 3)
            {

            }
           
        }

        /// <summary>
        /// Records the finger's current local position as the loop start and pos as its end. Type 3
        /// snaps the finger to the end; type 4 ignores pos, starting at Down's second child and
        /// ending at the recycle button's local position. The finger is then hidden and made the
        /// last sibling so it draws above its siblings once ShowFingerAni activates it, so this
        /// call comes before ShowFingerAni.
        /// </summary>
        public void SetEndPos(Vector3 pos,int type) {

            startPos = _bind.Finger.transform.localPosition;
            endPos = pos;
            if (type == 3)
            {
                _bind.Finger.transform.localPosition = endPos;
            }

            else if(type ==4){
                _bind.Finger.transform.position = _bind.Down.GetChild(1).transform.position;
                startPos = _bind.Finger.transform.localPosition;
                endPos = _bind.RecycleBtn.transform.localPosition;
            }
           
            UIUtility.Setactive(_bind.Finger.gameObject, false);
            _bind.Finger.transform.SetAsLastSibling();
        }

        /// <summary>
        /// Types 1 and 4 loop between startPos and endPos; types 2 and 3 nudge the finger 20 units
        /// right and 20 down or up, e.g. from (100, 50) to (120, 30) for type 2, then pulse it.
        /// Other types only activate it.
        /// </summary>
        public void ShowFingerAni(int type) {
            UIUtility.Setactive(_bind.Finger.gameObject, true);
            if (type == 1)
            {
                UseMoveFinger();
            }
            else if (type == 2) {
                Vector3 pos = _bind.Finger.GetComponent<RectTransform>().anchoredPosition3D;
                _bind.Finger.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(pos.x + 20, pos.y - 20, 0);
                UseZoomFinger();
            }
            else if (type == 3) {
                Vector3 pos = _bind.Finger.GetComponent<RectTransform>().anchoredPosition3D;
                _bind.Finger.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(pos.x + 20, pos.y +20, 0);
                UseZoomFinger();

            }
            else if (type == 4) {
                UseMoveFinger_2();
            }
        }

        private void OnUniveralBtn() {

            // An index of -1 returns at once, leaving the button visible.
            if (NewGuidCardMgr.Instance.GetCurCardIndex() == -1) {
                return;
            }
            Debug.Log(NewGuidCardMgr.Instance.GetCurStepItemType());
            // On a universal-card step the current card is marked and the tutorial advances; the
            // button is hidden whether or not the step matched.
            if (NewGuidCardMgr.Instance.GetCurStepItemType () == ItemType.UniversalCard) 
            {
                NewGuidCardMgr.Instance.SetCurCardUniverCard();
                NewGuidCardMgr.Instance.NextGuid();
            }
                
            UIUtility.Setactive(_bind.AllPowerfulCardBtn.gameObject,false);

        }

        private void OnScissorBtn() {
            Debug.Log(NewGuidCardMgr.Instance.GetCurStepItemType());
            // On a scissor step item use begins, the backdrop is raised and the item view opens
            // with CloseBg as its callback before the tutorial advances; there is no -1 index
            // check here.
            if (NewGuidCardMgr.Instance.GetCurStepItemType()==ItemType.ScissorItem)
            {
                NewGuidCardMgr.Instance.StartuserItemSorcor();
                ShowBg(ItemType.ScissorItem);
                UIUseItemView.Show(ItemType.ScissorItem, CloseBg, GameType.card);
                NewGuidCardMgr.Instance.NextGuid(); 
            }
                   
            UIUtility.Setactive(_bind.ScissorBtn.gameObject, false);
            
            
        }


        /// <summary>
        /// Undoes ShowBg: hides the backdrop, moves Down to the end of its siblings and ends item
        /// use in the item card manager.
        /// </summary>
        public void CloseBg()
        {
            UIUtility.Setactive(_bind.ItemBg.gameObject, false);
            _bind.Down.SetAsLastSibling();
            GameController.Instance.CardController.ItemCardMgr.CloseUseItem();
        }

        /// <summary>
        /// Starts item use with the matching item selected, then moves ItemBg, Main and the finger
        /// to the end of their sibling lists in that order, so where they share a parent the finger
        /// draws on top, then Main, then the backdrop.
        /// </summary>
        public void ShowBg(ItemType itemType) {

            GameController.Instance.CardController.ItemCardMgr.StartUseItem();
            GameController.Instance.CardController.ItemCardMgr.SetCurItem(GameController.Instance.CardController.ItemCardMgr.GetItemType(itemType));
            UIUtility.Setactive(_bind.ItemBg.gameObject, true);
            _bind.ItemBg.transform.SetAsLastSibling();
            _bind.Main.SetAsLastSibling();
            _bind.Finger.transform.SetAsLastSibling();
        }

        /// <summary>
        /// Stops both finger loops, then fades the description and finger out together over 0.3 s,
        /// Join starting the second fade with the first, and deactivates the finger when done.
        /// </summary>
        public void CloseLastGuid() {
            _moveSequence.Kill();
            _zoomSequence.Kill();
            var seq = DOTween.Sequence();
            seq.Append(_bind.Des.DOFade(0, 0.3f));
            seq.Join(_bind.Finger.DOFade(0,0.3f));
            seq.onComplete = () => {
                UIUtility.Setactive(_bind.Finger.gameObject, false);
            };
            
        }


        /// <summary>
        /// Fades text and finger back in over 1.5 s; it does not reactivate the finger, which
        /// ShowFingerAni does.
        /// </summary>
        public void ShowNewGuid() {
            _bind.Des.DOFade(1, 1.5f);
            _bind.Finger.DOFade(1,1.5f);
        }
    }

}
