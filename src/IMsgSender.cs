/// <summary>
/// Marks a class that sends messages through CMsgDispatcher.
/// </summary>
public interface IMsgSender
{
}
