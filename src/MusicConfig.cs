/// <summary>
/// Plain data record with an Id, Type, MusicName and float Volume.
/// </summary>
public class MusicConfig :Conditionable
{
    public int Id;
    public string Des;
    public int Type;
    public string MusicName;
    public float Volume;


}
