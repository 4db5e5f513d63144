/*
 * Holds the Tetris item inventory and the flags that gate item use. Init must run first: it reads
 * the persisted shared count, then restores the item list from JSON or builds three default items.
 * The list is written back only by SaveItemDate. Separate flags track whether an item is in use,
 * whether items are blocked (as during the hammer animation), which item is current, and a failure
 * flag that disables use.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Tetris;

namespace Tetris
{
    public class ItemTetrisMgr
    {
        private TableT<CommonConfig> _comTables;

        private const string itemTetrisDateKey = "itemTetrisDateKey";

        private const string itemTetrisCountKey = "itemTetrisCountKey";

        private List<Item> items = new List<Item>();

        /// <summary>
        /// 是否正在使用道具
        /// </summary>
        private bool isUseredItem = false;

        private bool _IsCanuse = true;

        private Item _curItem;

        /// <summary>
        /// A count stored with ObscuredPrefs under itemTetrisCountKey, kept apart from each item's
        /// Times.
        /// </summary>
        private ObscuredInt _itemCount;

        private bool _isFailFlag;

        public void SetFailFlag(bool value)
        {
            _isFailFlag = value;
        }

        public bool IsFailFlag => _isFailFlag;

        public void Init()
        {
            _comTables = TableDatabase.Load<CommonConfig>("commonConfig");
            // Defaults to 3 when nothing is stored. A stored negative value is clamped to 0.
            _itemCount = ObscuredPrefs.GetInt(itemTetrisCountKey, 3);
            _itemCount = _itemCount.GetDecrypted() < 0 ? 0:_itemCount.GetDecrypted();
            InitItemCount();
        }

        public ObscuredInt ItemCount => _itemCount;

        /// <summary>
        /// 恢复道具数量
        /// </summary>
        public void RecoverItemCount()
        {
            // Resets the shared count to 5 and persists it at once.
            _itemCount = 5;
            ObscuredPrefs.SetInt(itemTetrisCountKey, _itemCount);
        }

        /// <summary>
        /// 是否能使用道具
        /// </summary>
        /// <returns></returns>
        public bool IsCanUseItem()
        {
            if (_isFailFlag)
            {
                return false;
            }

            return true;
        }

        public void UseItem()
        {
            // Decrements with no lower bound and saves. A negative result is clamped to 0 only on
            // the next Init.
            _itemCount--;
            ObscuredPrefs.SetInt(itemTetrisCountKey, _itemCount);
        }

        private void InitItemCount()
        {
            if (ObscuredPrefs.HasKey(itemTetrisDateKey))
            {
                // LitJson rebuilds every entry as a plain Item, whose hooks do nothing. Each entry
                // is therefore replaced by the subclass matching its Id, with its fields copied
                // over. An Id matching none of the three kinds stays a plain Item.
                items = JsonMapper.ToObject<List<Item>>(ObscuredPrefs.GetString(itemTetrisDateKey));
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].Id == (int)ItemType.BoombItem)
                    {
                        items[i] = new BoombItem()
                        {
                            Id = items[i].Id,
                            isUseing = items[i].isUseing,
                            IsCanUsered = items[i].IsCanUsered,
                            Times = items[i].Times
                        };
                    }
                    else if (items[i].Id == (int)ItemType.UniversalItem)
                    {
                        items[i] = new UniversalTetrisItem()
                        {
                            Id = items[i].Id,
                            isUseing = items[i].isUseing,
                            IsCanUsered = items[i].IsCanUsered,
                            Times = items[i].Times
                        };
                    }
                    else if (items[i].Id == (int)ItemType.HammerItem)
                    {
                        items[i] = new HammerItem()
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
                // First run: one bomb, one universal and one hammer item, each with 3 uses.
                Item[] ItemArray = new Item[3];

                ItemArray[0] = new BoombItem()
                {
                    Id = (int)ItemType.BoombItem,
                    Times = 3,
                    IsCanUsered = 1,
                };

                ItemArray[1] = new UniversalTetrisItem()
                {
                    Id = (int)ItemType.UniversalItem,
                    Times = 3,
                    IsCanUsered = 1,
                };

                ItemArray[2] = new HammerItem()
                {
                    Id = (int)ItemType.HammerItem,
                    Times = 3,
                    IsCanUsered = 1,
                };
                items.Add(ItemArray[0]);
                items.Add(ItemArray[1]);
                items.Add(ItemArray[2]);
            }
        }

        public bool IsUsingItem()
        {
            return isUseredItem;
        }

        public bool IsCanuse()
        {
            return _IsCanuse;
        }

        public void SetIscanuse(bool value)
        {
            _IsCanuse = value;
        }

        public void StartUseItem()
        {
            isUseredItem = true;
        }

        public void CloseUseItem()
        {
            isUseredItem = false;
        }

        public void SaveItemDate()
        {
            for (int i = 0; i < items.Count; i++)
            {
                // isUseing is cleared before saving, so no item reloads as in use.
                if (items[i].isUseing)
                {
                    items[i].isUseing = false;
                }
            }
            ObscuredPrefs.SetString(itemTetrisDateKey, JsonMapper.ToJson(items));
        }

        public void SetCurItem(Item item)
        {
            _curItem = item;
        }

        public Item GetCurItem()
        {
            return _curItem;
        }

        public void AddItem(int id, int count)
        {
            // Throws if no item has this id, because GetItemType then returns null.
            GetItemType((ItemType)id).Times += count;
        }

        public bool TryUserItem(int id)
        {
            Item _tiem = null;
            // The loop does not stop at a match, so with duplicate Ids the last one is used,
            // whereas GetItemType returns the first.
            foreach (var item in items)
            {
                if (item.Id == id)
                {
                    _tiem = item;
                }
            }
            if (_tiem != null)
            {
                if (_tiem.Times > 0)
                {
                    // Spends the use through the item's own UserItem, then refreshes that kind's
                    // counter. For a hammer, UserItem does nothing, so its Times changes only
                    // through StartUserItem.
                    _tiem.UserItem();
                    if (_tiem.Id == (int)ItemType.UniversalItem)
                    {
                        UITetrisView.Instance.UpdateUniversaltemCount();
                    }
                    else if (_tiem.Id == (int)ItemType.HammerItem)
                    {
                        UITetrisView.Instance.UpdateHammerItemCount();
                    }
                    else if (_tiem.Id == (int)ItemType.BoombItem)
                    {
                        UITetrisView.Instance.UpdateBoombItemCount();
                    }
                    return true;
                }
                else
                {
                    // Returns false when the item has no uses left and also, below, when no item
                    // has this id.
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Linear search that returns the first item with this Id, or null.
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

        /// <summary>
        /// Returns 0 for a kind with no item, the same as for an item with no uses left.
        /// </summary>
        public int GetItemTypeCount(ItemType itemType)
        {
            foreach (var item in items)
            {
                if (item.Id == (int)itemType)
                {
                    return item.Times;
                }
            }

            return 0;
        }
    }
}
