/*
 * Headless Avalonia UI tests for the library's buttons, panels and helpers. Each test builds
 * controls and shows them through the shared TestHelpers. It then checks template parts, grid
 * placement and bounds, or sends simulated mouse presses to the window. Expected sizes follow from
 * SizeResourceSelector: for Large, the 24 px icon edge and the spacing of 8 reappear in the
 * expected heights.
 */
using System.Linq;
using System.Reactive;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using ReactiveUI;
using Torbelio.Baselib.Enums.UI;
using Torbelio.Controls.Base.Utils;
using Torbelio.Controls.Controls;
using Xunit;
using static Torbelio.Controls.Tests.TestHelpers;

namespace Torbelio.Controls.Tests;

public class ButtonAndPanelTests
{
    /// <summary>
    /// A blank 8×8 bitmap serves only as image content. The image part is sized from ControlSize,
    /// so a Large button still shows it 24 wide.
    /// </summary>
    private static readonly IImage Icon = new WriteableBitmap(new PixelSize(8, 8), new Vector(96, 96), PixelFormat.Bgra8888, AlphaFormat.Premul);

    [AvaloniaFact]
    public void IconButton_PlacesIconSizesFromSizeAndRunsCommand()
    {
        var clicks = 0;
        var left = new IconButton { Content = "Left", Icon = Icon, IconPlacement = PlacementDirection.Left, Command = ReactiveCommand.Create(() => { clicks++; }) };
        var top = new IconButton { Content = "Top", Icon = Icon, Size = ControlSize.Large };
        var window = Show(new StackPanel { Children = { left, top } });

        var leftGrid = (Grid)Part<Image>(left, "PartIconImage").Parent!;
        // Left placement splits the grid into two columns, with the icon in column 0 and the text
        // in column 1.
        Assert.Equal((2, 0, 1), (leftGrid.ColumnDefinitions.Count, Grid.GetColumn(Part<Image>(left, "PartIconImage")), Grid.GetColumn(Part<TextBlock>(left, "PartContentText"))));
        var topGrid = (Grid)Part<Image>(top, "PartIconImage").Parent!;
        // Top placement uses two rows instead, and the text sits in row 1 below the icon.
        Assert.Equal((2, 1), (topGrid.RowDefinitions.Count, Grid.GetRow(Part<TextBlock>(top, "PartContentText"))));
        Assert.Equal(24, Part<Image>(top, "PartIconImage").Bounds.Width);
        // Trace for the Large top button: twice (8 − 1) is 14, plus the 24 icon, plus 15 for the
        // text row, gives 53.
        Assert.Equal((30d, 2 * (8 - 1) + 24 + 15d), (left.Height, top.Height));
        top.IconPlacement = PlacementDirection.Left;
        // Moving the icon to the left drops the text row, so the height becomes 14 + 24 = 38. It
        // is checked right after the setter, so Height must follow the property change without a
        // layout pass.
        Assert.Equal(2 * (8 - 1) + 24, top.Height);

        window.MouseDown(CenterOf(left, window), MouseButton.Left);
        window.MouseUp(CenterOf(left, window), MouseButton.Left);
        // A single press and release at the button's centre must run the bound command exactly
        // once.
        Assert.Equal(1, clicks);
    }

    [AvaloniaFact]
    public void IconButton_ShowsIsSelected()
    {
        var button = new IconButton { Content = "Sel", IsSelected = true };
        Show(button);

        // A selected button paints its PartBorder with the solid colour #CCE4F7.
        Assert.Equal(Color.Parse("#CCE4F7"), ((ISolidColorBrush)Part<Border>(button, "PartBorder").Background!).Color);
    }

    [AvaloniaFact]
    public void IconRepeatButton_RepeatsClickWhileHeld()
    {
        var clicks = 0;
        var button = new IconRepeatButton { Content = "Hold", Icon = Icon, IconPlacement = PlacementDirection.Right };
        button.Click += (_, _) => clicks++;
        var window = Show(button);

        window.MouseDown(CenterOf(button, window), MouseButton.Left);
        // The mouse stays down while the click count is watched, so a repeat button must raise
        // Click several times before the release.
        Watch(800, () => clicks);
        window.MouseUp(CenterOf(button, window), MouseButton.Left);

        Assert.True(clicks > 1, $"{clicks} clicks");
        // Right placement puts the icon in column 1, after the text.
        Assert.Equal(1, Grid.GetColumn(Part<Image>(button, "PartIconImage")));
        button.Size = ControlSize.Large;
        // Changing Size after the button is shown recomputes the height for Large: 2 × 7 + 24 =
        // 38.
        Assert.Equal(2 * (8 - 1) + 24, button.Height);
    }

