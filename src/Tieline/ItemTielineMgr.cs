/*
 * Keeps the Tieline item state: a persisted use counter, the list of hammer and exchange-position
 * items with their remaining Times, and flags that gate item use. Init fills this state from
 * storage: it loads the commonConfig table and reads the counter (default 5). It then rebuilds the
 * item list from JSON saved in ObscuredPrefs, or creates two default items when nothing is saved.
 * Counter changes are written to ObscuredPrefs at once, while changes to item Times and flags stay
 * in memory until SaveItemDate serialises the list.
 */
using System.Collections.Generic;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Tieline
{
    public class ItemTielineMgr
    {
        private TableT<CommonConfig> _comTables;

        //断纸匹数记录
        private const string itemTielieDateKey = "itemTielieDateKey";
        /// <summary>
        /// Key for the persisted counter held in _itemCount; the key above holds the item list as
        /// JSON.
        /// </summary>
        private const string itemTielieCountKey = "itemTielieCountKey";

        //是否在使用状态
        private bool isUseredItem = false;

        //当前使用道具
        Item _curItem;

        /// <summary>
        /// While this flag is true, IsCanUseItem returns false.
        /// </summary>
        public void SetFailFlag(bool value)
        {
            _isFailFlag = value;
        }

        public bool IsFailFlag { get => _isFailFlag;}

        public void Init()
        {
            _comTables = TableDatabase.Load<CommonConfig>("commonConfig");
            _itemCount = ObscuredPrefs.GetInt(itemTielieCountKey, 5);
            // A negative stored count is read back as 0; a saved -1, for example, becomes 0.
            _itemCount = _itemCount.GetDecrypted() < 0 ? 0 : _itemCount.GetDecrypted();

            InitItemCount();
        }

        ObscuredInt _itemCount;
        public ObscuredInt ItemCount { get => _itemCount; }

        /// <summary>
        /// Resets the counter to 5 and persists it immediately.
        /// </summary>
        public void RecoverItemCount()
        {
            _itemCount = 5;
            ObscuredPrefs.SetInt(itemTielieCountKey, _itemCount);
        }

        bool _isFailFlag = false;

        public bool IsCanUseItem()
        {
            if (_isFailFlag)
                return false;
            return true;
        }

        /// <summary>
        /// Decrements and persists at once, so the new count survives a restart even if
        /// SaveItemDate never runs.
        /// </summary>
        public void UseItem()
        {
            _itemCount--;
            ObscuredPrefs.SetInt(itemTielieCountKey, _itemCount);
        }

        private void InitItemCount()
        {
            int i = 0;
            if (ObscuredPrefs.HasKey(itemTielieDateKey))
            {
                // The JSON deserialises into base Item objects, so each entry is rebuilt as its
                // concrete type: Id 2 becomes ExchangePosItem and every other Id becomes
                // HammerItem, copying Id, isUseing, IsCanUsered and Times.
                items = JsonMapper.ToObject<List<Item>>(ObscuredPrefs.GetString(itemTielieDateKey));

                for (i = 0; i < items.Count; i++)
                {
                    if (items[i].Id == 2)
                    {
                        items[i] = new ExchangePosItem
                        {
                            Id = items[i].Id,
                            isUseing = items[i].isUseing,
                            IsCanUsered = items[i].IsCanUsered,
                            Times = items[i].Times
                        };
                    }
                    else
                    {
                        items[i] = new HammerItem
                        {
                            Id = items[i].Id,
                            isUseing = items[i].isUseing,
                            IsCanUsered = items[i].IsCanUsered,
                            Times = items[i].Times
                        };
                    }
                }
            }
            else
            {
                // With no saved list, two items start with 5 uses each: Id 1 as a HammerItem and
                // Id 2 as an ExchangePosItem. They are appended to the current list and stored
                // only when SaveItemDate runs.
                Item[] itemst = new Item[2];
                itemst[0] = new HammerItem
                {
                    Id = 1,
                    Times = 5,
                    IsCanUsered = 1
                };

                itemst[1] = new ExchangePosItem
                {
                    Id = 2,
                    Times = 5,
                    IsCanUsered = 1
                };
                    
                items.Add(itemst[0]);
                items.Add(itemst[1]);
            }

        }

        /// <summary>
        /// 正在使用道具，防止多次使用道具
        /// </summary>
        /// <returns></returns>
        public bool IsUsingItem()
        {
            return isUseredItem;
        }
        bool _IsCanuse = true;
        /// <summary>
        /// 判断是否能使用
        /// </summary>
        /// <returns></returns>
        public bool IsCanuse()
        {
            return _IsCanuse;
        }

        public void SetIscanuse(bool value)
        {
            _IsCanuse = value;
        }

        /// <summary>
        /// 开启使用道具
        /// </summary>
        public void StartUseItem()
        {
            // Marks an item as in use, so IsUsingItem reports true until CloseUseItem, then starts
            // the item animation on TieLieMgr.
            isUseredItem = true;
            TieLieMgr.Instance.UseItemAni();
        }

        /// <summary>
        /// 结束使用道具
        /// </summary>
        public void CloseUseItem()
        {
            isUseredItem = false;
        }

        ////<summary>
        ///道具，保存当前
        ///</summary>
        public void SaveItemDate()
        {
            // Clears every isUseing mark before writing, so a reload never restores an item in the
            // in-use state.
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].isUseing)
                {
                    items[i].isUseing = false;
                }
            }

            ObscuredPrefs.SetString(itemTielieDateKey, JsonMapper.ToJson(items));
        }

        public void SetCurItem(Item item)
        {
            _curItem = item;
        }

        public Item GetCurItem()
        {
            return _curItem;
        }

        /// <summary>
        /// The id is cast to ItemType and must match an existing item's Id, since GetItemType
        /// returns null otherwise. The new Times stays in memory until SaveItemDate.
        /// </summary>
        public void AddItem(int id,int count)
        {
            (GetItemType((ItemType)id)).Times += count;
        }

        public void UserItem(int id)
        {
            Item item = null;
            // The loop does not stop at a match, so with duplicate ids the last matching item is
            // used; an unknown id does nothing.
            foreach (var i in items)
            {
                if (i.Id == id)
                {
                    item = i;
                }
            }

            if(item != null)
                item.UserItem();
        }

        /// <summary>
        /// Hammer availability reads the item with Id 1 and exchange availability the item with Id
        /// 2; any other type returns false.
        /// </summary>
        public bool IsCanuseItemCount(ItemType itemType)
        {
            if (itemType == ItemType.HammerItem)
            {
                return GetHammerCount() > 0;
            }
            else if(itemType == ItemType.ExchangeItem)
            {
                return GetExchangeItemCount() > 0;
            }
            return false;
        }

        /// <summary>
        /// Returns Times of the first item with Id 1, or 0 when the list holds none.
        /// </summary>
        public int GetHammerCount()
        {
            foreach (var item in items)
            {
                if (item.Id == 1)
                {
                    return item.Times;
                }
            }
            return 0;
        }

        public int GetExchangeItemCount()
        {
            foreach (var item in items)
            {
                if (item.Id == 2)
                {
                    return item.Times;
                }
            }
            return 0;
        }

        /// <summary>
        /// Filled by InitItemCount. The count getters identify kinds by Id: 1 for the hammer and 2
        /// for the exchange-position item.
        /// </summary>
        List<Item> items = new List<Item>();

        /// <summary>
        /// Compares the enum's integer value with each Id and returns the first match, or null when
        /// none matches.
        /// </summary>
        public Item GetItemType(ItemType itemType)
        {
            foreach (var item in items)
            {
                if (item.Id == (int)itemType)
                {
                    return item;
                }
            }

            return null;
        }
    }
}
