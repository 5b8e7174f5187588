// Stand-in for the maker's base library (Torbelio.Baselib), which no registry serves.
using Torbelio.Baselib.Enums.Core;

namespace Torbelio.Baselib.Enums.Motion;

/// <summary>
/// 运动轴：由轴名构造，同名的两个轴相等
/// </summary>
public sealed class AlisAxesType(string name) : Enumeration(name, name)
{
    public static implicit operator AlisAxesType(string name) => new(name);
}

/// <summary>
/// 点动方向：Value 为 +1 或 -1
/// </summary>
public sealed class MoveDirection : Enumeration
{
    public static readonly MoveDirection XPositive = new("XPositive", "X+", 1);
    public static readonly MoveDirection XNegative = new("XNegative", "X-", -1);
    public static readonly MoveDirection YPositive = new("YPositive", "Y+", 1);
    public static readonly MoveDirection YNegative = new("YNegative", "Y-", -1);
    public static readonly MoveDirection ZPositive = new("ZPositive", "Z+", 1);
    public static readonly MoveDirection ZNegative = new("ZNegative", "Z-", -1);

    private MoveDirection(string code, string desc, int value) : base(code, desc) => Value = value;

    /// <summary>
    /// 方向符号
    /// </summary>
    public int Value { get; }
}

/// <summary>
/// 点动步长模式
/// </summary>
public enum StepMode
{
    MM0_05,
    MM0_1,
    MM0_5,
    MM1_0,
    Custom
}
