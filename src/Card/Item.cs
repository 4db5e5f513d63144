/*
 * Base for usable items, holding an Id and a Times counter. Its virtual hooks for adding,
 * starting, performing and ending a use are empty, so subclasses override them. Serializable lets
 * Unity store it.
 */
using System;
using UnityEngine;

namespace Card
{
    [Serializable]
    public class Item : ItemInfo
    {
        public int Id;
        public int Times;
        public int IsCanUsered = 0;

        public bool isUseing = false;
        public virtual void AddItem(int count)
        {
        }

        public virtual void EndUserItem(Card Card)
        {
        }

        public virtual void StartUserItem(Card Card)
        {
            
        }

        public virtual void UserItem()
        {
        }
    }
}
