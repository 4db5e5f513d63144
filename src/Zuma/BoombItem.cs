/*
 * Bomb item: AddItem adds to Times, UserItem spends one and asks ZumaMgr to use the bomb, and
 * EndUserItem spends one more after the base hook.
 */
using UnityEngine;

namespace Zuma
{
    public class BoombItem : Item
    {
        public override void AddItem(int count)
        {
            Times += count;
        }

        

        public override void UserItem()
        {
            Times--;
            ZumaMgr.Instance.UseBoombItem();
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
