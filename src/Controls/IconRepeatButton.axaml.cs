/*
 * A RepeatButton with an icon beside its text that sizes itself from Size and IconPlacement. It
 * follows the same steps as IconButton, but it has no IsSelected and rearranges the template grid
 * without first checking for a visual root. OnApplyTemplate finds the parts, lays out the grid,
 * and derives the height and corner radius, then repeats both on each IconPlacement change. A Size
 * change redoes the size and raises IconFontSize's change by hand.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Media;
using Torbelio.Baselib.Enums.Core;
using Torbelio.Baselib.Enums.Motion;
using Torbelio.Baselib.Enums.UI;
using Torbelio.Controls.Converters;

namespace Torbelio.Controls.Controls;

public class IconRepeatButton : RepeatButton
{
    public static readonly StyledProperty<PlacementDirection> IconPlacementProperty =
        AvaloniaProperty.Register<IconRepeatButton, PlacementDirection>(
            nameof(IconPlacement), PlacementDirection.Top);

    public static readonly StyledProperty<Avalonia.Media.IImage> IconProperty =
        AvaloniaProperty.Register<IconRepeatButton, Avalonia.Media.IImage>(nameof(Icon));

    public static readonly StyledProperty<ControlSize> SizeProperty =
        AvaloniaProperty.Register<IconRepeatButton, ControlSize>(
            nameof(Size), ControlSize.Medium);

    public static readonly DirectProperty<IconRepeatButton, double> IconFontSizeProperty =
        AvaloniaProperty.RegisterDirect<IconRepeatButton, double>(nameof(IconFontSize), o => o.IconFontSize);

    /// <summary>
    /// Set from the template in OnApplyTemplate. While it is null, UpdateLayoutForPlacement does
    /// nothing.
    /// </summary>
    private TextBlock _contentTextBlock;

    private Image _iconImageControl;

    /// <summary>
    /// The height UpdateControlSize computed last, so that a later Size or IconPlacement change
    /// computes it anew.
    /// </summary>
    private double _computedHeight = double.NaN;

    static IconRepeatButton()
    {
        AffectsRender<IconRepeatButton>(IconPlacementProperty, IconProperty, IconFontSizeProperty, SizeProperty);

        IconPlacementProperty.Changed.AddClassHandler<IconRepeatButton>((x, _) => x.UpdateControlSize());
        // The getter of a direct property already sees the new Size, so the old IconFontSize
        // passed here is recomputed from the old Size with the same formula.
        SizeProperty.Changed.AddClassHandler<IconRepeatButton>((x, e) =>
        {
            // IconFontSize follows Size, so its change is raised for the template's text.
            x.RaisePropertyChanged(IconFontSizeProperty, Math.Max(9, 11 + (int)e.GetOldValue<ControlSize>() * 2), x.IconFontSize);
            x.UpdateControlSize();
        });
    }

    public PlacementDirection IconPlacement
    {
        get => GetValue(IconPlacementProperty);
        set => SetValue(IconPlacementProperty, value);
    }

    public IImage Icon
    {
        get => GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }

    public ControlSize Size
    {
        get => GetValue(SizeProperty);
        set => SetValue(SizeProperty, value);
    }

    /// <summary>
    /// 11 plus twice the integer value of Size, never below 9. For example, 1 gives 13 and -4 gives
    /// 3, which is raised to 9.
    /// </summary>
    public double IconFontSize => Math.Max(9, 11 + (int)Size * 2);

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        _iconImageControl = e.NameScope.Find<Image>("PartIconImage");
        _contentTextBlock = e.NameScope.Find<TextBlock>("PartContentText");

        UpdateLayoutForPlacement();
        UpdateControlSize();

        // The observable reports the current placement as soon as it is subscribed, so layout and
        // sizing run a second time here before any change.
        this.GetObservable(IconPlacementProperty).Subscribe(_ =>
        {
            UpdateLayoutForPlacement();
            UpdateControlSize();
        });
    }

    private void UpdateControlSize()
    {
        // An explicit height is kept; only an unset or zero height, or the one derived here before,
        // is derived from Size and IconPlacement.
        if (double.IsNaN(Height) || Height == 0 || Height == _computedHeight)
        {
            // With an icon size of 24 and a spacing of 6, Left or Right gives 2 * 5 + 24 = 34. Top
            // or Bottom adds IconFontSize, giving 47 at font size 13.
            var height = SizeResourceSelector.GetIconSize(Size);
            var padding = SizeResourceSelector.GetSpacing(Size);

            if (IconPlacement == PlacementDirection.Top || IconPlacement == PlacementDirection.Bottom)
                Height = 2 * (padding - 1) + height + IconFontSize;
            else
                Height = 2 * (padding - 1) + height;
            _computedHeight = Height;
        }

        // A height of 47 gives 8.46. With a width of 15, the cap of 40% of the width, which is 6,
        // wins. The result is then held between 4 and 24.
        var cornerRadius = double.IsNaN(Width) ? Height * 0.18 : Math.Min(Height * 0.18, Width * 0.4);
        CornerRadius = new CornerRadius(Math.Clamp(cornerRadius, 4, 24));
    }

    private void UpdateLayoutForPlacement()
    {
        if (_iconImageControl == null || _contentTextBlock == null)
            return;

        // The rows or columns are only rearranged when the image sits directly in a Grid.
        if (_iconImageControl.Parent is not Grid contentGrid)
            return;

        contentGrid.RowDefinitions.Clear();
        contentGrid.ColumnDefinitions.Clear();

        // Each case sets only the index along its own axis: rows for Top and Bottom, columns for
        // Left and Right. Any Code other than the four named ones is laid out like Top.
        switch (IconPlacement.Code)
        {
            case "Top":
            default:
                contentGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
                contentGrid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
                Grid.SetRow(_iconImageControl, 0);
                Grid.SetRow(_contentTextBlock, 1);
                break;

            case "Bottom":
                contentGrid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
                contentGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
                Grid.SetRow(_contentTextBlock, 0);
                Grid.SetRow(_iconImageControl, 1);
                break;

            case "Left":
                contentGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
                contentGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
                Grid.SetColumn(_iconImageControl, 0);
                Grid.SetColumn(_contentTextBlock, 1);
                break;

            case "Right":
                contentGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
                contentGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
                Grid.SetColumn(_contentTextBlock, 0);
                Grid.SetColumn(_iconImageControl, 1);
                break;
        }

        // Without an icon, Padding is left as it was. Side placements pad more horizontally, and
        // stacked placements pad more vertically.
        if (Icon != null)
            Padding = IconPlacement.Code is "Left" or "Right"
                ? new Thickness(6, 3, 6, 3)
                : new Thickness(3, 4, 3, 4);
    }
}
