/*
 * Base for the board tools. It holds an id, a remaining-use count in Times and an in-use flag, and
 * its virtual hooks do nothing until a subclass overrides them.
 */
using UnityEngine;

namespace Num2048
{
    public class Item: ItemInfo
    {
        /// <summary>
        /// Num2048.OnButtonClick treats Id 2 as the exchange tool and any other id as the hammer.
        /// </summary>
        public int Id;
        public int Times;
        public int IsCanUsered;
        public bool isUseing;

        public virtual void AddItem(int count)
        {
        }

        public virtual void EndUserItem(Num2048 num2048)
        {
        }

        public virtual void StartUserItem(Num2048 num2048)
        {
        }

        public virtual void UserItem()
        {
        }
    }
}