    [AvaloniaFact]
    public void GroupBoxAndHeaderPanel_ShowHeaderOverContent()
    {
        var content = new Border { Height = 20 };
        var group = new GroupBox { Header = "Group", HeaderFontSize = 18, Content = content };
        var first = new Border { Height = 10 };
        var second = new Border { Height = 10 };
        var panel = new HeaderPanel { Header = "Panel", Spacing = 7, Items = { first, second } };
        Show(new StackPanel { Children = { group, panel } });

        var groupHeader = All<TextBlock>(group).Single(t => t.Text == "Group");
        Assert.Equal(18, groupHeader.FontSize);
        // The bottom of the header, mapped into the group's coordinates, must not be below the top
        // of the content.
        Assert.True(groupHeader.TranslatePoint(new Point(0, groupHeader.Bounds.Height), group)!.Value.Y <= content.TranslatePoint(default, group)!.Value.Y);
        var panelHeader = All<TextBlock>(panel).Single(t => t.Text == "Panel");
        Assert.True(panelHeader.TranslatePoint(new Point(0, panelHeader.Bounds.Height), panel)!.Value.Y <= first.TranslatePoint(default, panel)!.Value.Y);
        // The second item starts at 17: the first item's height of 10 plus the panel spacing of 7.
        Assert.Equal(17, second.Bounds.Y);
    }

    [AvaloniaFact]
    public void GridPanel_ArrangesEqualCellsAlsoWhenUnbounded()
    {
        Border Cell(double width = double.NaN) => new() { Width = width, Height = 10 };
        var grid = new GridPanel { Rows = 2, Columns = 2, RowSpacing = 4, ColumnSpacing = 10, Width = 210, Height = 104, Children = { Cell(), Cell(), Cell(), Cell() } };
        var stacked = new GridPanel { Rows = 2, Columns = 2, RowSpacing = 4, ColumnSpacing = 10, Children = { Cell(30), Cell(), Cell(), Cell() } };
        Show(new StackPanel { Children = { grid, stacked } });

        // Trace: (210 − 10) / 2 gives columns 100 wide, and (104 − 4) / 2 gives rows 50 high, so
        // the last cell starts at 110, 54. Its 10-high border is centred at y 74, and inflating it
        // by 20 above and below recovers the whole 100 × 50 cell.
        Assert.Equal(new Rect(110, 54, 100, 50), grid.Children[3].Bounds.Inflate(new Thickness(0, 20)));
        // Without a set height, each row takes its content's height of 10, giving 10 + 4 + 10 =
        // 24. The 30-wide first cell does not shrink the 600-wide panel.
        Assert.Equal(new Size(600, 24), stacked.Bounds.Size);
        // With 600 of width, each column is (600 − 10) / 2 = 295, so the second cell starts at 295
        // + 10 = 305.
        Assert.Equal(305, stacked.Children[1].Bounds.X);
    }

    [AvaloniaFact]
    public void SpacingStackPanel_PutsSpacingOnlyBetweenChildren()
    {
        var panel = new SpacingStackPanel { Spacing = 5, Orientation = Orientation.Horizontal, Children = { new Border { Width = 10 }, new Border { Width = 20 }, new Border { Width = 30 } } };
        Show(new StackPanel { Children = { panel } });

        // Spacing is added only between children: 0, then 10 + 5 = 15, then 15 + 20 + 5 = 40.
        Assert.Equal(new[] { 0d, 15, 40 }, panel.Children.Select(c => c.Bounds.X));
        // The total width is 10 + 20 + 30 + 2 × 5 = 70, with no spacing after the last child.
        Assert.Equal(70, panel.DesiredSize.Width);
    }

    [AvaloniaFact]
    public void FlyoutHelper_OpensAsContextFlyout()
    {
        var flyout = new Flyout { Content = "menu" };
        var target = new Border { Width = 50, Height = 50, Background = Brushes.Gray };
        FlyoutHelper.SetContextFlyout(target, flyout);
        var window = Show(target);

        window.MouseDown(CenterOf(target, window), MouseButton.Right);
        window.MouseUp(CenterOf(target, window), MouseButton.Right);

        // A right click on the target, with no other wiring, must open the flyout that was
        // attached through FlyoutHelper.
        Assert.True(flyout.IsOpen);
    }

    [AvaloniaFact]
    public void TabItemHints_ShowOnTheHeader()
    {
        var hinted = new TabItem { Header = "Hinted" };
        TabItemExtensions.SetFontSizeHint(hinted, 20);
        TabItemExtensions.SetFontWeightHint(hinted, FontWeight.Bold);
        TabItemExtensions.SetForegroundHint(hinted, Brushes.Green);
        var plain = new TabItem { Header = "Plain" };
        Show(new TabControl { Items = { hinted, plain } });

        var header = All<TextBlock>(hinted).Single(t => t.Text == "Hinted");
        // The three hints set on the TabItem must reach the TextBlock that shows its header.
        Assert.Equal((20d, FontWeight.Bold, Brushes.Green), (header.FontSize, header.FontWeight, header.Foreground));
        // A tab without hints must still get a foreground rather than null.
        Assert.NotNull(All<TextBlock>(plain).Single(t => t.Text == "Plain").Foreground);
    }

    [AvaloniaFact]
    public void VisualTreeHelper_FindsDescendantByType()
    {
        var field = new LabelText { Label = "Find" };
        Show(field);

        // The search returns the first descendant TextBlock, here the label, and gives null when
        // no descendant of the asked type exists.
        Assert.Equal("Find", VisualTreeHelper.FindChildOfType<TextBlock>(field)!.Text);
        Assert.Null(VisualTreeHelper.FindChildOfType<CheckBox>(field));
    }
}
