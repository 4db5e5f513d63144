/*
 * Keeps the hexagon mode's item inventory, a list of Item records with use counts, and stores it
 * as JSON in ObscuredPrefs. Init loads the common config table and a stored count, then
 * InitItemCount either restores the saved list or creates a default list with three uses of each
 * item. TryUserItem calls the item's UserItem, refreshes the matching counter on the main view and
 * saves. A separate flag, set by StartUseItem and cleared by CloseUseItem, records whether an item
 * is currently being applied.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace hexagon
{
    public class ItemHexagonMgr
    {

        private TableT<CommonConfig> _comTables;

        private const string itemHexagonDateKey = "itemHexagonDateKey";
        private const string itemHexagonCountKey = "itemHexagonCountKey";

        List<Item> items = new List<Item>();

        private Item _curItem;
        
        private ObscuredInt _itemCount;

        public void Init()
        {
            _comTables = TableDatabase.Load<CommonConfig>("commonConfig");

            _itemCount = ObscuredPrefs.GetInt(itemHexagonCountKey, 3); 
            // A missing key gives the default of 3, and a negative stored value is clamped to 0.
            _itemCount = _itemCount.GetDecrypted() < 0 ? 0 : _itemCount.GetDecrypted();
            InitItemCount();
        }

        private bool isUseredItem;

        private void InitItemCount()
        {
            if (ObscuredPrefs.HasKey(itemHexagonDateKey))
            {
                // JsonMapper builds plain Item objects, so the loop below turns entries with the
                // bomb and refresh ids back into BoombItem and ReshItem, copying the four stored
                // fields; any other id stays a plain Item.
                items = JsonMapper.ToObject<List<Item>>(ObscuredPrefs.GetString(itemHexagonDateKey));

                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].Id == (int) ItemType.hexagonBoomb)
                    {
                        items[i] = new BoombItem()
                        {
                            Id = items[i].Id,
                            isUseing = items[i].isUseing,
                            IsCanUsered = items[i].IsCanUsered,
                            Times = items[i].Times,
                        };
                    }
                    else if (items[i].Id == (int) ItemType.ReshItem)
                    {
                        items[i] = new ReshItem()
                        {
                            Id = items[i].Id,
                            isUseing = items[i].isUseing,
                            IsCanUsered = items[i].IsCanUsered,
                            Times = items[i].Times,
                        };
                    }
                }
            }
            else
            {
                // First run: both items start with 3 uses and IsCanUsered set to 1; refresh is
                // added before bomb, which sets their order in the saved JSON.
                var boomb = new BoombItem()
                {
                    Id = (int)ItemType.hexagonBoomb,
                    Times = 3,
                    IsCanUsered = 1
                };
                var resh = new ReshItem()
                {
                    Id = (int)ItemType.ReshItem,
                    Times = 3,
                    IsCanUsered = 1
                };
                items.Add(resh);
                items.Add(boomb);
            }
        }

        public bool IsUsingItem()
        {
            return isUseredItem;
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
            for (var i = 0; i < items.Count; i++)
            {
                // Clears isUseing on every item, so it is false both in memory and in the written
                // JSON.
                if (items[i].isUseing)
                {
                    items[i].isUseing = false;
                }
            }

            ObscuredPrefs.SetString(itemHexagonDateKey, JsonMapper.ToJson(items));
        }

        public void SetCurItem(Item item)
        {
            _curItem = item;
        }

        public Item GetCurItem()
        {
            return _curItem;
        }

        public void AddItem(int id , int count)
        {
            // GetItemType returns null for an id that is not in the list, and the next line would
            // then throw; the new count is not saved here, only on the next SaveItemDate or
            // successful TryUserItem.
            var item = GetItemType((ItemType) id);
            item.Times += count;
        }

        public Item GetItemType(ItemType itemType)
        {
            foreach (Item item in items)
            {
                if (item.Id == (int)itemType)
                {
                    return item;
                }
            }
            return null;
        }

        public int GetItemTypeCount(ItemType itemType)
        {
            foreach (Item item in items)
            {
                if (item.Id == (int)itemType)
                {
                    return item.Times;
                }
            }
            return 0;
        }


        public bool TryUserItem(int id)
        {
            Item itemValue = null;
            // Unlike the lookups above, this loop keeps the last item with a matching id, not the
            // first.
            foreach (Item item in items)
            {
                if (item.Id  == id)
                {
                    itemValue = item;
                }
            }

            // An item is used only when its Times is above 0; with 0 or less, or with an unknown
            // id, nothing changes and false is returned, which the main view takes as the cue to
            // offer a purchase.
            if (itemValue != null && itemValue.Times > 0)
            {
                itemValue.UserItem();
                if (itemValue.Id == (int)ItemType.hexagonBoomb)
                {
                    UI2048HexagonMainView.Instance.UpdateBoombItemCount();
                }
                else if (itemValue.Id == (int) ItemType.ReshItem)
                {
                    UI2048HexagonMainView.Instance.UpdateReshItemCount();
                }
                SaveItemDate();
                return true;
            }

            return false;
        }

    }
}
