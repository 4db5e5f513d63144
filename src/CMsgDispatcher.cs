using System.Collections.Generic;

/// <summary>
/// Synchronous message hub: DispatchMessage calls every handler registered for the type, in the
/// order they were added, before it returns.
/// </summary>
public static class CMsgDispatcher
{
    public delegate void MessageHandler(params object[] param);

    private class HandlerEntry
    {
        public IMsgReceiver Receiver;
        public MessageHandler Handler;
    }

    private static readonly Dictionary<ECustomMessageType, List<HandlerEntry>> _handlers = new Dictionary<ECustomMessageType, List<HandlerEntry>>();

    public static void AddMessageHandler(IMsgReceiver receiver, ECustomMessageType type, MessageHandler handler)
    {
        if (!_handlers.TryGetValue(type, out var list))
        {
            list = new List<HandlerEntry>();
            _handlers[type] = list;
        }
        list.Add(new HandlerEntry { Receiver = receiver, Handler = handler });
    }

    /// <summary>
    /// The sender may be null. A handler added while a message is being delivered gets the next
    /// message; one removed meanwhile is not called.
    /// </summary>
    public static void DispatchMessage(IMsgSender sender, ECustomMessageType type, params object[] param)
    {
        if (!_handlers.TryGetValue(type, out var list))
        {
            return;
        }
        foreach (var entry in list.ToArray())
        {
            if (list.Contains(entry))
            {
                entry.Handler(param);
            }
        }
    }

    public static void RemoveAllMessageHandler(IMsgReceiver receiver)
    {
        foreach (var list in _handlers.Values)
        {
            list.RemoveAll(entry => ReferenceEquals(entry.Receiver, receiver));
        }
    }
}
