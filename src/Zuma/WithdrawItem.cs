/*
 * Withdraw item: AddItem adds to Times, UserItem spends one, calls ZumaMgr.UseWithdrawItem and
 * plays the back sound, and EndUserItem spends one more. Times is never clamped at zero.
 */
using UnityEngine;

namespace Zuma
{
	public class WithdrawItem : Item
	{
        public override void AddItem(int count)
        {

            Times += count;

        }

        public override void UserItem()
        {
            Times--;
            ZumaMgr.Instance.UseWithdrawItem();
            AudiosZumaMgr.Instance().PlaySound(SoundName.back);
        }

        public override void StartUserItem(Ball Card)
        {
            base.StartUserItem(Card);
        }

        public override void EndUserItem(Ball Card)
        {
            base.EndUserItem(Card);
            Times--;
        }
    }
}
