/// <summary>
/// Marks a class that registers message handlers with CMsgDispatcher.
/// </summary>
public interface IMsgReceiver
{
}
