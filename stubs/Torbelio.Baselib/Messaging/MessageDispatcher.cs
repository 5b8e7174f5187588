// Stand-in for the maker's base library (Torbelio.Baselib), which no registry serves.
using ReactiveUI;

namespace Torbelio.Baselib.Messaging.Core.Broadcast;

/// <summary>
/// 消息广播：把每条消息交给 ReactiveUI 的 MessageBus.Current，接收方用 MessageBus.Current.Listen&lt;T&gt;() 监听
/// </summary>
public class MessageDispatcher
{
    public static MessageDispatcher Current { get; } = new();

    public void Send<T>(T message) => MessageBus.Current.SendMessage(message);
}
