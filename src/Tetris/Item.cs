/*
 * Base record for an item: Id selects the kind, Times holds the remaining uses, and the virtual
 * hooks do nothing here and are overridden per kind. Its public fields are what ItemTetrisMgr
 * stores as JSON.
 */
using UnityEngine.UI;

namespace Tetris
{
    public class Item : ItemInfo
    {
        public int Id;
        /// <summary>
        /// 道具是否关闭
        /// </summary>
        public int IsCanUsered;
        /// <summary>
        /// 道具的数量
        /// </summary>
        public int Times = 0;

        public bool isUseing = false;

        public virtual void AddItem(int count)
        {
        }

        public virtual void EndUserItem(TetrisCub Card)
        {
        }

        public virtual void StartUserItem(TetrisCub Card)
        {
        }

        public virtual void UserItem()
        {
        }
    }
}
