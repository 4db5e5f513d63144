/*
 * Runs a four-column card-merging board on a UI canvas. Each column holds a base card of Index 0
 * at row 0, with played cards below it, and two cards wait in the Down area: the one at x 50 is
 * the current card and the one at x -63 is next. Pointer handlers drag the current card onto a
 * column's end card. A drop on an equal value, or with the wildcard Index -1, starts ComPound,
 * which merges the lowest cards with combo scoring and then draws a new card through
 * CreatCardInDown. cardItem holds the Card objects and cardINum their Index values at matching
 * positions, and Save persists cardINum and _domNum for Init and CreatCard. A scissor item handled
 * from Update removes one card and runs ComPoundIndex, and an Index of 11 starts the 2048
 * animation that removes the card and shows a reward.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Card
{
    public class CardMgr : MonoBehaviour,IPointerDownHandler,IDragHandler,IPointerUpHandler,IEndDragHandler {
        /// <summary>
        /// Key under which Save stores cardINum as a JSON list of lists; Init reads it back,
        /// treating list position as the column number.
        /// </summary>
        const string CardDatekey = "CardDatekey";
        public static CardMgr Instance;
        /// <summary>
        /// Maps column 0 to 3 to its Card objects from row 0 downward. Element 0 is the base card
        /// and the last element is the end card that drops target. Card.IntX and Card.IntY are kept
        /// equal to the key and the list position.
        /// </summary>
        Dictionary<int, List<Card>> cardItem = new Dictionary<int, List<Card>>();
        
        /// <summary>
        /// Index values parallel to cardItem, position for position, and the part of the board that
        /// gets saved. Any add or remove in one list has to be mirrored in the other at the same
        /// position.
        /// </summary>
        Dictionary<int,List<int>> cardINum=new Dictionary<int, List<int>>();
        public Transform Main;
        public Transform Down;
        /// <summary>
        /// Index values of the two Down cards: element 0 is the waiting card at x -63 and element 1
        /// is the current card at x 50. A zero in either slot, as OnRestart writes, makes CreatCard
        /// draw a fresh random pair instead of restoring the saved one.
        /// </summary>
        int[] _domNum = new int[2] {1, 1};
        /// <summary>
        /// The card being dragged: the last card CreatCard creates, or the waiting card
        /// CreatCardInDown promotes.
        /// </summary>
        Card _curCard;
        /// <summary>
        /// Anchored position of column 0, row 0; columns step 180 units right and rows step 68
        /// units down.
        /// </summary>
        private Vector3 InitPos = new Vector3(-270, 338, 0);
        private Canvas _canvas;
        public RectTransform Canvas;

        public Card MaskCard;
        List<Card> cards0=new List<Card>();
        List<Card> cards1 = new List<Card>();
        List<Card> cards2 = new List<Card>();
        List<Card> cards3 = new List<Card>();

        /// <summary>
        /// Parents of the four columns, indexed by column number; Init and OnPointerUp index it
        /// directly, so it needs four entries.
        /// </summary>
        public List<Transform> CardTrs = new List<Transform>();

        //图片系数
        private float _coefficient = 1f;
        /// <summary>
        /// Running counter used only to name Down cards card1, card2 and so on.
        /// </summary>
        private int _index = 1;
        /// <summary>
        /// Sets the singleton, takes the canvas from the UI manager's view and builds the board
        /// through Init. It then fills two effect pools, 5 burst objects for LoaddIssipateAni and
        /// 10 cut objects for LoadSorciorAni.
        /// </summary>
        void Awake() {
            Instance = this;
            _canvas = GameController.Instance.UiMgrBind.View.GetComponent<Canvas>();
            Canvas = _canvas.GetComponent<RectTransform>();
            Init();
            IsStart = true;
            _ItemCardMgr = GameController.Instance.CardController.ItemCardMgr;
            ResourcesDatabase.Load("effect/Burst.prefab", (obj) => {
                SingBase<PoolMgr>.Instance.InitPool(PoolType.brust, obj as GameObject,5);
            });
            ResourcesDatabase.Load("effect/CutCard.prefab", (obj) => {
                SingBase<PoolMgr>.Instance.InitPool(PoolType.cutCard, obj as GameObject,10);
            });
        }

        /// <summary>
        /// When false, CheckIsCanDrag refuses every drag.
        /// </summary>
        public bool IsStart = true;
        /// <summary>
        /// Key under which Save stores _domNum; CreatCard reads it back.
        /// </summary>
        private string creatCardDatekey = "creatCardDatekey";

        //是否放下
        private bool _isPutDown;

        /// <summary>
        /// True from an accepted OnPointerDown until the next OnPointerUp.
        /// </summary>
        public bool IsPutDown {
            get { return _isPutDown; }
        }

        //放下一般不能点击道具
        private int putDown = 1;
        /// <summary>
        /// putDown is set to 1 on an accepted press, 2 while OnDrag has a column end under the
        /// card, and 0 on release; OnPointerDown ignores presses while it is 2. Every left press is
        /// also passed to the scissor check.
        /// </summary>
        private void Update() {
            if (Input.GetMouseButtonDown(0)) {
                UsetSociorItem();
            }
        }

        /// <summary>
        /// True when at least one column holds more than its base card, meaning two or more
        /// entries; it reads all four columns.
        /// </summary>
        public bool IsCanUseItem() {
            for (int i = 0; i < 4; i++) {
                if (cardItem[i].Count >= 2) {
                    return true;
                }
            }

            return false;
        }

        public Card GetCurCard {
            get { return _curCard; }
        }

        /// <summary>
        /// Blocks a second cut while one is animating or merging. UsetSociorItem sets it; it is
        /// cleared by UseSociorItemShow's base-card guard, by ComPoundIndex when it settles, or by
        /// StartuserItemSorcor.
        /// </summary>
        private bool IsUserItemSccior=false;

        public void StartuserItemSorcor() {
            IsUserItemSccior = false;
        }

        /// <summary>
        /// Acts only while the item manager reports an item in use whose Id is 3. It raycasts the
        /// pointer, and if the first hit carries a Card that is not a base card, it locks further
        /// cuts, shakes, plays the cut sound, hides the card and plays the cut effect. The card
        /// stays in both lists until IEUseSociorItem removes it a second later.
        /// </summary>
        private void UsetSociorItem() {
            if (IsUserItemSccior) return;
            if (_ItemCardMgr.IsUsingItem() && _ItemCardMgr.GetCurItem() != null && _ItemCardMgr.GetCurItem().Id == 3) {
                GameObject go = GetOverUI(_canvas.gameObject);
                if (go != null) {
                    Card curCard = go.GetComponent<Card>();
                    // Index 0 marks a column's base card at row 0, which can't be cut.
                    if (curCard != null && curCard.Index != 0) {
                        IsUserItemSccior = true;
                        GameController.Instance.SetMgr.ShortShake();
                        AudiosCardMgr.Instance().PlaySound(SoundName.cut);
                        UIUtility.Setactive(curCard.gameObject,false);
                        LoadSorciorAni(curCard);
                        StartCoroutine(IEUseSociorItem(curCard));
                    }
                }
            }
        }

        /// <summary>
        /// Waits one second for the cut effect, removes the card, then takes one use off the
        /// ScissorItem's Times and refreshes the counter display.
        /// </summary>
        IEnumerator IEUseSociorItem(Card card) {
            yield return new WaitForSeconds(1f);
            UseSociorItemShow(card);
            _ItemCardMgr.GetItemType(ItemType.ScissorItem).Times--;
            UICardMainView.Instance.UpdateScissorCount();
        }

        /// <summary>
        /// Places a pooled cut effect at half scale on the card's world position and passes the
        /// card to CutCard.SetColor.
        /// </summary>
        private void LoadSorciorAni(Card card) {
            var go = SingBase<PoolMgr>.Instance.GetPoolObj(PoolType.cutCard,true);
            go.transform.localScale=Vector3.one*0.5f;
            go.transform.position = card.transform.position;
            CutCard cutCard=go.GetComponent<CutCard>();
            cutCard.SetColor(card);
        }
       
        /// <summary>
        /// Removes the cut card from row IntY of column IntX in both lists and closes the item UI.
        /// Every card below it then slides up one 68-unit row, staggered by 0.02 s per position.
        /// All the callbacks share one counter that starts at indexY and is bumped after each
        /// check, so only the callback that sees it equal to the last position starts ComPoundIndex
        /// at the vacated row.
        /// </summary>
        private void UseSociorItemShow(Card card) {
            if (card.Index == 0) {
                IsUserItemSccior = false;
                return;
            }
            int indexX = card.IntX;
            int indexY = card.IntY;
            // IntY must equal the card's list position here, otherwise the two lists fall out of
            // step.
            cardINum[indexX].RemoveAt(indexY);
            cardItem[indexX].RemoveAt(indexY);
            UIUtility.Setactive(card.gameObject, false);
            Destroy(card.gameObject);
            _ItemCardMgr.SetCurItem(null);
            _ItemCardMgr.CloseUseItem();
            UICardMainView.Instance.CloseBg();
            _ItemCardMgr.StartUseItem();
            UIMgr.TryGetInstance<UIUseItemView>().OnClose();
            // If the cut card was the last one in its column, nothing moves and no merge starts.
            if (indexY <= cardItem[indexX].Count - 1) {
                int index = indexY;
                for (int i = indexY; i < cardItem[indexX].Count; i++) {
                    Vector3 pos = cardItem[indexX][i].RectTransform.anchoredPosition3D;
                    cardItem[indexX][i].IntY--;
                    // Example: after the removal a column has six entries and indexY is 3. Cards
                    // 3, 4 and 5 move and their callbacks see index 3, 4 and 5; the third one
                    // matches Count - 1 = 5 and starts the merge.
                    cardItem[indexX][i].Move(new Vector3(pos.x, pos.y + 68, 0), i * 0.02f, () => {
                        if (index == cardItem[indexX].Count - 1) {
                            StartCoroutine(ComPoundIndex(indexX, indexY));
                        }
                        index++;
                    });
                }
            }
        }
        public IEnumerator Compaoundlef(float time, int index,int indexY) {
            yield return new WaitForSeconds(time);
            
        }
        /// <summary>
        /// Merges upward from row indexY after a cut. The card at top is compared with the one
        /// directly above it, newCard. On equal values, or when top is the wildcard -1, top takes
        /// newCard's value plus one, moves into newCard's slot, and newCard is removed in the move
        /// callback, while the cards below shift up a row. Each merge lowers both positions by one,
        /// so the merged card is then compared with the next card up; unlike ComPound, the value is
        /// not capped at 11 here.
        /// </summary>
        public IEnumerator ComPoundIndex(int index,int indexY) {
            List<Card> cards = cardItem[index];
            int compoundCount=0;
            int sorce=0;

            bool isCompand = true;
            // This only delays one frame; execution continues into the loop afterwards.
            if (indexY >= cards.Count) {
                yield return null;
            }
            while (cards.Count > 2&&isCompand) {
                //index代表上一个格子,Count-1表示收回的卡片 让后添加的卡片处在收回卡片的上面
                /**
                 * 
                 * 1
                 * 1  加相等的数字都是在最后新添加的卡片的下面
                 * 2
                 * 
                 */
                int top = indexY - compoundCount;
                //新添加的卡片
                int newCard = indexY - 1 - compoundCount;
                  
                // Example: rows 1 to 4 hold 5, 3, 3, 2 and indexY is 3. Rows 3 and 2 are both 3,
                // so row 3 becomes 4 and moves into row 2, row 4 shifts up, and compoundCount
                // becomes 1. The next pass compares row 2 (4) with row 1 (5) and stops.
                if ( cards[top].Index == cards[newCard].Index||cards[top].Index==-1) {
                    sorce = cards[newCard].Index + 1;
                    cards[top].Index = cards[newCard].Index + 1;
                    cardINum[index][top] = cards[top].Index;
                    Vector3 pos = cards[newCard].RectTransform.anchoredPosition3D;
                    // compoundCount now counts the merges done; onCompaound keeps the value from
                    // before the increment.
                    int onCompaound = compoundCount++;
                    Card topCard = cards[top];
                    Card removedCard = cards[newCard];
                    // The merged card moves up one row, so its IntY drops now; the matching list
                    // removal happens in the UpdateMove callback.
                    cards[top].IntY--;
                    topCard.UpdateMove(pos, () => {
                        topCard.UpdateNumAndimage();
                        topCard.CompandAni();
                        cardINum[index].RemoveAt(newCard);
                        UIUtility.Setactive(removedCard.gameObject, false);
                        Destroy(removedCard.gameObject);
                        cardItem[index].RemoveAt(newCard);
                    });
                    // Cards below the merged one move up 68 units and one row at once, before the
                    // callback removes newCard from the lists, so top + 1 is still the card
                    // directly below.
                    for (int i = top + 1; i < cards.Count; i++) {
                        cards[i].IntY--;
                        var vector3 = cards[i].RectTransform.anchoredPosition3D + new Vector3(0, 68, 0);
                        cards[i].Move(vector3,null);
                    }
                    if (compoundCount >= 2) {
                        UICardCombView.Show(compoundCount, pos);
                    }
                    GameController.Instance.CardController.PayComboSound(compoundCount);
                    // The next pass indexes the shrunken list, which only shrinks once the
                    // UpdateMove callback has run its RemoveAt calls.
                    yield return new WaitForSeconds(0.21f);
                }
                else {
                    //等待结束  放几张牌计算几次
                    
                    yield return null;
                    isCompand = false;
                    _isCompounding = false;
                    // Score is the ball value of the last merged Index times the number of merges.
                    // For example, two merges ending at Index 5 add twice GetObjectBallNum(5);
                    // with no merge both factors are 0.
                    GameController.Instance.CardController.AddSorce((int) Utility.GetObjectBallNum(sorce)* compoundCount);
                    if (sorce == 11) {
                        // indexY - compoundCount is the row the last merged card moved into.
                        CompoundNum2048Ani(cards[indexY - compoundCount].transform, sorce);
                    }
                    else {
                        GameController.Instance.CardController.UpdateTagetNum(sorce);
                    }

                    // Scanning continues one row below the last merged card; with no merge that is
                    // indexY + 1, so the column is checked pair by pair downward, each step in a
                    // new coroutine.
                    indexY = indexY - compoundCount + 1;
                    if (indexY >= 0 && indexY < cardItem[index].Count) {
                        StartCoroutine(ComPoundIndex(index, indexY));
                    }
                    IsUserItemSccior = false;
                }
            }
            // Settles when the loop ended because the column has two entries or fewer, repeating
            // the score, target and follow-up steps of the mismatch branch.
            if (cards.Count <= 2) {
                yield return null;
                _isCompounding = false;
                GameController.Instance.CardController.AddSorce((int) Utility.GetObjectBallNum(sorce)* compoundCount);
                if (sorce == 11) {
                    CompoundNum2048Ani(cards[indexY - compoundCount].transform, sorce);
                }
                else {
                    GameController.Instance.CardController.UpdateTagetNum(sorce);
                }
                
                indexY = indexY - compoundCount + 1;
                if (indexY >= 0 && indexY < cardItem[index].Count) {
                    StartCoroutine(ComPoundIndex(index, indexY));
                }
                IsUserItemSccior = false;
            }
        }

        /// <summary>
        /// Raycasts the mouse position through the given canvas's GraphicRaycaster and returns the
        /// GameObject of the first result, or null when nothing is hit; the canvas needs that
        /// component.
        /// </summary>
        public GameObject GetOverUI(GameObject canvas) {
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.position = Input.mousePosition;
            GraphicRaycaster gr = canvas.GetComponent<GraphicRaycaster>();
            List<RaycastResult> results = new List<RaycastResult>();
            gr.Raycast(data, results);
            if (results.Count != 0) {
                return results[0].gameObject;
            }

            return null;
        }
        /// <summary>
        /// Rebuilds the columns from the saved values, or creates four bare base cards when no save
        /// exists. It then creates the Down cards and scales the drag lift by the screen's aspect
        /// ratio.
        /// </summary>
        public void Init() {
           
            // With a save, cardINum is filled by list position. Columns already present keep their
            // in-memory list, as after OnRestart, which trims the lists before calling Init.
            if (ObscuredPrefs.HasKey(CardDatekey)) {
                var json = ObscuredPrefs.GetString(CardDatekey);
                var readJson = JsonMapper.ToObject<List<List<int>>>(json);
                for (int i = 0; i < readJson.Count; i++) {
                    if (!cardINum.ContainsKey(i)) {
                        cardINum.Add(i,readJson[i]);
                    }
                }

                // Creates one card per saved value in each of the four columns, so cardINum must
                // hold at least four lists by now.
                ResourcesDatabase.Load("ui/prefabs/card/CardNum.prefab", (obj) => {
                    for (int i = 0; i < 4; i++) {
                        List<Card> list = new List<Card>();
                        
                        for (int j = 0; j < cardINum[i].Count; j++) {
                            GameObject go = Instantiate(obj) as GameObject;
                            // The product is computed first and then concatenated, so column 2,
                            // row 3 is named Card83.
                            go.name = "Card" + i * 4 + j;
                            go.transform.SetParent(CardTrs[i]);
                            go.transform.localScale = Vector3.one;
                            Card card = go.transform.GetComponent<Card>();
                            card.Index = cardINum[i][j];
                            card.IntX = i;
                            card.IntY = j;
                            card.UpdateNumAndimage();
                            card.SetMainCard();
                            // Rows 0 and 1 share the column's top y because the base card sits
                            // under the first played card. A row j above 1 goes 68 * (j - 1)
                            // lower; for example, column 3, row 4 sits 540 units right of and 204
                            // units below InitPos.
                            card.RectTransform.anchoredPosition3D = InitPos + new Vector3(180 * i, -68 * (j == 0 ? 0 : j - 1), 0);
                            list.Add(card);
                        }
                        if (cardItem.ContainsKey(i)) {
                            cardItem[i] = (list);
                        }
                        else {
                            cardItem.Add(i, list);
                        }
                    }
                });
            }
            else {
                 // With no save, each column gets only its base card. Add requires that neither
                 // dictionary already has the column.
                 ResourcesDatabase.Load("ui/prefabs/card/CardNum.prefab", (obj) => {
                    for (int i = 0; i < 4; i++) {
                        GameObject go = Instantiate(obj) as GameObject;
                        go.name = "Card" + i;
                        go.transform.SetParent(CardTrs[i]);
                        go.transform.localScale = Vector3.one;
                        Card card = go.transform.GetComponent<Card>();
                        card.Index = 0;
                        card.IntX = i;
                        card.IntY = 0;
                        card.UpdateNumAndimage();
                        card.SetMainCard();
                        card.RectTransform.anchoredPosition3D = InitPos + new Vector3(180 * i, 0, 0);
                        List<Card> list = new List<Card>();
                        List<int> list2 = new List<int>();
                        list2.Add(card.Index);
                        list.Add(card);
                        cardItem.Add(i, list);
                        cardINum.Add(i,list2);
                        
                    }
                });
            }
            CreatCard();
            // Multiplies _coefficient by the display's width-to-height ratio divided by
            // 0.562218904; for example, a 1080 by 1920 display (0.5625) gives about 1.0005.
            float float_9 =  (float)Screen.currentResolution.width / Screen.currentResolution.height;
            float float_16 = 0.562218904f;
            _coefficient *= float_9 / float_16;

        }

        /// <summary>
        /// Writes the column value lists in dictionary enumeration order, which Init reads back as
        /// columns 0 to 3, and the two Down values.
        /// </summary>
        public void Save() {
            ObscuredPrefs.SetString(CardDatekey,JsonMapper.ToJson(cardINum.Values.ToList()));
            ObscuredPrefs.SetString(creatCardDatekey,JsonMapper.ToJson(_domNum));
        }

        /// <summary>
        /// Creates the two Down cards unless Down already has two children. Both start at x -63;
        /// the second slides to x 50 and, being created last, becomes _curCard. Values come from
        /// the saved _domNum, or are random (and written into _domNum) when no save exists or a
        /// slot was zeroed; the loss check then runs for the new current card.
        /// </summary>
        private void CreatCard() {
            if (Down.childCount == 2) return;
            if (ObscuredPrefs.HasKey(creatCardDatekey)) {
                var readJson =
                    JsonMapper.ToObject<int[]>(ObscuredPrefs.GetString(creatCardDatekey));
                _domNum = readJson;
                // A zeroed slot discards the saved pair, and both cards are redrawn.
                if (_domNum[0] == 0 || _domNum[1] == 0) {
                    ResourcesDatabase.Load("ui/prefabs/card/CardNum.prefab", (obj) => {
                        for (int i = 0; i < 2; i++) {
                            GameObject go = Instantiate(obj) as GameObject;
                            go.transform.SetParent(Down);
                            go.transform.localScale = Vector3.one * 0.8f;
                            Card card = go.transform.GetComponent<Card>();
                            card.Index = RandomNum();
                            card.UpdateNumAndimage();
                            card.RectTransform.anchoredPosition3D = new Vector3(-63, -496L, 0);
                            // -63 + 113 * i puts card 1 at x 50, the current card's slot, while
                            // card 0 stays at x -63 as the waiting card.
                            Vector3 vector3 = new Vector3(-63 + 113 * i, -496, 0);
                            if (i != 0) {
                                card.CreatMove(vector3, null);
                            }
                            _curCard = card;
                            go.name = "card" + _index;
                            _index++;
                            _domNum[i] = card.Index;
                        }

                        if (CheckFail()) {
                            StartCoroutine(FailAni());
                        }
                    });
                }
                else {
                    ResourcesDatabase.Load("ui/prefabs/card/CardNum.prefab", (obj) => {
                        for (int i = 0; i < 2; i++) {
                            GameObject go = Instantiate(obj) as GameObject;
                            go.transform.SetParent(Down);
                            go.transform.localScale = Vector3.one * 0.8f;
                            Card card = go.transform.GetComponent<Card>();
                            card.Index = _domNum[i];
                            card.UpdateNumAndimage();
                            card.RectTransform.anchoredPosition3D = new Vector3(-63, -496L, 0);
                            Vector3 vector3 = new Vector3(-63 + 113 * i, -496, 0);
                            if (i != 0) {
                                card.CreatMove(vector3, null);
                            }
                            _curCard = card;
                            go.name = "card" + _index;
                            _index++;
                        }

                        if (CheckFail()) {
                            StartCoroutine(FailAni());
                        }
                    });
                }
            }
            else {
                ResourcesDatabase.Load("ui/prefabs/card/CardNum.prefab", (obj) => {
                    for (int i = 0; i < 2; i++) {
                        GameObject go = Instantiate(obj) as GameObject;
                        go.transform.SetParent(Down);
                        go.transform.localScale = Vector3.one * 0.8f;
                        Card card = go.transform.GetComponent<Card>();
                        card.Index = RandomNum();
                        card.UpdateNumAndimage();
                        card.RectTransform.anchoredPosition3D = new Vector3(-63, -496L, 0);
                        Vector3 vector3 = new Vector3(-63 + 113 * i, -496, 0);
                        if (i != 0) {
                            card.CreatMove(vector3, null);
                        }
                        _curCard = card;
                        go.name = "card" + _index;
                        _index++;
                        _domNum[i] = card.Index;
                    }
                    if (CheckFail()) {
                        StartCoroutine(FailAni());
                    }
                });
            }
        }
        /// <summary>
        /// Gives a new card its Index: Utility.RandomIndex receives six weights summing to 100, and
        /// its result is shifted up by one.
        /// </summary>
        private int RandomNum() {
          int[] numbers = {10, 10, 20, 20, 20, 20};
          return Utility.RandomIndex(numbers, 100)+1;
        }
        /// <summary>
        /// Returns each column's last card in column order; for a column with no played cards that
        /// is the base card, so a drop on an empty column targets it.
        /// </summary>
        public List<Card> GetEndCards() {
            List<Card> cards = new List<Card>();
            for (int i = 0; i < 4; i++) {
                cards.Add(cardItem[i][cardItem[i].Count - 1]);
            }
            return cards;
        }

        /// <summary>
        /// A missing or wildcard current card is never a loss, since the wildcard can merge onto
        /// any played end card.
        /// </summary>
        public bool CheckFail() {
            if (_curCard == null) {
                return false;
            }
            if (_curCard.Index == -1) return false;
            return Checkfail(_curCard.Index);

        }
        /// <summary>
        /// A loss needs all four columns to hold nine or more cards with none of their ninth cards
        /// (position 8) equal to indexNum. For example, a current 4 against full columns ending 3,
        /// 5, 6, 2 brings count to 4; any column with fewer than nine cards keeps count below 4.
        /// </summary>
        private bool Checkfail(int indexNum) {
            int count=0;
            for (int i = 0; i < 4; i++) {
                if (cardItem[i].Count>=9&&indexNum!=cardItem[i][8].Index) {
                    count++;
                }
            }
            if (count>=4) {
                return true;
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// Appends the card as column x's new end, setting IntY to the old count so it equals the
        /// list position, and mirrors its Index into cardINum.
        /// </summary>
        public void AddMainCard(Card card, int x) {
            card.IntX = x;
            card.IntY = cardItem[x].Count;
            cardItem[x].Add(card);
            cardINum[x].Add(card.Index);
        }

        /// <summary>
        /// Grows MaskCard horizontally from 0 to 0.8 over 0.1 s at a fixed 0.8 height.
        /// </summary>
        private void CreatMaskAni() {
            MaskCard.transform.localScale = new Vector3(0,0.8f,1);
            var seq = DOTween.Sequence();
            seq.Append(MaskCard.transform.DOScaleX(0.8f, 0.1f));
        }
        /// <summary>
        /// Draws one card after the current card leaves Down. The new card is appended while the
        /// waiting card is still child 0; that waiting card slides to x 50 and becomes _curCard,
        /// then the new card is moved to child 0 at x -63. _domNum is set to the new waiting and
        /// current values, and a loss is checked for the promoted card.
        /// </summary>
        private void CreatCardInDown() {
            ResourcesDatabase.Load("ui/prefabs/card/CardNum.prefab", (obj) => {
                GameObject go = Instantiate(obj) as GameObject;
                go.transform.SetParent(Down);
                go.transform.localScale = Vector3.one * 0.8f;
                Card card = go.transform.GetComponent<Card>();
                card.Index = RandomNum();
                card.UpdateNumAndimage();
                card.RectTransform.anchoredPosition3D = new Vector3(-63, -496L, 0);
                Vector3 vector33 = new Vector3(50, -496, 0);
                Down.GetChild(0).GetComponent<Card>().CreatMove(vector33, null);
                CreatMaskAni();
                _curCard = Down.GetChild(0).GetComponent<Card>();
                go.name = "card" + _index;
                go.transform.SetAsFirstSibling();
                _index++;
                _domNum[0] = card.Index;
                _domNum[1] = _curCard.Index;

                if (Checkfail(_curCard.Index)) {
                    StartCoroutine(FailAni());
                }
            });
                 
            
        }

        //查询是否相接触矩阵 得到最近的牌
        public Card CheckInRectCarsIn() {
            // Collects the end cards whose rect the current card overlaps according to
            // CheckPointIntRect, returning null if none. Each later candidate's distance is
            // compared with the first candidate's, and index ends on the last one found closer
            // than it.
            var endCards = GetEndCards();
            List<Card> temp = new List<Card>();
            for (int i = 0; i < endCards.Count; i++) {
                var rect = endCards[i].GetCurRect();
                if (_curCard.CheckPointIntRect(rect)) {
                    temp.Add(endCards[i]);
                }
            }
            if (temp.Count == 0) {
                return null;
            }
            float min = Vector3.Distance(temp[0].transform.position, _curCard.transform.position);

            int index = 0;
            for (int i = 1; i < temp.Count; i++) {
                if (min > Vector3.Distance(temp[i].transform.position, _curCard.transform.position)) {
                    index = i;
                }
            }

            return temp[index];
        }

        public void CloseEndCardMask() {
            var endCards = GetEndCards();
            for (int i = 0; i < endCards.Count; i++) {
                endCards[i].CloseMask();
            }
        }
        /// <summary>
        /// Closes the highlight on every end card except the one in the given card's column,
        /// leaving the hovered target lit.
        /// </summary>
        public void CloseEndCardMask(Card card) {
            var endCards = GetEndCards();
            for (int i = 0; i < endCards.Count; i++) {
                if (endCards[i].IntX != card.IntX) {
                    endCards[i].CloseMask();
                }
            }
        }
        public void CloseAllEndCardMask() {
            var endCards = GetEndCards();
            for (int i = 0; i < endCards.Count; i++) {
                endCards[i].CloseMask();
            }
        }

        public void FailShowAni() {
            StartCoroutine(FailAni());
        }
        /// <summary>
        /// Plays Card.FailAni row by row for rows 1 to 8 across all four columns, 0.1 s apart, then
        /// the loss sound and the fail view with the history and current scores. It indexes row 8
        /// of every column, which CheckFail only reports when every column holds nine cards.
        /// </summary>
        public IEnumerator FailAni() {
            yield return new WaitForSeconds(0.2f);
            for (int i  = 1; i < 9; i++) {
                for (int j = 0; j < 4; j++) {
                    cardItem[j][i].FailAni();
                }
                yield return new WaitForSeconds(0.1f);
            }
           
             yield return new WaitForSeconds(0.8f);
            AudiosMgr.Instance().PlaySound(SoundName.lose);
            UIFailView.Show(GameController.Instance.CardController.CardHistorySorce.ToString(), GameController.Instance.CardController.CardSorce.ToString(),UICardMainView.Instance);

        }

        /// <summary>
        /// A drag needs the game started, no merge running, the current card still in Down rather
        /// than on the board, no item in use, the 2048 overlay hidden, and no loss.
        /// </summary>
        private bool CheckIsCanDrag() {
            if (!IsStart) return false;
            if (_isCompounding) return false;
            if (_curCard.IsMain) return false;
            if (_ItemCardMgr.IsUsingItem()) return false;
            if (Bg2048.gameObject.activeSelf) return false;
            if (CheckFail()) return false;
            return true;
        }

        public GameObject Bg2048;
        private bool _isCompounding;
        /// <summary>
        /// Accepts one press per release. The screen point is converted to canvas-local coordinates
        /// with the canvas camera. If it falls inside the current card's put-down rect, the card
        /// jumps to that point, lifted by 110 times _coefficient, and becomes controlled; otherwise
        /// control is cleared.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData) {
            if (putDown == 2) return;
            if (!CheckIsCanDrag()) return;
            if (_isPutDown) return;
            if (_curCard.Iscontrol) return;
            Vector2 position = eventData.position;
            _isPutDown = true;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                Canvas, position,Canvas.GetComponent<Canvas>().worldCamera,
                out  var pos);
            if (_curCard.CheckPointIntRect(_curCard.GetCurPutDownRect(), pos)) {
                putDown = 1;
                // Example: with _coefficient 1, a press at local (0, -400) moves the card to (0,
                // -290), above the finger.
                var target = pos + new Vector2(0, 110 * _coefficient);
                _curCard.Move(new Vector3( target.x,  target.y, 0), null);
                _curCard.Iscontrol = true;
            }
            else {
                _curCard.Iscontrol = false;
            }

        }

        /// <summary>
        /// Follows the pointer with the same lift, then lights the end card CheckInRectCarsIn
        /// returns and closes the other highlights. With no end card under it, the recycle mask
        /// shows only while the card overlaps UICardMainView's rect.
        /// </summary>
        public void OnDrag(PointerEventData eventData) {
            if (!CheckIsCanDrag()) return;
            if (!_curCard.Iscontrol) return;
            Vector2 position = eventData.position;
            
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                Canvas, position,Canvas.GetComponent<Canvas>().worldCamera,
                out var pos);
            var target = pos + new Vector2(0, 110*_coefficient);
            _curCard.Move(new Vector3( target.x,  target.y, 0), null);
            var go = CheckInRectCarsIn();
            
            if (go != null) {
                // putDown 2 makes OnPointerDown ignore new presses until OnPointerUp resets it.
                putDown = 2;
                go.ShowMask();
                CloseEndCardMask(go);
                UICardMainView.Instance.CloseeRecycleMask();
            }
            else {
                if (_curCard.CheckPointIntRect(UICardMainView.Instance.GetCurRect())) {
                    UICardMainView.Instance.ShowRecycleMask();
                }
                else {
                    UICardMainView.Instance.CloseeRecycleMask();
                }
                CloseEndCardMask();
            }
        }

        /// <summary>
        /// Decides the drop in order: a merge on an equal or wildcard match, then a plain placement
        /// if the column has fewer than nine entries, then recycling or a return to x 50 in Down.
        /// Only the merge path sets _isCompounding, which blocks drags until ComPound settles; the
        /// placement path draws the next card at once.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData) {
            putDown = 0;
            _isPutDown = false;
            if (_curCard.IsMain) return;
            if (!_curCard.Iscontrol) return;
            var item = CheckInRectCarsIn();
            // IsCompound is false for a base card, so a drop on an empty column falls through to
            // placement.
            if (item != null&&IsCompound(item)) {
                 AudiosCardMgr.Instance().PlaySound(SoundName.card);
                int index = item.IntX;
                item.CloseMask();
                _curCard.transform.SetParent(CardTrs[index]);
                // The card lands one row below the end card, except on a base card, whose row-1
                // slot shares its y.
                Vector3 vector33 = new Vector3(item.RectTransform.anchoredPosition3D.x,
                    item.RectTransform.anchoredPosition3D.y+(item.Index==0?0:-68), 0);
                _curCard.SetMainCard();
                _curCard.Iscontrol = false;
                Card cardTemp = _curCard;
                 _isCompounding = true;
                // AddMainCard runs only after the move ends, so ComPound sees the dropped card as
                // the column's last entry.
                cardTemp.MoveMain(vector33, () => {
                    AddMainCard(cardTemp, index);
                    StartCoroutine(ComPound(index));
                });

            }
            else if(item!=null&&IsCanPlace(item)) {
                //桌上无可合成的卡片
                if (item.Index == 0 && _curCard.Index == -1) {
                    // A wildcard can't go on a column with no played cards: the tip shows and the
                    // card returns to x 50 in Down without being placed.
                    SingBase<TipsMgr>.Instance.ShowTip("这里没有可合成的牌", 2f, 90);
                    UICardMainView.Instance.CloseeRecycleMask();
                     _curCard.Iscontrol = true;
                     _curCard.transform.SetParent(Down);
                     Vector3 vector3 = new Vector3(50, -496, 0);
                     _curCard.Move(vector3,null);
                     CloseAllEndCardMask();
                     _curCard.Iscontrol = false;
                     return;
                }
                AudiosCardMgr.Instance().PlaySound(SoundName.card);
                item.CloseMask();
                _curCard.transform.SetParent(CardTrs[item.IntX]);
                Vector3 vector33 = new Vector3(item.RectTransform.anchoredPosition3D.x,
                    item.RectTransform.anchoredPosition3D.y+(item.Index==0?0:-68), 0);
                _curCard.SetMainCard();
                _curCard.Iscontrol = false;
                // Unlike the merge path, placement adds the card to the lists before its move
                // animation.
                AddMainCard(_curCard, item.IntX);
                _curCard.MoveMain(vector33,null);
                CreatCardInDown();
            }
            else {
                if (item != null) {
                    item.CloseMask();
                }
                // Over the recycle area the card is handed to UICardMainView.UseRecycleCard;
                // elsewhere it goes back to Down.
                if (_curCard.CheckPointIntRect(UICardMainView.Instance.GetCurRect())) {
                    UICardMainView.Instance.UseRecycleCard();
                }
                else {
                    UICardMainView.Instance.CloseeRecycleMask();
                    _curCard.Iscontrol = true;
                    _curCard.transform.SetParent(Down);
                    Vector3 vector3 = new Vector3(50, -496, 0);
                    _curCard.Move(vector3,null);
                }
            }
            CloseAllEndCardMask();
            _curCard.Iscontrol = false;

        }
        /// <summary>
        /// Sends the current card back to its x 50 slot in Down and clears the recycle mask, the
        /// same steps OnPointerUp takes for a drop outside any target.
        /// </summary>
        public void ReturnOriginalLocation() {
            UICardMainView.Instance.CloseeRecycleMask();
            _curCard.Iscontrol = true;
            _curCard.transform.SetParent(Down);
            Vector3 vector3 = new Vector3(50, -496, 0);
            _curCard.Move(vector3, null);
            _curCard.Iscontrol = false;
        }
        /// <summary>
        /// Destroys the current card and draws its replacement; the waiting card becomes current.
        /// </summary>
        public void UserRecycleDestoryCard() {
            Destroy(_curCard.gameObject);
            CreatCardInDown();
        }
        
        private ItemCardMgr _ItemCardMgr;
        //是否能放置 
        //返回true是放置卡牌 返回false是收回卡牌
        private bool IsCanPlace(Card card) {
            // Nine entries, the base card plus eight, fill a column; the tip shows and OnPointerUp
            // falls back to recycling or returning.
            if (cardItem[card.IntX].Count >= 9) {
                SingBase<TipsMgr>.Instance.ShowTip("这里没有空余的位置了", 2f, 90);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Merges from the bottom of the column after a drop. While the column has more than two
        /// entries, the last card is compared with the one above it; on equal values or a wildcard
        /// last card it takes that value plus one, capped at 11, moves up and the upper card is
        /// removed. The base card is never compared because Count &gt; 2 keeps count2 at 1 or more.
        /// The summed score is added once when the chain ends, followed by the target update or
        /// 2048 animation and a new Down card.
        /// </summary>
        public IEnumerator ComPound(int index) {
            List<Card> cards = cardItem[index];
            int compoundCount = 0;
            int sorce = 0;
            int sorceSum=0;
            bool isCompand = true;
            while (cards.Count > 2&&isCompand) {
                int count = cards.Count - 1;
                int count2 = cards.Count - 2;
                // Example: a column holds base, 4, 3 and a 3 is dropped. The first pass makes the
                // end a 4 with sorceSum = ball(4) * 1; the second compares 4 with 4, makes 5 and
                // adds ball(5) * 2; then only base and 5 remain and the after-loop block settles.
                if (cards[count].Index == cards[count2].Index||cards[count].Index==-1) {
                    if (cards[count].Index == -1) {
                        AudiosCardMgr.Instance().PlaySound(SoundName.universal);
                    }
                    else {
                        GameController.Instance.CardController.PayComboSound(compoundCount + 1);
                    }

                    sorce = cards[count2].Index + 1;
                    if (sorce > 11) {
                        sorce = 11;
                    }
                    cards[count].Index=cards[count2].Index + 1 > 11 ? 11 : cards[count2].Index + 1;
                    cardINum[index][count] =  cards[count].Index;
                    Vector3 pos = cards[count2].RectTransform.anchoredPosition3D;
                    var num =(int) Utility.GetObjectBallNum(sorce);
                    // ++compoundCount makes the nth merge in a chain count n times its ball value.
                    sorceSum += num * ++compoundCount;
                    Card topCard = cards[count];
                    Card removedCard = cards[count2];
                    cards[count].IntY--;
                    topCard.UpdateMove(pos, () => {
                        topCard.UpdateNumAndimage();
                        topCard.CompandAni();
                        UIUtility.Setactive(removedCard.gameObject, false);
                        // The positions use cards.Count at callback time, the second-to-last
                        // entry, which is removedCard while nothing else has changed the column in
                        // between.
                        cardINum[index].RemoveAt(cards.Count - 2);
                        Destroy(removedCard.gameObject);
                        cardItem[index].RemoveAt(cards.Count - 2);
                    });
                    if (compoundCount >= 2) {
                        UICardCombView.Show(compoundCount, pos);
                    }
                    GameController.Instance.SetMgr.ShortShake();
                    // The next pass reads the last two entries afresh, and they only change once
                    // the callback has removed the merged card.
                    yield return new WaitForSeconds(0.21f);
                }
                else {
                    //等待结束    
                    yield return null;
                    isCompand = false;
                    _isCompounding = false;
                    GameController.Instance.CardController.AddSorce(sorceSum);

                    if (sorce == 11) {
                        // cards.Count - 1 is the merged end card.
                        CompoundNum2048Ani(cards[cards.Count - 1].transform, sorce);
                    }
                    else {
                        GameController.Instance.CardController.UpdateTagetNum(sorce);
                    }
                    CreatCardInDown();
                }
                
            }
            if (cards.Count <= 2) {
                yield return null;
                _isCompounding = false;
                GameController.Instance.CardController.AddSorce(sorceSum);
                if (sorce == 11) {
                    CompoundNum2048Ani(cards[cards.Count-1].transform, sorce);
                }
                else {
                    GameController.Instance.CardController.UpdateTagetNum(sorce);
                }
                CreatCardInDown();
            }
        }

        //纸质合成为2048动画
        private void CompoundNum2048Ani(Transform numCard2048, int sorce) {
            // Moves the card onto Bg2048, whose active state blocks dragging, animates it to the
            // centre at double size over 2 s and spins it at 2 s and 2.5 s. On completion the card
            // is removed from both lists at its IntX and IntY, the cards below move up a row, a
            // burst plays at its position, and the reward coroutine starts with the value.
            AudiosCardMgr.Instance().PlaySound(SoundName.winning);
            GameController.Instance.SetMgr.ShortShake();
            numCard2048.transform.SetParent(Bg2048.transform);
            UIUtility.Setactive(Bg2048.gameObject,true);
            var seq = DOTween.Sequence();
            seq.Append(numCard2048.transform.DOLocalMove(Vector3.zero, 2)).SetEase(Ease.InOutQuad);
            seq.Join(numCard2048.transform.DOScale(Vector3.one * 2, 2)).SetEase(Ease.InOutQuad);
            seq.Insert(2, numCard2048.transform.DOLocalRotate(new Vector3(0, -36000, 0), 0.5f)).SetEase(Ease.InOutQuad);
            seq.Insert(2.5f, numCard2048.transform.DOLocalRotate(new Vector3(0, -36000, 0), 0.5f)).SetEase(Ease.InOutQuad);
            seq.onComplete = () => {
                UIUtility.Setactive(numCard2048.gameObject, false);
                numCard2048.gameObject.AddComponent<Canvas>().sortingOrder = 3;
                int indexX = numCard2048.GetComponent<Card>().IntX;
                int indexY = numCard2048.GetComponent<Card>().IntY;
                
                cardINum[indexX].RemoveAt(indexY);
                cardItem[indexX].RemoveAt(indexY);
                // After a cut's merges the 11 can have cards below it: they move up a row.
                for (int i = indexY; i < cardItem[indexX].Count; i++) {
                    cardItem[indexX][i].IntY--;
                    cardItem[indexX][i].Move(cardItem[indexX][i].RectTransform.anchoredPosition3D + new Vector3(0, 68, 0), null);
                }

                Vector3 pos = numCard2048.transform.position;
                
                LoaddIssipateAni(pos);
                Destroy(numCard2048.gameObject);
                StartCoroutine(GameController.Instance.CardController.ShowRewardView(sorce));
            };
        }

        private void LoaddIssipateAni(Vector3 pos) {
            GameObject issipateGo = SingBase<PoolMgr>.Instance.GetPoolObj(PoolType.brust,true);
            issipateGo.transform.localScale = Vector3.one;
            issipateGo.transform.position = pos;
        }

        /// <summary>
        /// Turns the current card into the wildcard -1, which IsCompound and ComPound match against
        /// any played value.
        /// </summary>
        public void SetCurCardUniverCard() {
            _curCard.Index = -1;
            _curCard.UpdateNumAndimage();
        }

        /// <summary>
        /// Highest Index on the board excluding 11, never below 6; a board topping out at 4 returns
        /// 6, and one holding an 8 returns 8.
        /// </summary>
        public int GetMaxCard() {
            int max = 1;
            for (int i = 0; i < 4; i++) {
                for (int j = 0; j < cardItem[i].Count; j++) {
                    if (cardItem[i][j].Index > max && cardItem[i][j].Index != 11) {
                        max = cardItem[i][j].Index;
                    }
                }
            }

            if (max < 6) {
                return 6;
            }
            return max;
        }

        /// <summary>
        /// True for a drop on a played end card with the same Index, or whenever the current card
        /// is the wildcard; base cards never merge.
        /// </summary>
        private bool IsCompound(Card card) {
            if (card.Index == 0) {
                return false;
            }
            if (card.Index == _curCard.Index||_curCard.Index==-1) {
                return true;
            }
            return false;
        }
        public void OnEndDrag(PointerEventData eventData) {
        }

        /// <summary>
        /// Deletes every played card from both lists and the scene and clears Down. It then zeroes
        /// _domNum so CreatCard draws a fresh pair, saves that state, and rebuilds through Init.
        /// </summary>
        public void OnRestart() {
            for (int i = 0; i < 4; i++) {
                while (cardItem[i].Count>1) {
                    GameObject card1 = cardItem[i][1].gameObject;
                    cardItem[i].RemoveAt(1);
                    Destroy(card1);
                    cardINum[i].RemoveAt(1);
                }
            }
            Utility.RemoveAllChild(Down);
            _domNum[0] = 0;
            _domNum[1] = 0;
            Save();
            Init();
        }
    }
}
