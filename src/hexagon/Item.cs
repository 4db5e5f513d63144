/*
 * Game items: Item holds an id, a use count and virtual hooks that do nothing. ReshItem counts its
 * uses in Times, adding on AddItem and subtracting one in both UserItem and EndUserItem.
 */
using UnityEngine;
namespace hexagon
{
    public class Item:ItemInfo
    { 
        public int Id;
        public int Times;
        public int IsCanUsered;
        public bool isUseing;
        public virtual void AddItem(int count)
        {
            
        }

        public virtual void EndUserItem(Hexagon hexagon)
        {
            
        }

        public virtual void StartUserItem(Hexagon hexagon)
        {
           
        }

        public virtual void UserItem()
        {
        }
    }

    public class ReshItem : Item
    {
        public override void AddItem(int count)
        {
            Times += count;
        }

        public override void UserItem()
        {
            Times = Times - 1;
            // The count drops first, and then HexagonMgr refreshes the pieces.
            HexagonMgr.Instance.UseItemReshHexagon();
        }
        public override void StartUserItem(Hexagon hexagon)
        {
            base.StartUserItem(hexagon);
        }
        public override void EndUserItem(Hexagon hexagon)
        {
            base.EndUserItem(hexagon);
            Times = Times - 1;
        }
    }
}
