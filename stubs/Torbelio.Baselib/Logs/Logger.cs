// Stand-in for the maker's base library (Torbelio.Baselib), which no registry serves.
using System;

namespace Torbelio.Baselib.Logs;

/// <summary>
/// 日志：写到标准错误
/// </summary>
public static class Logger
{
    public static void Error(string text) => Console.Error.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} [ERROR] {text}");
}
