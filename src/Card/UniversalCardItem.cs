/*
 * Universal-card item: AddItem raises Times. UserItem spends one and calls
 * CardMgr.Instance.SetCurCardUniverCard, and EndUserItem spends one as well.
 */
namespace Card
{
    public class UniversalCardItem : Item
    {
        public override void AddItem(int count)
        {
            this.Times += count;
        }
        public override void UserItem()
        {
            this.Times--;
            CardMgr.Instance.SetCurCardUniverCard();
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
