/*
 * Runs a table-driven, step-by-step sequence on a board of four card columns. Each
 * NewGuidCardConfig row, read by _stepId from 1 upward, sets which button shows, how the board is
 * laid out, where the finger hint points and whether dragging is allowed. StartGuid builds the
 * columns and two waiting cards under Down: cardINum holds the numbers and cardItem the matching
 * Card objects. The pointer handlers let the player drop the current card on a column's last card,
 * and ComPound or ComPoundIndex then merge equal adjacent cards. Finished actions either advance
 * through NextGuid or deal a new card through CreatCardInDown, and after the last row StartGame
 * hands over to the main card view.
 */
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Card
{
    /// <summary>
    /// Its pointer interfaces fire only for presses that the EventSystem routes to this object,
    /// while item clicks are polled separately in Update.
    /// </summary>
    public class NewGuidCardMgr : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        /// <summary>
        /// Set in Start to the running component, so other scripts reach the manager through this
        /// field only after Start has run.
        /// </summary>
        public static NewGuidCardMgr Instance;

        /// <summary>
        /// Rows loaded in Init and read through GetSection(_stepId); its count marks the last step,
        /// which NextGuid checks.
        /// </summary>
        private TableT<NewGuidCardConfig> _newGuidCofig;

        /// <summary>
        /// Card objects of the four columns, keyed 0 to 3, with the newest card last; the last
        /// entry is the one a drop targets. Every add and removal is mirrored in cardINum, so
        /// cardINum[x][y] equals cardItem[x][y].Index, and each card's IntX and IntY hold its key
        /// and list index.
        /// </summary>
        private Dictionary<int, List<Card>> cardItem=new Dictionary<int, List<Card>>();

        /// <summary>
        /// Numbers per column, parsed by SwitchNum and kept in step with cardItem; CreatCardNum
        /// builds the cards from it, so it must be filled first.
        /// </summary>
        private Dictionary<int, List<int>> cardINum = new Dictionary<int, List<int>>();

        /// <summary>
        /// Numbers of the two waiting cards: slot 0 is the next card at x -63, slot 1 the current
        /// card at x 50. SwitchCreatNum fills it from config and CreatCardInDown rewrites it after
        /// each deal.
        /// </summary>
        private int[] _domNum=new int[2]{ 1,1};

        /// <summary>
        /// Column parents, indexed by the same key as cardItem and Card.IntX; at least four entries
        /// are needed.
        /// </summary>
        public List<Transform> CardTrs=new List<Transform>();

        public Transform Main;

        /// <summary>
        /// Parent of the waiting cards; CreatCardInDown relies on child 0 being the card next in
        /// line.
        /// </summary>
        public Transform Down;

        /// <summary>
        /// Local position of the first card of column 0; CreatCardNum offsets every other card from
        /// it.
        /// </summary>
        private Vector3 InitPos = new Vector3(-270f, 338f, 0);

        /// <summary>
        /// Running counter appended to the names of dealt cards.
        /// </summary>
        private int _index=1;

        /// <summary>
        /// The only card the player can drag; replaced on every deal. The pointer handlers
        /// dereference it, so they rely on SwitchCreatNum having set it.
        /// </summary>
        private Card _curCard;

        /// <summary>
        /// Overwritten in Start with the dialog canvas's RectTransform; pointer positions are
        /// converted into its local space.
        /// </summary>
        public RectTransform Canvas;
        private Canvas _canvas;

        /// <summary>
        /// Count of plain placements since the board was last rebuilt; StartGuid resets it when it
        /// builds a new board.
        /// </summary>
        private int _step;

        /// <summary>
        /// Screen height over a 1334-pixel reference, applied to the 110-unit lift that keeps the
        /// dragged card above the pointer; a 667-pixel screen gives 0.5 and a lift of 55.
        /// </summary>
        private float _coefficient = 1;

        /// <summary>
        /// GuidId of the board currently built; StartGuid rebuilds only when a row's GuidId
        /// differs. Starts at 0.
        /// </summary>
        private int _guidId;

        /// <summary>
        /// Current row id, starting at 1; NextGuid increments it and every config lookup uses it.
        /// </summary>
        int _stepId=1;

        private ItemCardMgr _ItemCardMgr;

        /// <summary>
        /// Set once an item click has been accepted, so further clicks are ignored; cleared when
        /// ComPoundIndex finishes or by StartuserItemSorcor.
        /// </summary>
        private bool IsUserItemSccior;
        /// <summary>
        /// True from a merge-drop until ComPound or ComPoundIndex stops; OnPointerDown and OnDrag
        /// return while it is set.
        /// </summary>
        private bool _isCompounding;

        /// <summary>
        /// Pointer state: 1 after a grab, 2 while a drag hovers over a column's last card, 0 after
        /// release. OnPointerDown is ignored while it is 2.
        /// </summary>
        private int putDown = 1;

        /// <summary>
        /// Card whose X scale CreatMaskAni animates after each deal.
        /// </summary>
        public Card MaskCard;
        /// <summary>
        /// Registers the instance and resolves its dependencies before Init and StartGuid, because
        /// StartGuid reads the table Init loads and the handlers use the canvas fields.
        /// </summary>
        public void Start()
        {
            Instance = this;
            _ItemCardMgr = GameController.Instance.CardController.ItemCardMgr;
            _canvas = GameController.Instance.UiMgrBind.Dialog.GetComponent<Canvas>();
            // Replaces any inspector value so the field always matches _canvas.
            Canvas = this._canvas.GetComponent<RectTransform>();
            Init();
            StartGuid(_stepId);
        }

        /// <summary>
        /// 初始化表格
        /// </summary>
        public void Init()
        {
            this._newGuidCofig = TableDatabase.Load<NewGuidCardConfig>("NewGuidCardConfig");
            // Multiplies rather than assigns, so calling Init a second time would scale the
            // coefficient again.
            _coefficient *= Screen.height / 1334f;
        }


        /// <summary>
        /// Polls the left button every frame so each press can be checked against the active item
        /// in UsetSociorItem.
        /// </summary>
        private void Update()
        {

            if (Input.GetMouseButtonDown(0))
            {
                UsetSociorItem();
            }
        }
        /// <summary>
        /// 开始新手引导
        /// </summary>
        /// <param name="id"></param>
        public void StartGuid(int id)
        {
            // A row with a new GuidId tears down and rebuilds the whole board; a row with the same
            // GuidId keeps the board and only moves the finger hint after one second.
            var config = _newGuidCofig.GetSection(id);
            //打开对应的按钮
            UICardGuidView.Instance.ShowBtn((ItemType)config.ItemId);
            if (_guidId!= config.GuidId)
            {
                _step = 0;
                // Teardown walks keys 0 to 3, so any built board has exactly those columns; on the
                // first call nothing exists and this is skipped.
                if (cardItem.Count > 0)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        for (int j = 0; j < cardItem[i].Count; j++)
                        {
                            Destroy(cardItem[i][j].gameObject);
                        }
                    }
                    cardItem.Clear();
                    cardINum.Clear();
                    // Zeroed here and refilled by SwitchCreatNum right after.
                    _domNum[0] = 0;
                    _domNum[1] = 0;
                }
                
                // SwitchNum must run before CreatCardNum, whose load callback reads cardINum for
                // keys 0 to 3.
                SwitchNum(config.MainNums);
                SwitchCreatNum(config.DownNums);
                CreatCardNum();
            }
            else if (_guidId == config.GuidId)
            {
                Debug.Log("&&&&&" + _step);
                 StartCoroutine(SetFingerPos(1));
            }
            // Stored after the comparison, so the next row is compared against this one.
            _guidId = config.GuidId;
        }

        public void NextGuid()
        {
            _stepId++;
            // Once _stepId passes the table count there is no row left, so the sequence ends
            // through StartGame instead of showing a hint.
            if (_stepId > _newGuidCofig.count)
            {
                //说明引导完成
                StartCoroutine(StartGame());
                return;
            }
            UICardGuidView.Instance.CloseLastGuid();
            StartCoroutine(IESatrtGuid());
        }

        public IEnumerator IESatrtGuid()
        {
            // The new row's text appears 0.3 s after the last hint closes, and the board updates
            // 0.7 s later, one second in all.
            yield return new WaitForSeconds(0.3f);
            UICardGuidView.Instance.UpdateDesText(_stepId);
            UICardGuidView.Instance.ShowNewGuid();
            yield return new WaitForSeconds(0.7f);
            StartGuid(_stepId);
        }

        public Vector3 GetEndPos(int step)
        {
            // Uses the current row's FingerPos, not the step argument.
            var config = _newGuidCofig.GetSection(_stepId);
            int[] pos = GetFingerPos(config.FingerPos);
            var oPos = cardItem[0][0].transform.localPosition;
            // The pair from FingerPos is column then row, relative to column 0's first card. With
            // "[2,3]": x + 180*2 = +360 and y - 68*(3-1) = -136. Rows 0 and 1 both map to offset
            // 0, matching CreatCardNum's layout. It reads cardItem[0][0], so the columns must
            // already be built.
            return new Vector3(oPos.x+ 360f/2* pos[0], oPos.y-136f/2* (pos[1]-1==-1?0: pos[1] - 1), 0);
        }


        public int GetCurCardIndex()
        {
            if (_curCard != null)
            {
                return _curCard.Index;
            }
            // Returns 1 when no card is current.
            return 1;
        }

        public void SetCurCardUniverCard()
        {
            // -1 is the wildcard value that IsCompound and ComPound accept as matching any number
            // other than 0.
            _curCard.Index = -1;
            _curCard.UpdateNumAndimage();
        }

        /// <summary>
        /// 获取需要拖拽的位置
        /// </summary>
        /// <param name="fingerPos"></param>
        /// <returns></returns>
        int[] GetFingerPos(string fingerPos)
        {
            // Null, empty and "Recycle" all yield [0,0], which GetEndPos turns into the position
            // of column 0's first card.
            if (string.IsNullOrEmpty(fingerPos))
                return new int[2];
            if (fingerPos == "Recycle")
                return new int[2];
            // Splitting "[1,2]" on brackets and comma gives "", "1", "2", "", so the numbers sit
            // at indices 1 and 2.
            var fingers = fingerPos.Split('[', ',', ']');
            return new int[2] { Convert.ToInt32(fingers[1]), Convert.ToInt32(fingers[2]) };
        }


        /// <summary>
        /// 切割剩余卡牌个数的字符
        /// </summary>
        /// <param name="nums"></param>
        void SwitchCreatNum(string nums)
        {
            // "[3,5]" puts 3 in _domNum[0] and 5 in _domNum[1]; empty pieces and a lone
            // double-quote character are skipped. The string must carry at most two numbers, one
            // per slot.
            var s = nums.Split('[', ']', ',');
            int index = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (!string.IsNullOrEmpty(s[i]) && s[i] != $"{'"'}")
                {
                    Debug.Log(s[i]);
                    _domNum[index] = Convert.ToInt32(s[i]);
                    index++;
                }
            }
            // Down is emptied, then two cards are made: the first stays at x -63 as the next card,
            // and the second becomes _curCard because it is assigned last.
            ResourcesDatabase.Load("ui/prefabs/card/CardNum.prefab", (obj) =>
            {
                Utility.RemoveAllChild(Down);
                for (int j = 0; j < 2; j++)
                {
                    GameObject t1 = Instantiate(obj) as GameObject;
                    t1.transform.SetParent(Down);

                    t1.transform.localScale = Vector3.one*0.8f;
                    var t = t1.transform.GetComponent<Card>();
                    t.Index = _domNum[j];
                    t.UpdateNumAndimage();
                    t.RectTransform.anchoredPosition3D = new Vector3(-63, -496, 0);
                    // Both start at -63 and only the second is moved, to -63 + 113 = 50, the
                    // current-card slot used everywhere else.
                    Vector3 tar = new Vector3(-63 +113 * j, -496, 0);
                    if (j!=0)
                      t.CreatMove(tar);
                    _curCard = t;
                    t1.name = "card"+_index;
                    _index++;
                }
                // Shows the finger hint half a second after the waiting cards exist.
                StartCoroutine(SetFingerPos(500/1000f));
            });
        }


        IEnumerator SetFingerPos(float time)
        {
            // After the delay, the hint takes the current row's Type, item and end position.
            yield return new WaitForSeconds(time);
            var config = _newGuidCofig.GetSection(_stepId);
            UICardGuidView.Instance.SetFingerPos(config.Type, (ItemType)config.ItemId);
            UICardGuidView.Instance.SetEndPos(GetEndPos(_step), config.Type);
            UICardGuidView.Instance.ShowFingerAni(config.Type);
        }

        public void StartuserItemSorcor()
        {
            // Clears the flag so the next click with the item whose Id is 3 is accepted again.
            IsUserItemSccior = false;
        }

        private void UsetSociorItem()
        {
            if (IsUserItemSccior)
                return;
            // A click only counts while the item manager reports an item in use whose Id is 3.
            if (_ItemCardMgr.IsUsingItem() && _ItemCardMgr.GetCurItem()!=null && _ItemCardMgr.GetCurItem().Id == 3)
            {
                // The hit under the dialog canvas must carry a Card with a non-zero Index, since
                // entries with Index 0 cannot be removed.
                GameObject card = GetOverUI(_canvas.gameObject);
                if (card != null)
                {
                    Card c = card.GetComponent<Card>();
                        if (c != null && c.Index!=0)
                        {
                            Debug.Log(c.IntX + "*****" + c.IntY);
                            Debug.Log(GetFingerPos(_newGuidCofig.GetSection(_stepId).FingerPos)[0] + "*****" + GetFingerPos(_newGuidCofig.GetSection(_stepId).FingerPos)[1]);
                            // The card must sit exactly at the row's FingerPos column and row, so
                            // only the card the hint points at can be removed.
                            if (c.IntX != GetFingerPos(_newGuidCofig.GetSection(_stepId).FingerPos)[0] || c.IntY != GetFingerPos(_newGuidCofig.GetSection(_stepId).FingerPos)[1])
                                return;
                            // Set before the removal so clicks during the following animation are
                            // ignored.
                            IsUserItemSccior = true;
                            UIUtility.Setactive(c.gameObject, false);
                            UseSociorItemShow(c);
                        }
                    
                }
            }
        }

        void UseSociorItemShow(Card card)
        {
            int indexX = card.IntX;
            int indexY = card.IntY;
            // Removed from both lists at the same index to keep cardINum and cardItem aligned.
            cardINum[indexX].RemoveAt(indexY);
            cardItem[indexX].RemoveAt(indexY);
            UIUtility.Setactive(card.gameObject, false);
            Destroy(card.gameObject);
            // Clears and closes the item state and its view before the merge check starts.
            _ItemCardMgr.SetCurItem(null);
            _ItemCardMgr.CloseUseItem();
            UICardGuidView.Instance.CloseBg();
            _ItemCardMgr.StartUseItem();
            UIMgr.TryGetInstance<UIUseItemView>().OnClose();
            Debug.Log("当前数字：" + indexY + " cardItem[indexX].Count-1：" + (cardItem[indexX].Count - 1));
            // When the removed card was the last entry, nothing moves and no merge check starts.
            if (indexY <= cardItem[indexX].Count - 1)
            {
                Card c = cardItem[indexX][indexY];
                Debug.Log("当前数字：" + c.Index + "当前位置：" + c.IntX + "," + indexY);
                // t starts at indexY and grows once per finished move; with Count - indexY moves,
                // the last callback sees t equal to Count - 1 and starts ComPoundIndex.
                int t = indexY;
                for (int i = indexY; i < cardItem[indexX].Count; i++)
                {
                    Debug.Log("x:" + t);
                    Vector3 pos = cardItem[indexX][i].RectTransform.anchoredPosition3D;
                    // Each later card moves up 68 units and loses one IntY, so its IntY again
                    // matches its list index.
                    cardItem[indexX][i].IntY -= 1;
                    cardItem[indexX][i].Move(new Vector3(pos.x, pos.y + 68, 0f), i * .01f, () =>
                    {
                        if (t == cardItem[indexX].Count - 1)
                        {
                            Debug.Log("%%%%%%%%%%%%%%");
                            StartCoroutine(ComPoundIndex(indexX, indexY));
                        }
                        t++;
                    });
                }
            }
        }

        /// <summary>
        /// Merges walking back through column index from indexY: the card at indexY - compoundCount
        /// is compared with the one before it. Equal numbers, or -1 on the later card, merge into
        /// the earlier slot with that earlier number plus one. When a run stops, a new run restarts
        /// after the merged card, or the row completes through NextGuid.
        /// </summary>
        public IEnumerator ComPoundIndex(int index,int indexY)
        {
            List<Card> cards = cardItem[index];
            int compoundCount = 0;
            int sorce = 0;
            bool isCompand = true;
            if (indexY >= cards.Count)
                yield return null;
            // Example on [0,2,2,3] after a removal at 2: the two 2s merge into 3, giving [0,3,3];
            // the next pair, 3 and 0, differs, so indexY becomes 2 - 1 + 1 = 2. A new run merges
            // the two 3s into [0,4], and with index 2 now out of range NextGuid runs.
            while (cards.Count > 2 & isCompand)
            {
                int x = indexY - compoundCount;
                int y = indexY - 1 - compoundCount;
                Debug.Log(cards[x].name + "___" + cards[y].name);
                // The merged value is always the earlier card's number plus one.
                if (cards[x].Index == cards[y].Index || cards[x].Index == -1)
                {
                    sorce = cards[y].Index + 1;
                    cards[x].Index = cards[y].Index + 1;
                    // cardINum takes the new number at once, while both list removals wait for the
                    // move callback.
                    cardINum[index][x] = cards[x].Index;
                    Vector3 v = cards[y].RectTransform.anchoredPosition3D;
                    compoundCount++;
                    var card = cards[x];
                    var card2 = cards[y];
                  
                    // Once the earlier card is removed, the merged card's index drops by one, so
                    // IntY is lowered in advance.
                    cards[x].IntY--;
                    // The wildcard sound is keyed to the current card being -1 on the first merge
                    // of the run.
                    if (_curCard.Index == -1 && compoundCount == 1)
                    {
                        AudiosCardMgr.Instance().PlaySound(SoundName.universal);
                    }
                    else
                    {
                        GameController.Instance.CardController.PayComboSound(compoundCount);
                    }
                    // cards is the same list as cardItem[index], so the next pass sees the shorter
                    // column only once this callback has run within the 0.21 s pause.
                    card.UpdateMove(v, () =>
                    {
                        card.UpdateNumAndimage();
                        card.CompandAni();
                        cardINum[index].RemoveAt(y);
                        UIUtility.Setactive(card2.gameObject, false);
                        Destroy(card2.gameObject);
                        cardItem[index].RemoveAt(y);
                    });
                    // Cards after the merged one also rise 68 units and lose one IntY, closing the
                    // gap left by the removed card.
                    for (int j = x + 1; j < cards.Count; j++)
                    {
                        cards[j].IntY--;
                        Vector3 pos = cards[j].RectTransform.anchoredPosition3D + new Vector3(0, 68, 0);
                        cards[j].Move(pos);
                    }
                    // The combo view appears from the second merge of a run onward, at the merged
                    // position.
                    if (compoundCount >= 2)
                    {
                        UICardCombView.Show(compoundCount, v);
                    }
                    Debug.Log("合成");
                    yield return new WaitForSeconds(0.21f);
                }
                else
                {
                    yield return null;
                    Debug.Log("停止合成");
                    isCompand = false;
                    _isCompounding=false;
                    // When the last merge produced 11, the merged card itself is removed from both
                    // lists.
                    if (sorce == 11)
                    {
                        UIUtility.Setactive(cards[indexY - compoundCount].gameObject, false);
                        cardINum[index].RemoveAt(indexY - compoundCount);
                        Destroy(cards[indexY - compoundCount].gameObject);
                        cardItem[index].RemoveAt(indexY - compoundCount);
                    }
                    // The next start is the slot just after the merged card; starting at 3 with
                    // two merges gives 3 - 2 + 1 = 2.
                    indexY = indexY - compoundCount + 1;
                    Debug.Log(" cardItem[index]的个数;" + cardItem[index].Count);
                    Debug.Log(" indexY;" + indexY);
                    if (indexY >= 0 && indexY < cardItem[index].Count)
                    {
                        StartCoroutine(ComPoundIndex(index, indexY));
                    }
                    else
                    {
                        NextGuid();
                    }
                    
                    // Item clicks are re-enabled whenever a run ends, whether it restarts or
                    // completes the row.
                    IsUserItemSccior = false;
                }
            }
            // Reached when two or fewer entries remain; it performs the same finishing steps as
            // the stop branch.
            if (cards.Count <= 2)
            {
                yield return null;
                Debug.Log("停止合成&&&&&&");
                _isCompounding = false;
                if (sorce == 11)
                {
                    UIUtility.Setactive(cards[indexY - compoundCount].gameObject, false);
                    cardINum[index].RemoveAt(indexY - compoundCount);
                    Destroy(cards[indexY - compoundCount].gameObject);
                    cardItem[index].RemoveAt(indexY - compoundCount);
                }
                indexY = indexY - compoundCount + 1;
                Debug.Log(" indexY;" + indexY);
                if (indexY >= 0 && indexY < cardItem[index].Count)
                {
                    StartCoroutine(ComPoundIndex(index, indexY));
                }
                else
                {
                    NextGuid();
                }
                IsUserItemSccior = false;
            }
        }
        public GameObject GetOverUI(GameObject canvas)
        {
            // 关键代码
            PointerEventData eventData = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            // Casts from the current mouse position against the given canvas's GraphicRaycaster
            // and returns the first hit, or null when nothing is hit.
            eventData.position = Input.mousePosition; //鼠标点击时位置  
            GraphicRaycaster gr = canvas.GetComponent<GraphicRaycaster>();
            List<RaycastResult> results = new List<RaycastResult>();
            gr.Raycast(eventData, results);
            if (results.Count != 0)
            {
                Debug.Log(results[0].gameObject.name);
                return results[0].gameObject;
            }
            return null;
        }

        /// <summary>
        /// 切割生成数字的字符
        /// </summary>
        /// <param name="nums"></param>
        void SwitchNum(string nums)
        {
            // "[0,2][NULL][0,3,3][0]" splits on brackets into "0,2", "NULL", "0,3,3" and "0"
            // between empty pieces. Keys count from 0 in order of appearance, and NULL gives an
            // empty list. Other pieces must parse as integers.
            var s = nums.Split('[', ']');
            int index=0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i]=="NULL")
                {
                    cardINum.Add(index, new List<int>());
                    index++;
                }else if (!string.IsNullOrEmpty(s[i])&&s[i]!=$"{'"'}")
                {
                     
                    string[] num = s[i].Split(',');
                    List<int> ints=new List<int>();
                    for (int j = 0; j < num.Length; j++)
                    {
                        ints.Add(Convert.ToInt32(num[j]));
                    }
                    cardINum.Add(index,ints);
                    index++;
                }
            }
        }
        /// <summary>
        /// 生成数字卡牌
        /// </summary>
        void CreatCardNum()
        {
            // After the prefab loads, one Card is built per number for keys 0 to 3 under
            // CardTrs[i], and the column list replaces any existing entry in cardItem.
            ResourcesDatabase.Load("ui/prefabs/card/CardNum.prefab", (obj) =>
            {
                for (int i = 0; i < 4; i++)
                {
                    List<Card> cards = new List<Card>();
                    for (int j = 0; j < cardINum[i].Count; j++)
                    {
                        GameObject t1 = Instantiate(obj) as GameObject;
                        t1.name = "Card" + i * 4 + j;
                        t1.transform.SetParent(CardTrs[i]);
                        t1.transform.localScale = Vector3.one;

                        Card t = t1.transform.GetComponent<Card>();
                        t.Index = cardINum[i][j];
                        t.IntX = i;
                        t.IntY = j;
                        t.UpdateNumAndimage();
                        t.SetMainCard();
                        // Columns are 180 apart; rows 0 and 1 share the same y and each later row
                        // drops 68, so row 3 of column 2 sits at InitPos + (360, -136).
                        t.RectTransform.anchoredPosition3D = InitPos + new Vector3(180 * i, -68 * (j==0?0:(j-1)), 0f);
                        cards.Add(t);
                    }
                    if (cardItem.ContainsKey(i))
                    {
                        cardItem[i] = cards;
                    }
                    else
                    {
                        cardItem.Add(i, cards);
                    }
                }
            });
        }


        public void OnPointerDown(PointerEventData eventData)
        {
            // A release resets putDown, so presses are blocked only between hovering a column and
            // letting go.
            if (putDown == 2)
                return;
            if (!IsCanOperation()) return;
            if (_isCompounding) return;
            // A card already placed in a column cannot be grabbed again.
            if (_curCard.IsMain)
                return;
            Vector2 worldPos = eventData.position; 
            Vector2 localPos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(Canvas, worldPos, Canvas.GetComponent<Canvas>().worldCamera, out localPos);
            // The press, converted to canvas-local space with the canvas camera, must fall inside
            // the current card's put-down rect to grab it.
            if (_curCard.CheckPointIntRect(_curCard.GetCurPutDownRect(), localPos))
            {
                // Lifts the card 110 scaled units above the press.
                var tarPos =localPos + new Vector2(0,110)*_coefficient;
                putDown = 1;
                _curCard.Move(new Vector3(tarPos.x, tarPos.y, 0));
                _curCard.Iscontrol =true;
            }
            else
            {
               
                // With Iscontrol false, OnDrag and OnPointerUp ignore this gesture.
                _curCard.Iscontrol = false;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!IsCanOperation()) return;
            if (_isCompounding) return;
            if (_curCard.IsMain)
                return;
            if (!_curCard.Iscontrol)
                return;
            Vector2 worldPos = eventData.position;
            Vector2 localPos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(Canvas, worldPos, Canvas.GetComponent<Canvas>().worldCamera, out localPos);
            Vector2 tarpos = localPos + new Vector2(0, 110)*_coefficient;
            _curCard.Move(new Vector3(tarpos.x, tarpos.y, 0));
            // The nearest column end card under the dragged card wins. Hovering it shows its mask,
            // hides the other columns' masks, sets putDown to 2 and skips the recycle check.
            var card= CheckInRectCarsIn();

            if (card != null)
            {
                putDown = 2;
                card.ShowMask();
                CloseEndCardMask(card);
                return;
            }
            // Without a column hit, the recycle mask follows whether the card overlaps the view's
            // recycle rect.
            if (_curCard.CheckPointIntRect(UICardGuidView.Instance.GetCurRect()))
            {
                UICardGuidView.Instance.ShowRecycleMask();
            }
            else
            {
                UICardGuidView.Instance.CloseeRecycleMask();
            }
            CloseEndCardMask();
        }
        /// <summary>
        /// 是否能合成
        /// </summary>
        /// <param name="card"></param>
        /// <returns></returns>
        private bool IsCompound(Card card)
        {
            // Index 0 never merges, even with the -1 wildcard.
            if (card.Index == 0)
            {
                return false;
            }
            if (card.Index == _curCard.Index || _curCard.Index==-1)
            {
                Debug.Log(card.Index + "----" + _curCard.Index + "可以合成的");
                return true;
            }
            Debug.Log(card.Index + "----" + _curCard.Index + "不可以合成的");
            return false;
        }

        //是否生效对应的节点才可以操作后续的点
        private bool IsCanOperation()
        {
            // Only rows with Isoperation 1 let the pointer handlers act.
            if (_newGuidCofig.GetSection(_stepId).Isoperation==1)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Resolves a drop in priority order: merge onto a matching column end card, place it on a
        /// column with room, recycle it, or return it to x 50 under Down.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            // Reset first, so the next press is accepted even when this release returns early.
            putDown = 0;
            if (!IsCanOperation()) return;
            if (_curCard.IsMain)
                return;
            if (!_curCard.Iscontrol)
                return;
            var card = CheckInRectCarsIn();
            // Merging is tried before placing, so a wildcard dropped on any non-zero end card
            // merges.
            if (card != null&&IsCompound(card))
            {
                //要合成的牌
                int index = card.IntX;
                card.CloseMask();
                Debug.Log(card.name);
                _curCard.transform.SetParent(CardTrs[index]);
                // Lands 68 below the target, or on its exact spot when the target's Index is 0.
                Vector3 tarpos = new Vector3(card.RectTransform.anchoredPosition3D.x, card.RectTransform.anchoredPosition3D.y+((card.Index==0)?0:(-68)),0);
                AudiosCardMgr.Instance().PlaySound(SoundName.card);
                _curCard.SetMainCard();
                _curCard.Iscontrol = false;
                // Local copy, so the callback adds the dropped card even if _curCard is replaced
                // before the move ends.
                var curCard = _curCard;
                // Blocks new grabs until ComPound stops.
                _isCompounding = true;
                // AddMainCard runs before ComPound, so the dropped card is the last entry the
                // merge starts from.
                _curCard.MoveMain(tarpos, () =>{
                    AddMainCard(curCard, index);
                   StartCoroutine(ComPound(index));
                });
            }
            else if (card != null && IsCanPlace(card))
            {
                // A wildcard on an Index-0 target can neither merge nor be placed, so it goes back
                // to its slot.
                if (card.Index==0 && _curCard.Index == -1)
                {
                    SingBase<TipsMgr>.Instance.ShowTip("此地没有可合成的牌",2f);
                    UICardMainView.Instance.CloseeRecycleMask();
                    _curCard.Iscontrol = true;
                    _curCard.transform.SetParent(Down);
                    Vector3 pos = new Vector3(50f, -496, 0);
                    _curCard.Move(pos);
                }
                else
                {
                    AudiosCardMgr.Instance().PlaySound(SoundName.card);
                    //放置在这
                    card.CloseMask();
                    _curCard.transform.SetParent(CardTrs[card.IntX]);
                    Vector3 tarpos = new Vector3(card.RectTransform.anchoredPosition3D.x, card.RectTransform.anchoredPosition3D.y + ((card.Index == 0) ? 0 : (-68)), 0);
                    _curCard.SetMainCard();
                    _curCard.Iscontrol = false;
                    // The card is appended before the move starts, so both lists include it during
                    // the animation.
                    AddMainCard(_curCard,card.IntX);
                    _curCard.MoveMain(tarpos);
                   
                    // A plain placement deals the next card and counts toward _step.
                    CreatCardInDown();
                    _step++;
                }
               
            }
            else
            {
                if (card != null)
                {
                    card.CloseMask();
                }
               
                // Recycling is only possible in rows whose ItemId is 5, and it ends the whole
                // sequence.
                if (IsRecycleType() && _curCard.CheckPointIntRect(UICardGuidView.Instance.GetCurRect()))
                {
                    UserRecycleDestoryCard();
                    UICardGuidView.Instance.CloseeRecycleMask();
                    AudiosCardMgr.Instance().PlaySound(SoundName.delete);
                    return;
                }
                UICardGuidView.Instance.CloseeRecycleMask();
                // Otherwise the card returns to the current slot and stays draggable.
                _curCard.Iscontrol = true;
                _curCard.transform.SetParent(Down);
                Vector3 pos = new Vector3(50f, -496, 0);
                _curCard.Move(pos);
            }
        }

        private bool IsRecycleType()
        {
            if (_newGuidCofig.GetSection(_stepId).ItemId == 5)
                return true;
            return false;
        }

        public void UserRecycleDestoryCard()
        {
            // Destroys the current card, deals a replacement and ends the sequence after the
            // StartGame delay.
            Destroy(_curCard.gameObject);
            CreatCardInDown();
            StartCoroutine(StartGame());
        }

        IEnumerator StartGame()
        {
            // After 0.5 s, completion is reported to CardController first; the view here closes
            // and this object deactivates only once the main view has opened.
            yield return new WaitForSeconds(0.5f);
            GameController.Instance.CardController.CompletedNewGuid();
            UICardMainView.Show(() =>
            {
                UICardGuidView.Instance.OnClose();
                UIUtility.Setactive(gameObject, false);
            });

        }

        void CreatCardInDown()
        {
            ResourcesDatabase.Load($"ui/prefabs/card/CardNum.prefab", (obj) =>
            {
                GameObject t1 = Instantiate(obj) as GameObject;
                t1.transform.SetParent(Down);
                t1.transform.localScale = Vector3.one * 0.8f;
                var t = t1.transform.GetComponent<Card>();
                t.Index = RandomNum();
                t.UpdateNumAndimage();
                t.RectTransform.anchoredPosition3D = new Vector3(-63, -496, 0);
                // Before the new card is reordered, child 0 is the card waiting at x -63; it
                // slides to 50, becomes current, and its arrival updates the finger target.
                Down.GetChild(0).GetComponent<Card>().CreatMove(new Vector3(50, -496, 0), () =>
                {
                    UICardGuidView.Instance.SetEndPos(GetEndPos(_step), _newGuidCofig.GetSection(_stepId).Type);
                });
                CreatMaskAni();
                _curCard = Down.GetChild(0).GetComponent<Card>();
                t1.name = "card" + _index;
                // Making the new card child 0 puts it next in line for the following deal.
                t1.transform.SetAsFirstSibling();
                _index++;
                // Keeps _domNum as [next, current], matching SwitchCreatNum.
                _domNum[0] = t.Index;
                _domNum[1] = _curCard.Index;
                // Rows with IsPutUp 1 advance as soon as a card is dealt.
                if (_newGuidCofig.GetSection(_stepId).IsPutUp==1)
                {
                    NextGuid();
                }
            });

        }


        private void CreatMaskAni()
        {
            // X collapses to 0 and grows back to 0.8 in 0.1 s, while Y and Z stay at 0.8.
            MaskCard.transform.localScale=new Vector3(0, 0.8f, 0.8f);
            DOTween.Sequence().Append(MaskCard.transform.DOScaleX(0.8f, 0.1f));
        }

        int RandomNum()
        {
            // Passes six weights that sum to 100 to Utility.RandomIndex and adds one to its
            // result.
            return Utility.RandomIndex(new int[] { 10,10, 20,20,20,20}, 100) + 1;
        }

        bool IsCanPlace(Card card)
        {
            // Nine entries, counting the column's first entry, is the limit; a full column also
            // shows a tip, so this check has a visible effect.
            if (cardItem[card.IntX].Count >= 9)
            {
                SingBase<TipsMgr>.Instance.ShowTip("这里没有空余的位置了", 2f);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Merges from the end of column index: while more than two entries remain, the last card
        /// is compared with the one before it. Equal numbers, or -1 on the last card, merge into
        /// the earlier card's position with that number plus one. [0,4,3,3] becomes [0,4,4], then
        /// [0,5], where the loop ends with two entries. When it stops, the row either advances or a
        /// new card is dealt.
        /// </summary>
        public IEnumerator ComPound(int index)
        {
            List<Card> cards = cardItem[index];
            int compoundCount = 0;
            int sorce = 0;
            bool isCompand = true;
            while (cards.Count > 2 & isCompand)
            {
                int x = cards.Count - 1;
                int y = cards.Count - 2;
                Debug.Log(cards[x].name + "___" + cards[y].name);
                if (cards[x].Index == cards[y].Index||cards[x].Index==-1)
                {
                    if (cards[x].Index == -1)
                    {
                        AudiosCardMgr.Instance().PlaySound(SoundName.universal);
                    }
                    else
                    {
                        GameController.Instance.CardController.PayComboSound(compoundCount+1);
                    }
                    // The merged value is always the earlier card's number plus one.
                    sorce = cards[y].Index + 1;
                    cards[x].Index = cards[y].Index + 1;
                    cardINum[index][x] = cards[x].Index;
                    Vector3 v=  cards[y].RectTransform.anchoredPosition3D;
                    compoundCount++;
                    var card = cards[x];
                    var card2 = cards[y];
                    cards[x].IntY--;
                    // The removals wait for this callback; cards is the same list as
                    // cardItem[index], so the next pass only sees the shorter column once it has
                    // run.
                    card.UpdateMove(v, () =>
                    {   //合成效果
                        card.UpdateNumAndimage();
                        card.CompandAni();
                        UIUtility.Setactive(card2.gameObject, false);
                        // Count - 2 is read when the callback runs, before the removal, so it
                        // still points at the earlier card.
                        cardINum[index].RemoveAt(cards.Count-2);
                        Destroy(card2.gameObject);
                        cardItem[index].RemoveAt(cards.Count-2);
                    });
                    // The combo view appears from the second merge in a row onward.
                    if (compoundCount>=2)
                    {
                        UICardCombView.Show(compoundCount, v);
                    }
                    GameController.Instance.CardController.PayComboSound(compoundCount);
                    Debug.Log("合成");
                    yield return new WaitForSeconds(0.21f);
                }
                else
                {
                    yield return null;
                    Debug.Log("停止合成");
                    isCompand = false;
                    _isCompounding=false;
                    // When the last merge produced 11, the merged top card is removed from both
                    // lists.
                    if (sorce == 11)
                    {
                        UIUtility.Setactive(cards[cards.Count - 1].gameObject, false);
                        cardINum[index].RemoveAt(cards.Count - 1);
                        Destroy(cards[cards.Count-1].gameObject);
                        cardItem[index].RemoveAt(cards.Count - 1);
                    }

                    Debug.Log(_stepId);
                    Debug.Log(_newGuidCofig.GetSection(_stepId).IsCompound);
                    // Rows with IsCompound 1 advance after the merge; other rows stay and deal a
                    // new card.
                    if (_newGuidCofig.GetSection(_stepId).IsCompound == 1)
                    {
                        Debug.Log("nA里");
                        NextGuid();
                    }
                    else
                    {
                        Debug.Log("这里");
                        CreatCardInDown();
                    }
                    yield return null;
                }
            }
            // Same finishing steps when the column is down to two entries.
            if (cards.Count <= 2)
            {
                yield return null;
                Debug.Log("停止合成&&&&&&");
                _isCompounding = false;
                if (sorce == 11)
                {
                    UIUtility.Setactive(cards[cards.Count - 1].gameObject, false);
                    cardINum[index].RemoveAt(cards.Count - 1);
                    Destroy(cards[cards.Count - 1].gameObject);
                    cardItem[index].RemoveAt(cards.Count - 1);
                }

                Debug.Log(_stepId);
                Debug.Log(_newGuidCofig.GetSection(_stepId).IsCompound);
                if (_newGuidCofig.GetSection(_stepId).IsCompound == 1)
                {
                    Debug.Log("nA里");
                    NextGuid();
                }
                else
                {
                    Debug.Log("这里");
                    CreatCardInDown();
                }
            }
        }

        public ItemType GetCurStepItemType()
        {
            return (ItemType)_newGuidCofig.GetSection(_stepId).ItemId;
        }

        public void AddMainCard(Card card,int x)
        {
            // IntY is the count before adding, so it equals the card's list index.
            card.IntX = x;
            card.IntY = cardItem[x].Count;
            cardItem[x].Add(card);
            // Mirrors the number in cardINum to keep both lists aligned.
            cardINum[x].Add(card.Index);
        }

        /// <summary>
        /// 关闭提示框 并遍历个数
        /// </summary>
        public void CloseEndCardMask()
        {
            // Does nothing until all four columns exist.
            var cards = GetEndCards();
            if (cards==null)return;
            for (int i = 0; i < cards.Count; i++)
            {
                cards[i].CloseMask();
            }
        }

        public void CloseEndCardMask(Card card)
        {
            // Keeps the mask on the given card's column and closes it on the others.
            var cards = GetEndCards();
            if (cards == null) return;
            for (int i = 0; i < cards.Count; i++)
            {
                if (cards[i].IntX!=card.IntX)
                    cards[i].CloseMask();
            }
        }
        /// <summary>
        ///  检测圈入的卡牌
        /// </summary>
        public Card CheckInRectCarsIn()
        {
            // Candidates are column end cards whose rect the current card overlaps, as judged by
            // CheckPointIntRect.
            var cards = GetEndCards();
            if (cards == null) return null;
            List<Card> cs=new List<Card>();
            for (int i = 0; i < cards.Count; i++)
            {
                var rect = cards[i].GetCurRect();
                if (_curCard.CheckPointIntRect(rect))
                {
                    cs.Add(cards[i]);
                }
            }
            if (cs.Count == 0)
            {
                return null;
            }
            // The nearest candidate by world distance wins; only a strictly closer one replaces
            // it, so distances 40, 25, 25 pick the second candidate.
            float index=Vector3.Distance(cs[0].transform.position,_curCard.transform.position);
            int part = 0;
            for (int i = 1; i < cs.Count; i++)
            {
                float distance = Vector3.Distance(cs[i].transform.position, _curCard.transform.position);
                if (index>distance)
                {
                    index = distance;
                    part = i;
                }
            }
            return cs[part];
        }

        /// <summary>
        /// 获取四个牌堆的最后一张牌
        /// </summary>
        public List<Card> GetEndCards()
        {
            // Returns null until four columns exist.
            if (cardItem==null || cardItem.Count < 4)
            {
                return null;
            }
            List<Card> cards=new List<Card>();
            for (int i = 0; i < 4; i++)
            {
                // Each column must hold at least one entry, because index Count - 1 is read.
                cards.Add(cardItem[i][cardItem[i].Count - 1]);
            }
            return cards;
        }
    }
}
