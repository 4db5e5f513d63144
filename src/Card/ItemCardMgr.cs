/*
 * Manages a game's item cards and a separate item-use counter, storing both through ObscuredPrefs.
 * Init loads the common config table, reads the counter (defaulting to 5 and raising negatives to
 * 0), then restores the item list from saved JSON or seeds three default items. The use paths
 * (TryUserItem, TryUseRecycard) look up an item by Id, require a positive Times and refresh the
 * matching count on UICardMainView. SaveItemDate clears every item's isUseing flag and writes the
 * list back. The fail flag, can-use flag and in-use flag are plain booleans that callers set and
 * read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine.UI;
using Newtonsoft;
using Spine.Unity;
using LitJson;
using CodeStage.AntiCheat;
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;
using Math = System.Math;

namespace Card
{
    public class ItemCardMgr
    {

        /// <summary>
        /// Items are matched by their integer Id, and the ItemType enum values are cast to that Id
        /// for lookups.
        /// </summary>
        private List<Item> items = new List<Item>();


        private TableT<CommonConfig> _comTables;

        private const string itemCardDateKey = "itemCardDateKey";
        private const string itemCardCountKey = "itemCardCountKey";


        private bool _IsCanuse = true;

        private bool isUseredItem = false;

        private Item _curItem;

        private ObscuredTypes.ObscuredInt _itemCount;
        private bool _isFailFlag;


        public void SetFailFlag(bool value)
        {
            _isFailFlag = value;
        }
        public bool IsFailFlag
        {
            get { return _isFailFlag; }
        }
        public void Init()
        {
            _comTables = TableDatabase.Load<CommonConfig>("commonConfig");
            // When the key has never been written, the counter starts at 5.
            _itemCount = ObscuredTypes.ObscuredPrefs.GetInt(itemCardCountKey, 5);
            // A negative stored value becomes 0 and any other value is kept; for example, -2 gives
            // 0 and 3 gives 3.
            _itemCount = _itemCount.GetDecrypted() < 0 ? 0 : _itemCount.GetDecrypted();
            InitItemCount();
        }


        public ObscuredTypes.ObscuredInt ItemCount { get { return _itemCount; } }


        public void RecoverItemCount()
        {
            _itemCount = 5;
            ObscuredTypes.ObscuredPrefs.SetInt(itemCardCountKey, _itemCount);
        }

        public bool IsCanUseItem()
        {
            if (_isFailFlag) return false;

            return true;
        }
        public void UseItem()
        {
            // There is no check for zero here, so the stored value can go negative; Init raises it
            // back to 0 on the next load.
            _itemCount--;
            ObscuredTypes.ObscuredPrefs.SetInt(itemCardCountKey, _itemCount);
        }



        void InitItemCount()
        {
            if (ObscuredTypes.ObscuredPrefs.HasKey(itemCardDateKey))
            {
                // LitJson builds each entry as the base Item type, so the loop below rebuilds
                // entries with Id 3, 4 or 5 as their matching subclass, copying Id, isUseing,
                // IsCanUsered and Times. Entries with any other Id stay as base Item.
                items = JsonMapper.ToObject<List<Item>>(ObscuredTypes.ObscuredPrefs.GetString(itemCardDateKey));

                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].Id == 3)
                    {
                        items[i] = new ScissorItem() { Id = items[i].Id, isUseing = items[i].isUseing, IsCanUsered = items[i].IsCanUsered, Times = items[i].Times };
                    }
                    else if (items[i].Id == 4)
                    {
                        items[i] = new UniversalCardItem() { Id = items[i].Id, isUseing = items[i].isUseing, IsCanUsered = items[i].IsCanUsered, Times = items[i].Times };
                    }
                    else if (items[i].Id == 5)
                    {
                        items[i] = new RecycleCardItem() { Id = items[i].Id, isUseing = items[i].isUseing, IsCanUsered = items[i].IsCanUsered, Times = items[i].Times };
                    }
                }
            }
            else
            {
                // With no saved data, the list starts with three items: Scissor and UniversalCard
                // with 3 uses each, and RecycleCard with 2.
                items.Add(new ScissorItem() { Id = 3, Times = 3, IsCanUsered = 1 });
                items.Add(new UniversalCardItem() { Id = 4, Times = 3, IsCanUsered = 1 });
                items.Add(new RecycleCardItem() { Id = 5, Times = 2, IsCanUsered = 1 });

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
            // The isUseing flags are cleared before serializing, so a reloaded list never starts
            // with an item marked as in use.
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].isUseing)
                {
                    items[i].isUseing = false;
                }
            }
            ObscuredTypes.ObscuredPrefs.SetString(itemCardDateKey, JsonMapper.ToJson(items));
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
            Item tim = GetItemType((ItemType)id);
            // This adds to Times on the first item whose Id matches the given id.
            tim.Times += count;
        }

        public bool TryUserItem(int id)
        {
            Item currents = null;
            // The loop does not stop at the first match, so if Ids repeat, the last matching item
            // is the one used.
            foreach (var item in items)
            {
                if (item.Id == id)
                {
                    currents = item;
                }
            }
            // The item is used only if one with this Id exists and has Times above 0. The UI count
            // that gets refreshed depends on the Id: 4 is the universal card, 3 the scissor and 5
            // recycle.
            if (currents != null && currents.Times > 0 )
            {
                currents.UserItem();

                if (currents.Id == 4)
                {
                    UICardMainView.Instance.UpdateUniversalCardCount();
                }
                else if(currents.Id == 3)
                {
                    UICardMainView.Instance.UpdateScissorCount();
                }
                else if (currents.Id == 5)
                {
                    UICardMainView.Instance.UpdateRecycleCount();
                }
                return true;
            }
            return false;
        }

        public bool IsCanuseItemCount(ItemType itemType)
        {

            if (itemType==ItemType.HammerItem)
            {
                return GetHammerCount() > 0;
            }
            else if (itemType == ItemType.ExchangeItem)
            {
                return GetExchangeItemCount() > 0;
            }

            return false;
        }



        /// <summary>
        /// This looks up Id 1. The seeded list holds only Ids 3 to 5, so it returns 0 unless saved
        /// data contains that Id. GetExchangeItemCount does the same for Id 2.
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
        /// Returns the first item whose Id matches, or null when none does.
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
            return null ;
        }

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

        public bool TryUseRecycard()
        {
            if (GetItemTypeCount(ItemType.RecycleCard) > 0)
            {
                // Times is decremented here directly rather than through UserItem, after the count
                // check above has confirmed it is positive.
                GetItemType(ItemType.RecycleCard).Times--;
                UICardMainView.Instance.UpdateRecycleCount();
                return true;
            }
            return false;
        }
    }
}
