/*
 * Universal item whose Times counter tracks stock. AddItem adds to it, UserItem spends one and
 * calls TetrisMgr.UseUnivalitem, and EndUserItem spends one after the base end step.
 */
namespace Tetris
{
    /// <summary>
    /// 万能道具
    /// </summary>
    public class UniversalTetrisItem:Item
    {
        public override void AddItem(int count)
        {
            Times += count;

        }

        public override void UserItem()
        {
            Times -= 1;
            TetrisMgr.Instance.UseUnivalitem();
        }

        public override void StartUserItem(TetrisCub Card)
        {
            base.StartUserItem(Card);
        }

        public override void EndUserItem(TetrisCub Card)
        {
            base.EndUserItem(Card);
            Times -= 1;
        }
    }
}
