/*
 * Scissor item that only keeps the Times count: AddItem adds to it, and UserItem and EndUserItem
 * each subtract one with no other effect in this code.
 */
using DG.Tweening;

namespace Card
{
    public class ScissorItem : Item
    {
        public override void AddItem(int count)
        {
            this.Times += count;
        }
        public override void UserItem()
        {
            this.Times--;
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

        void PlayScissorAni(Card Card)
        {

        }
    }
}
