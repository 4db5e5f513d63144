/*
 * A countable item: AddItem adds charges to Times, while UserItem and EndUserItem each spend one,
 * with UserItem also asking HexagonMgr to run its boomb effect.
 */
namespace hexagon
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
            HexagonMgr.Instance.UseItemBoombHexagon();
        }

        public override void StartUserItem(Hexagon hexagon)
        {
            base.StartUserItem(hexagon);
        }

        public override void EndUserItem(Hexagon hexagon)
        {
            base.EndUserItem(hexagon);
            Times--;
        }
    }
}
