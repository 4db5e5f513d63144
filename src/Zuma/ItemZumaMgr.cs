/*
 * Tracks the player's Zuma power-ups as one list of Item objects, each with an Id, a remaining
 * Times count, an unlock state and an in-use flag. Init must run first: it loads the shared config
 * table and a stored count, then rebuilds the list from ObscuredPrefs JSON or seeds defaults.
 * Lookups, AddItem and TryUserItem scan that list by Id, and SaveItemDate writes it back.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System.Collections.Generic;
using UnityEngine;


namespace Zuma {
    //isUseing:是否正在使用道具    IsCanUsered1可以使用   0不可以使用  -1道具没解锁
    public class ItemZumaMgr:IMsgSender {
        private TableT<CommonConfig> _comTables;//公共表
        private const string itemZumaDateKey = "itemZumaDateKey";//道具数量
        private const string itemZumaCountKey = "itemZumaCountKey";
        public void Init() {
            _comTables = TableDatabase.Load<CommonConfig>("commonConfig");//公共表
            _itemCount= ObscuredPrefs.GetInt(itemZumaCountKey, 3);
            // Clamps a negative stored count to 0; a missing key yields the default of 3.
            _itemCount = _itemCount.GetDecrypted() < 0 ? 0 : _itemCount.GetDecrypted();
            InitItemCount();        
        }

        void InitItemCount() {            
            if (ObscuredPrefs.HasKey(itemZumaDateKey)) {
                // LitJson builds plain Item objects, so the loop below replaces entries with Id 6,
                // 7 or 8 by the matching subclass, copying the four saved fields; any other Id
                // stays a base Item.
                items = JsonMapper.ToObject<List<Item>>(ObscuredPrefs.GetString(itemZumaDateKey));
                for (int i = 0; i < items.Count; i++) {
                    if (items[i].Id == 6) {//撤回箭
                        items[i] = new WithdrawItem() { Id = items[i].Id, isUseing = items[i].isUseing, IsCanUsered = items[i].IsCanUsered, Times = items[i].Times };
                    } else if (items[i].Id == 7) {//炸弹箭
                        items[i] = new BoombItem() { Id = items[i].Id, isUseing = items[i].isUseing, IsCanUsered = items[i].IsCanUsered, Times = items[i].Times };
                    } else if (items[i].Id == 8) {//万能球
                        items[i] = new UniversalBallItem() { Id = items[i].Id, isUseing = items[i].isUseing, IsCanUsered = items[i].IsCanUsered, Times = items[i].Times };
                    }                    
                }
            } else {              
                // First run: with no saved list, three items start unlocked (IsCanUsered 1) with 3
                // uses each.
                items.Add(new WithdrawItem() { Id = ((int)ItemType.Withdraw), Times = 3, IsCanUsered = 1 });//撤回箭
                items.Add(new BoombItem() { Id = ((int)ItemType.Boom), Times = 3, IsCanUsered = 1 });//爆炸箭
                items.Add(new UniversalBallItem() { Id = ((int)ItemType.UniversalBall), Times = 3, IsCanUsered = 1 });//万能球
            }                
        }
        List<Item> items = new List<Item>();
        private Item _curItem; //当前选择的道具
        private ObscuredInt _itemCount;//道具数量

        /// <summary>
        /// Nothing in this class checks this flag; callers set it with StartUseItem and clear it
        /// with CloseUseItem.
        /// </summary>
        private bool isUseredItem = false;//是否正在使用道具,避免同时使用道具

        public bool IsUsingItem() { return isUseredItem; }
        public void StartUseItem() { isUseredItem = true; }
        public void CloseUseItem() { isUseredItem = false; }

        public void SaveItemDate() {//保存道具
            for(int i = 0; i < items.Count; i++) {
                // Clears in-use flags before serializing so a reload never starts with an item
                // marked as in use.
                if (items[i].isUseing) 
                    items[i].isUseing = false;
            }
            string jsonStr=JsonMapper.ToJson(items);
            ObscuredPrefs.SetString(itemZumaDateKey, jsonStr);                
        }
        public void SetCurItem(Item item) {
            _curItem = item;
        }

        public Item GetCurItem() {
            return _curItem;
        }

        public void AddItem(int id, int count) {
            // The id must match a listed item; otherwise GetItemType returns null and the next
            // line throws.
            Item item = GetItemType((ItemType)id);
            item.Times +=count;
        }

        public void AddItem(ItemType itemType, int count) {
            AddItem((int)itemType, count);
        }

        public Item GetItemType(ItemType itemType) {//返回item
            foreach(Item item in items) {
                if (item.Id == (int)itemType)
                    return item;

            }
            return null;
        }
        public int GetItemTypeCount(ItemType itemType) {//返回这个道具还有多少数量
            foreach (Item item in items) {
                if (item.Id == (int)itemType)
                    return item.Times;
            }
            // An unknown type reads as 0, the same as an exhausted one.
            return 0;
        }
        public bool TryUserItem(ItemType itemType) {
            return TryUserItem((int)itemType);
        }
        public bool TryUserItem(int id) {//使用道具
            Item item = null;
            // No break: if two entries share an Id, the last one wins.
            foreach (Item it in items) {
                if (it.Id == id) {
                    item = it;
                }
            }
            if (item != null) {
                // Returns false when the id is missing or Times is 0 or less, touching neither UI
                // nor quests. With Times 1, UserItem runs, the counter for Id 6, 7 or 8 is
                // refreshed and one quest-progress point is dispatched.
                if (item.Times > 0) {
                    item.UserItem();
                    if (item.Id == 6) {//撤回箭
                        UIZumaMainView.Instance.UpdateWithdrawItemCount();
                    } else if (item.Id == 7) {//炸弹箭
                        UIZumaMainView.Instance.UpdateBoombItemCount();
                    } else if (item.Id == 8) {//万能球
                        UIZumaMainView.Instance.UpdateUniversalBallItemCount();
                    }
                    //皇家祖玛 每周任务 - 使用2次道具
                    CMsgDispatcher.DispatchMessage(this, ECustomMessageType.任务完成度加1, new object[] { Quest_enum.使用2次道具,1 });
                    return true;
                }                
            }
            return false;
        }

    }
}
