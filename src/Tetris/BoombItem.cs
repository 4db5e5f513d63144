/*
 * Bomb item: AddItem raises Times by count, UserItem spends one use and has TetrisMgr run the
 * bomb, and EndUserItem spends another use after the base hook.
 */
namespace Tetris
{
    /// <summary>
    /// 炸弹道具
    /// </summary>
    public class BoombItem : Item
    {
        public override void AddItem(int count)
        {
            Times += count;
        }

        public override void UserItem()
        {
            Times--;
            TetrisMgr.Instance.UseBoombItem();
        }

        public override void StartUserItem(TetrisCub Card)
        {
            base.StartUserItem(Card);

        }
        public override void EndUserItem(TetrisCub Card)
        {
            base.EndUserItem(Card);
            Times--;
        }
    }
}
