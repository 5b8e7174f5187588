// Stand-in for the maker's base library (Torbelio.Baselib), which no registry serves.
namespace Torbelio.Baselib.Messaging.Messages.System;

/// <summary>
/// 通知消息
/// </summary>
public record NoticeMessage(string Level, string Text)
{
    public static NoticeMessage Error(string text) => new("Error", text);
}
