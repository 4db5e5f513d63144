/*
 * Recycle item: AddItem raises Times. UserItem spends one and calls
 * CardMgr.Instance.UserRecycleDestoryCard, and EndUserItem also spends one.
 */
namespace Card
{
    public class RecycleCardItem : Item
    {
        public override void AddItem(int count)
        {
            this.Times += count;
        }
        public override void UserItem()
        {
            this.Times--;
            CardMgr.Instance.UserRecycleDestoryCard();
        }

        public override void StartUserItem(Card Card)
        {
            base.StartUserItem(Card);
        }

        public override void EndUserItem(Card Card)
        {
            base.EndUserItem(Card);
            this.Times--;
        }
    }
}
