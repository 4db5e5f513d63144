/// <summary>
/// Plain data record pairing a Level with its UpLevelExp value and three name strings.
/// </summary>
public class ExpConfig : Conditionable
{
    public int Level;

    public int UpLevelExp;

    public string Name;

    public string NameIcon;

    public string NameleveIcon;
}
