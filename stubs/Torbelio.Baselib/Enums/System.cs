// Stand-in for the maker's base library (Torbelio.Baselib), which no registry serves.
using Avalonia.Media;
using Torbelio.Baselib.Enums.Core;

namespace Torbelio.Baselib.Enums.System;

/// <summary>
/// 系统状态：颜色与描述
/// </summary>
public sealed class SystemState(string code, string desc, IBrush brush) : Enumeration(code, desc)
{
    public static readonly SystemState Stopped = new("Stopped", "停止", Brushes.Gray);
    public static readonly SystemState Running = new("Running", "运行中", Brushes.LimeGreen);

    /// <summary>
    /// 状态色
    /// </summary>
    public IBrush Brush { get; } = brush;
}

/// <summary>
/// 单据状态：颜色与描述
/// </summary>
public sealed class DocumentStatus(string code, string desc, IBrush brush) : Enumeration(code, desc)
{
    /// <summary>
    /// 状态色
    /// </summary>
    public IBrush Brush { get; } = brush;
}
