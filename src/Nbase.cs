/*
 * Generic base that turns a JSON reply into a typed root object of T, which must implement IRoot
 * and have a parameterless constructor. DoJsonOnCode checks the reply's code and, on any value
 * other than 1, reports the error and resets root to a fresh T. DoJsonNOCode stores the parse
 * result without any check.
 */
using LitJson;

public abstract class Nbase<T> where T : IRoot, new()
{
    protected T root { get; set; }

    /// <summary>
    /// Used as the sender when the 返回值错误 message is dispatched.
    /// </summary>
    protected IMsgSender msgSender;

    /// <summary>
    /// 有code 数据比
    /// </summary>
    public virtual void DoJsonOnCode(string json)
    {
         
        root = JsonMapper.ToObject<T>(json) ?? new T(); // an empty reply (failed request) counts as an error
        // Any code other than 1 is an error. The message text goes to the log, to receivers of
        // 返回值错误, and to a generic tip dialog.
        if (root.code != 1)
        {
            UnityEngine.Debug.LogError("错误:" + root.msg+" "+typeof(T));
            UnityEngine.Debug.LogError("返回的json:  "+ json);

            CMsgDispatcher.DispatchMessage(msgSender, ECustomMessageType.返回值错误, root.msg);
            UITipDiolog.Show("网络连接错误");

            // Replacing root with a default object means later readers see empty data rather than
            // the error payload.
            root = new T();
        }
    }

    /// <summary>
    /// Parses without storing into root and without checking code.
    /// </summary>
    public virtual   T GetObj(string json)
    {
        return JsonMapper.ToObject<T>(json);
    }

    /// <summary>
    /// 没有code的数据筛选
    /// </summary>
    public virtual void DoJsonNOCode(string json)
    {
        root = JsonMapper.ToObject<T>(json);
         
    }
    
}
