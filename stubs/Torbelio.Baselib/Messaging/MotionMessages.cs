// Stand-in for the maker's base library (Torbelio.Baselib), which no registry serves.
using Torbelio.Baselib.Enums.Motion;

namespace Torbelio.Baselib.Messaging.Message.Motion;

/// <summary>
/// 轴相对移动请求，Step 单位毫米，带方向符号
/// </summary>
public record AxisMoveMessage(AlisAxesType Axis, double Step);

/// <summary>
/// 轴回零请求
/// </summary>
public record AxisHomeMessage(AlisAxesType Axis);

/// <summary>
/// 轴已停止
/// </summary>
public record AxisStoppedMessage(AlisAxesType AlisAxis);
