/// <summary>
/// Plain data record keyed by ID and LocID, holding one text string per language column.
/// </summary>
public class LanguageConfig : Conditionable
{
    public int ID;
    public string LocID;

    public string SimpleCN;

    public string English;
    public string Russian;
    public string German;
    public string French;
    public string Japanese;
    public string Korean;
    public string Spanish;
    public string SimpleTW;
}
