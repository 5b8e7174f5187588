/*
 * A Button that shows an icon beside its text and sizes itself from Size and IconPlacement.
 * Applying the template finds the image and text parts by name, rearranges the grid that holds
 * them for the placement, and derives a height and a corner radius. Both steps run again on each
 * IconPlacement change, and the size step also runs on each Size change. _computedHeight lets
 * later runs tell a derived height from one set elsewhere. IconFontSize is computed from Size, so
 * its change notice is raised by hand in the Size handler.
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

public class IconButton : Button
{
    public static readonly StyledProperty<PlacementDirection> IconPlacementProperty =
        AvaloniaProperty.Register<IconButton, PlacementDirection>(
            nameof(IconPlacement), PlacementDirection.Top);

    public static readonly StyledProperty<Avalonia.Media.IImage> IconProperty =
        AvaloniaProperty.Register<IconButton, Avalonia.Media.IImage>(nameof(Icon));

    public static readonly StyledProperty<ControlSize> SizeProperty =
        AvaloniaProperty.Register<IconButton, ControlSize>(
            nameof(Size), ControlSize.Medium);

    public static readonly StyledProperty<bool> IsSelectedProperty =
        AvaloniaProperty.Register<IconButton, bool>(
            nameof(IsSelected));

    public static readonly DirectProperty<IconButton, double> IconFontSizeProperty =
        AvaloniaProperty.RegisterDirect<IconButton, double>(nameof(IconFontSize), o => o.IconFontSize);
    
    /// <summary>
    /// Found by name in OnApplyTemplate. It is null before that, or when the template has no such
    /// part, and then UpdateLayoutForPlacement returns without touching the grid.
    /// </summary>
    private TextBlock _contentTextBlock;

    private Image _iconImageControl;

    /// <summary>
    /// The height UpdateControlSize computed last, so that a later Size or IconPlacement change
    /// computes it anew.
    /// </summary>
    private double _computedHeight = double.NaN;

    static IconButton()
    {
        AffectsRender<IconButton>(IconPlacementProperty, IconProperty, IconFontSizeProperty, IsSelectedProperty,
            SizeProperty);

        IconPlacementProperty.Changed.AddClassHandler<IconButton>((x, _) => x.UpdateControlSize());
        // A direct property's getter already reads the new Size, so the old IconFontSize is
        // rebuilt from the old Size with the same formula before the height is derived again.
        SizeProperty.Changed.AddClassHandler<IconButton>((x, e) =>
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

    public bool IsSelected
    {
        get => GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }

    /// <summary>
    /// Two points per integer step of Size, added to 11, with a floor of 9. A Size whose integer
    /// value is 2 gives 15, and one of -3 gives 5, which is raised to 9.
    /// </summary>
    public double IconFontSize => Math.Max(9, 11 + (int)Size * 2);

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        _iconImageControl = e.NameScope.Find<Image>("PartIconImage");
        _contentTextBlock = e.NameScope.Find<TextBlock>("PartContentText");

        // Both steps run here, then once more at once when the observable below is subscribed,
        // because it reports the current value first. After that they run on each IconPlacement
        // change.
        UpdateLayoutForPlacement();
        UpdateControlSize();

        this.GetObservable(IconPlacementProperty).Subscribe(_ =>
        {
            UpdateLayoutForPlacement();
            UpdateControlSize();
        });
    }

    private void UpdateControlSize()
    {
        // Only an unset (NaN) or zero height, or one that this method set, is computed here, so an
        // explicit Height from markup or code is never overwritten.
        if (double.IsNaN(Height) || Height == 0 || Height == _computedHeight)
        {
            // With an icon size of 16 and a spacing of 4, Top or Bottom gives 2 * 3 + 16 +
            // IconFontSize, which is 33 at font size 11. Left or Right gives 22, since the text
            // sits beside the icon.
            var height = SizeResourceSelector.GetIconSize(Size);
            var padding = SizeResourceSelector.GetSpacing(Size);

            if (IconPlacement == PlacementDirection.Top || IconPlacement == PlacementDirection.Bottom)
                Height = 2 * (padding - 1) + height + IconFontSize;
            else
                Height = 2 * (padding - 1) + height;
            _computedHeight = Height;
        }

        // 18% of the height, capped at 40% of a set width, then held between 4 and 24. A height of
        // 33 gives 5.94. A height of 10 gives 1.8, which is raised to 4. A height of 100 with a
        // width of 20 gives 8.
        var cornerRadius = double.IsNaN(Width) ? Height * 0.18 : Math.Min(Height * 0.18, Width * 0.4);
        CornerRadius = new CornerRadius(Math.Clamp(cornerRadius, 4, 24));
    }

    private void UpdateLayoutForPlacement()
    {
        if (_iconImageControl == null || _contentTextBlock == null)
            return;

        // Off the visual tree, the grid keeps the template's own layout until a later
        // IconPlacement change.
        if (VisualRoot == null)
            return;

        if (_iconImageControl.Parent is not Grid contentGrid)
            return;

        contentGrid.RowDefinitions.Clear();
        contentGrid.ColumnDefinitions.Clear();

        // Matches on the placement's Code string, and any other Code is laid out like Top. Each
        // case sets both the row and the column of both parts, so no index from an earlier
        // placement stays behind.
        switch (IconPlacement.Code)
        {
            case "Top":
            default:
                contentGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
                contentGrid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
                Grid.SetRow(_iconImageControl, 0);
                Grid.SetRow(_contentTextBlock, 1);
                Grid.SetColumn(_iconImageControl, 0);
                Grid.SetColumn(_contentTextBlock, 0);
                break;

            case "Bottom":
                contentGrid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
                contentGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
                Grid.SetRow(_contentTextBlock, 0);
                Grid.SetRow(_iconImageControl, 1);
                Grid.SetColumn(_iconImageControl, 0);
                Grid.SetColumn(_contentTextBlock, 0);
                break;

            case "Left":
                contentGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
                contentGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
                Grid.SetColumn(_iconImageControl, 0);
                Grid.SetColumn(_contentTextBlock, 1);
                Grid.SetRow(_iconImageControl, 0);
                Grid.SetRow(_contentTextBlock, 0);
                break;

            case "Right":
                contentGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
                contentGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
                Grid.SetColumn(_contentTextBlock, 0);
                Grid.SetColumn(_iconImageControl, 1);
                Grid.SetRow(_iconImageControl, 0);
                Grid.SetRow(_contentTextBlock, 0);
                break;
        }

        // Padding changes only when an icon is set; otherwise it keeps its value. Side placements
        // get wider horizontal padding, and stacked ones get taller vertical padding.
        if (Icon != null)
            Padding = IconPlacement.Code is "Left" or "Right"
                ? new Thickness(6, 3, 6, 3)
                : new Thickness(3, 4, 3, 4);
    }
}
