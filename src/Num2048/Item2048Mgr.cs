/*
 * Keeps the 2048 game's power-up items and a separate shared use counter, and stores both with
 * ObscuredPrefs. Init must run first: it reads the counter and rebuilds the item list from saved
 * JSON, or seeds a default list when nothing is saved. Callers check IsCanUseItem and
 * IsCanuseItemCount, switch the in-use flag with StartUseItem and CloseUseItem, and spend the
 * counter with UseItem. The list is written back only by SaveItemDate. The board is reached
 * through Num2048Mgr._instance.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.SceneManagement;
namespace Num2048
{
    public class Item2048Mgr
    {
        /// <summary>
        /// 公共表
        /// </summary>
        TableT<CommonConfig> _comTables;
        //总物品
        const string itemDateKey = "itemDateKey";
        //道具数量
        const string itemCountKey = "itemCountKey";

        /// <summary>
        /// Filled by InitItemCount, and every lookup below matches entries by Id.
        /// </summary>
        List<Item> items = new List<Item>();
        bool isUseredItem;
        public void Init()
        {
            _comTables = TableDatabase.Load<CommonConfig>("commonConfig");
            // The counter defaults to 5 when no value is saved.
            _itemCount = ObscuredPrefs.GetInt(itemCountKey, 5);
            // A negative saved value is clamped to 0, so Init never yields a negative count; for
            // example a stored -3 becomes 0.
            _itemCount =_itemCount.GetDecrypted() < 0 ? 0 : _itemCount.GetDecrypted();
            InitItemCount();
           
           
        }

        #region Item
        /// <summary>
        /// 当前物品
        /// </summary>
        Item _curItem;
        /// <summary>
        /// 当前道具数量
        /// </summary>
        ObscuredInt _itemCount;
        /// <summary>
        /// 是 否展示失败界面
        /// </summary>
        bool _isFailFlag;
        public ObscuredInt ItemCount
        {
            get
            {
                return _itemCount;
            }
        }
        public void RecoverItemCount()
        {
            // Sets the counter back to the same default of 5 that Init uses and saves it at once.
            _itemCount = 5;
            ObscuredPrefs.SetInt(itemCountKey, _itemCount);
        }
        /// <summary>
        ///  是否可以使用物品
        /// </summary>
        /// <returns></returns>
        public bool IsCanUseItem()
        {
            // Refuses when the board holds exactly one block, and shows a tip saying items can't
            // be used then.
            if (Num2048Mgr._instance.NumCount() == 1)
            {
                SingBase<TipsMgr>.Instance.ShowTip("只剩一个方块时无法使用道具", 2, 90);
                return false;
            }
            return true;
        }
        bool _IsCanuse = true;

        public bool IsCanuse()
        {
            return _IsCanuse;
        }
        public void SetIscanuse(bool value)
        {
            _IsCanuse = value;
        }

        public void UseItem()
        {
            // The new value is saved right away, so the decrement lasts even if SaveItemDate is
            // never called.
            _itemCount--;//减去1个道具
            ObscuredPrefs.SetInt(itemCountKey, _itemCount);
        }
        void InitItemCount()
        {
            if (ObscuredPrefs.HasKey(itemDateKey))
            {
                // JsonMapper can only rebuild the base Item type, so each entry is then replaced
                // with a subclass that copies the four saved fields.
                items = JsonMapper.ToObject<List<Item>>(ObscuredPrefs.GetString(itemDateKey));
                for (int i = 0; i < items.Count; i++)
                {
                    // Only Id 2 becomes an ExchangePosItem; any other Id becomes a HammerItem.
                    if (items[i].Id == 2)
                    {
                        items[i] = new ExchangePosItem { Id=items[i].Id,isUseing=items[i].isUseing,IsCanUsered=items[i].IsCanUsered,Times=items[i].Times};
                    }else
                    {
                        items[i] = new HammerItem { Id = items[i].Id, isUseing = items[i].isUseing, IsCanUsered = items[i].IsCanUsered, Times = items[i].Times };
                    }
                  
                }


            }
            else
            {
               
                   
                
                // With no saved data, the list starts with one hammer and one exchange item, each
                // with 5 uses.
                items.Add(new HammerItem { Id =(int) ItemType.HammerItem, Times = 5, IsCanUsered=1 });
                items.Add(new ExchangePosItem { Id = (int)ItemType.ExchangeItem, Times = 5 ,IsCanUsered =1});


            }

        }


        public bool IsUsingItem()
        {
            return isUseredItem;
        }
        public void StartUseItem()
        {
            isUseredItem = true;
            Num2048Mgr._instance.UseitemAni();
        }
        public void CloseUseItem()
        {
            isUseredItem = false;
        }
        public void SaveItemDate()
        {
            for (int i = 0; i < items.Count; i++)
            {
                // The in-use state is cleared before saving, so a reloaded list never starts with
                // an item marked as in use.
                if (items[i].isUseing)
                {
                    items[i].isUseing = false;//关闭使用状态
                }
            }
            //重置道具使用状态
            ObscuredPrefs.SetString(itemDateKey, JsonMapper.ToJson(items));
        }

        public void SetCurItem(Item item)
        {
            _curItem = item;
        }

        public Item GetCurItem()
        {
            return _curItem;
        }

        public void AddItem(int id,int count)
        {
            // The id must match an entry in the list, because GetItemType returns null when none
            // does.
            GetItemType((ItemType)id).Times += count;
        }

        public void UserItem(int id)
        {
            Item _item=null;
            // The loop runs over the whole list, so if Ids repeat the last match is used; with no
            // match nothing happens.
            foreach (var item in items)
            {
                if (item.Id == id)
                {
                    _item = item;
                }
            }
            if (_item != null)
            {
                _item.UserItem();
            }
        }
        public int GetHammerCount()
        {
            foreach (var item in items)
            {
                if (item.Id ==(int)ItemType.HammerItem)
                {
                    // Returns the Times of the first matching entry, or 0 when no hammer is in the
                    // list.
                    return item.Times;
                }
            }
            return 0;
        }

        public bool IsCanuseItemCount(ItemType itemType)
        {
            if (itemType==ItemType.HammerItem)
            {
               return GetHammerCount() > 0;
            } 
            if (itemType == ItemType.ExchangeItem)
            {
                return GetExchangeItemCount() > 0;
            }
            // Any type other than the hammer and the exchange item is reported as not usable.
            return false;
        }
        public int GetExchangeItemCount()
        {
            foreach (var item in items)
            {
                if (item.Id ==(int)ItemType.ExchangeItem)
                {
                    return item.Times;
                }
            }
            return 0;
        }
        public Item GetItemType(ItemType itemType)
        {
            foreach (var item in items)
            {
                if (item.Id ==(int)itemType)
                {
                    return item;
                }
            }
            return null;
        }
        #endregion
    }
}
