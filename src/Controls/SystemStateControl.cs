/*
 * A labelled status indicator that shows a SystemState with an icon. Brush and Description are
 * derived from the current status whenever Status changes. Callers set Status, Icon and
 * TextForeground; Brush and Description can only be read.
 */
using Avalonia;
using Avalonia.Media;
using Torbelio.Baselib.Enums.System;

namespace Torbelio.Controls.Controls;

public class SystemStateControl : BaseLabelTemplatedControl
{
    public static readonly StyledProperty<SystemState> StatusProperty =
        AvaloniaProperty.Register<SystemStateControl, SystemState>(nameof(Status));

    public static readonly StyledProperty<IImage> IconProperty =
        AvaloniaProperty.Register<SystemStateControl, IImage>(nameof(Icon));

    public static readonly StyledProperty<IBrush> BrushProperty =
        AvaloniaProperty.Register<SystemStateControl, IBrush>(nameof(Brush), Brushes.Gray);

    public static readonly StyledProperty<string> DescriptionProperty =
        AvaloniaProperty.Register<SystemStateControl, string>(nameof(Description), "未知");

    public static readonly StyledProperty<IBrush> TextForegroundProperty =
        AvaloniaProperty.Register<SystemStateControl, IBrush>(nameof(TextForeground), Brushes.Black);

    static SystemStateControl()
    {
        AffectsRender<SystemStateControl>(StatusProperty, IconProperty, BrushProperty, DescriptionProperty,
            TextForegroundProperty);

        // Only a change of Status refreshes Brush and Description. Until Status changes, they keep
        // their registered defaults, the gray and "未知" of no status.
        StatusProperty.Changed.AddClassHandler<SystemStateControl>((s, e) => s.OnStatusChanged());
    }

    public SystemState Status
    {
        get => GetValue(StatusProperty);
        set => SetValue(StatusProperty, value);
    }

    public IImage Icon
    {
        get => GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    /// <summary>
    /// There is no setter. The value is written only by OnStatusChanged.
    /// </summary>
    public IBrush Brush => GetValue(BrushProperty);

    /// <summary>
    /// Like Brush, this is read-only and is written only by OnStatusChanged.
    /// </summary>
    public string Description => GetValue(DescriptionProperty);

    public IBrush TextForeground
    {
        get => GetValue(TextForegroundProperty);
        set => SetValue(TextForegroundProperty, value);
    }

    private void OnStatusChanged()
    {
        // A null Status, or a status whose Brush is null, falls back to gray. This matches the
        // registered default.
        SetValue(BrushProperty, Status?.Brush ?? Brushes.Gray);
        // A null Status or a null Desc falls back to the registered default text.
        SetValue(DescriptionProperty, Status?.Desc ?? "未知");
    }
}
