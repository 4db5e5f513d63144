/// <summary>
/// The envelope of every server answer: code 1 means success, msg says why not.
/// </summary>
public interface IRoot
{
    int code { get; set; }
    string msg { get; set; }
}
