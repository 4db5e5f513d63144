/*
 * Universal ball item: AddItem adds to Times, UserItem spends one and has ZumaMgr use the
 * universal ball, and EndUserItem runs the empty base hook and spends one more.
 */
using UnityEngine;

namespace Zuma
{
	public class UniversalBallItem : Item
	{
        public override void AddItem(int count)
        {
        
            Times += count;
         
        }

       

        public override void UserItem()
        {
            Times--;
            ZumaMgr.Instance.UseUniversalBallItem();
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
