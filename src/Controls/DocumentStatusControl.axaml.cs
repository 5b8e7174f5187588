using System;
using Avalonia;
using Avalonia.Media;
using Torbelio.Baselib.Enums.System;
using Torbelio.Baselib.Enums.UI;

namespace Torbelio.Controls.Controls;

/// <summary>
/// 单据状态控件（标签+状态色+状态值）
/// </summary>
public class DocumentStatusControl : BaseTemplatedControl {

    #region 样式属性

    /// <summary>
    /// 标题统一左侧宽度。
    /// </summary>
    public static readonly StyledProperty<double> LabelWidthProperty =
        AvaloniaProperty.Register<DocumentStatusControl, double>(nameof(LabelWidth), 75.0);

    /// <summary>
    /// 标题名称
    /// </summary>
    public static readonly StyledProperty<string> StatusNameProperty =
        AvaloniaProperty.Register<DocumentStatusControl, string>(nameof(StatusName), "");

    /// <summary>
    /// 状态枚举值
    /// </summary>
    public static readonly StyledProperty<DocumentStatus> StatusProperty =
        AvaloniaProperty.Register<DocumentStatusControl, DocumentStatus>(nameof(Status));

    /// <summary>
    /// 状态图标
    /// </summary>
    public static readonly StyledProperty<IImage> IconProperty =
        AvaloniaProperty.Register<DocumentStatusControl, IImage>(nameof(Icon));

    /// <summary>
    /// 状态色
    /// </summary>
    public static readonly StyledProperty<IBrush> BrushProperty =
        AvaloniaProperty.Register<DocumentStatusControl, IBrush>(nameof(Brush), Brushes.Gray);

    /// <summary>
    /// 状态描述
    /// </summary>
    public static readonly StyledProperty<string> DescriptionProperty =
        AvaloniaProperty.Register<DocumentStatusControl, string>(nameof(Description), "未知");

    /// <summary>
    /// 文本前景色
    /// </summary>
    public static readonly StyledProperty<IBrush> TextForegroundProperty =
        AvaloniaProperty.Register<DocumentStatusControl, IBrush>(nameof(TextForeground), Brushes.Black);

    #endregion

    #region 公开属性
    /// <summary>
    /// 标题统一左侧宽度。
    /// </summary>
    public double LabelWidth { get => GetValue(LabelWidthProperty); set => SetValue(LabelWidthProperty, value); }

    /// <summary>
    /// 标题名称
    /// </summary>
    public string StatusName { get => GetValue(StatusNameProperty); set => SetValue(StatusNameProperty, value); }

    /// <summary>
    /// 状态枚举值
    /// </summary>
    public DocumentStatus Status { get => GetValue(StatusProperty); set => SetValue(StatusProperty, value); }

    /// <summary>
    /// 状态图标
    /// </summary>
    public IImage Icon { get => GetValue(IconProperty); set => SetValue(IconProperty, value); }

    /// <summary>
    /// 状态色（只读，由 Status 计算）
    /// </summary>
    public IBrush Brush { get => GetValue(BrushProperty); private set => SetValue(BrushProperty, value); }

    /// <summary>
    /// Status description shown beside the colour. The setter is private: OnStatusChanged derives
    /// it from Status, so a value set from outside would be overwritten on the next status change.
    /// </summary>
    public string Description { get => GetValue(DescriptionProperty); private set => SetValue(DescriptionProperty, value); }

    /// <summary>
    /// 文本前景色
    /// </summary>
    public IBrush TextForeground { get => GetValue(TextForegroundProperty); set => SetValue(TextForegroundProperty, value); }

    /// <summary>
    /// 浏览值字体大小，统一大中小（11、13、15）
    /// </summary>
    public double ValueFontSize => Math.Max(11, 11 + (int)Size * 2);

    /// <summary>
    /// 状态值改变事件
    /// </summary>
    private void OnStatusChanged() {

        // When Status is null the badge falls back to gray and the text "未知", so the template
        // always has a brush and a description to bind.
        Brush = Status?.Brush ?? Brushes.Gray;
        // Brush and Description are only refreshed here. Until Status changes for the first time
        // they keep their registered defaults, the same gray and "未知".
        Description = Status?.Desc ?? "未知";

    }
    #endregion

    #region 构造函数

    /// <summary>
    /// 浏览值字体大小的直接属性
    /// </summary>
    public static readonly DirectProperty<DocumentStatusControl, double> ValueFontSizeProperty =
            AvaloniaProperty.RegisterDirect<DocumentStatusControl, double>(
                nameof(ValueFontSize), o => o.ValueFontSize);


    // 静态构造函数用于触发属性的全局定义和通知机制
    static DocumentStatusControl() {

        // Registering these properties redraws the control when any of them changes. Layout is not
        // re-measured, so a LabelWidth change that needs a new size depends on the template's own
        // bindings.
        AffectsRender<DocumentStatusControl>(
                LabelWidthProperty,
                StatusNameProperty,
                StatusProperty,
                IconProperty,
                BrushProperty,
                DescriptionProperty,
                TextForegroundProperty,
                ValueFontSizeProperty);

        // 监听 Status 属性变化
        StatusProperty.Changed.AddClassHandler<DocumentStatusControl>(
            (s, e) => s.OnStatusChanged());

        // ValueFontSize follows Size, so its change is raised for the template.
        SizeProperty.Changed.AddClassHandler<DocumentStatusControl>((s, e) =>
            s.RaisePropertyChanged(ValueFontSizeProperty, Math.Max(11, 11 + (int)e.GetOldValue<ControlSize>() * 2), s.ValueFontSize));

    }
    #endregion

}
