/*
 * Base class for usable items: it holds an id, remaining uses and flags, with empty virtual hooks
 * that subclasses such as the hammer override.
 */
namespace Tieline
{
    public class Item : ItemInfo
    {
        public int Id;
        public int Times;
        public int IsCanUsered;
        public bool isUseing;
        public virtual void AddItem(int count)
        {
        }

        public virtual void EndUserItem(TielieNum TielieNum)
        {

        }

        public virtual void StartUserItem(TielieNum TielieNum)
        {

        }

        public virtual void UserItem()
        {

        }
    }
}
