// Stand-in for the maker's base library (Torbelio.Baselib), which no registry serves.
using Torbelio.Baselib.Enums.Core;

namespace Torbelio.Baselib.Enums.UI;

/// <summary>
/// 控件尺寸：其整数值驱动字体、宽度与高度的计算（小、中、大 = 11、13、15 号字）
/// </summary>
public enum ControlSize
{
    Small = 0,
    Medium = 1,
    Large = 2,
    Default = Small
}

/// <summary>
/// 标签文本动画效果
/// </summary>
public enum AnimationEffect
{
    None,
    Breathing,
    Flicker,
    Warn,
    Rainbow,
    Dazzling
}

/// <summary>
/// 图标相对文本的位置
/// </summary>
public sealed class PlacementDirection : Enumeration
{
    public static readonly PlacementDirection Top = new("Top", "上");
    public static readonly PlacementDirection Bottom = new("Bottom", "下");
    public static readonly PlacementDirection Left = new("Left", "左");
    public static readonly PlacementDirection Right = new("Right", "右");

    private PlacementDirection(string code, string desc) : base(code, desc) { }
}
