/*
 * Lays out children in equal cells of a grid, filled row by row. Measure and arrange repeat the
 * same arithmetic: clamp Rows and Columns to at least 1, take the gaps between cells out of the
 * size, and split the rest evenly. Measure constrains each child to one cell, and arrange then
 * puts child i into its row and column slot within the final size.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using System;

namespace Torbelio.Controls.Controls;

/// <summary>
/// Grid表格布局面板控件
/// </summary>
public class GridPanel : Panel {

    /// <summary>
    /// 行数属性
    /// </summary>
    public static readonly StyledProperty<int> RowsProperty =
        AvaloniaProperty.Register<GridPanel, int>(nameof(Rows), 1);

    /// <summary>
    /// 列数属性
    /// </summary>
    public static readonly StyledProperty<int> ColumnsProperty =
        AvaloniaProperty.Register<GridPanel, int>(nameof(Columns), 1);

    /// <summary>
    /// 行间距属性
    /// </summary>
    public static readonly StyledProperty<double> RowSpacingProperty =
        AvaloniaProperty.Register<GridPanel, double>(nameof(RowSpacing), 0);

    /// <summary>
    /// 列间距属性
    /// </summary>
    public static readonly StyledProperty<double> ColumnSpacingProperty =
        AvaloniaProperty.Register<GridPanel, double>(nameof(ColumnSpacing), 0);

    /// <summary>
    /// 行数
    /// </summary>
    public int Rows {
        get => GetValue(RowsProperty);
        set => SetValue(RowsProperty, value);
    }

    /// <summary>
    /// 列数
    /// </summary>
    public int Columns {
        get => GetValue(ColumnsProperty);
        set => SetValue(ColumnsProperty, value);
    }

    /// <summary>
    /// 行与行之间的垂直间距
    /// </summary>
    public double RowSpacing {
        get => GetValue(RowSpacingProperty);
        set => SetValue(RowSpacingProperty, value);
    }

    /// <summary>
    /// 列之间的水平间距
    /// </summary>
    public double ColumnSpacing {
        get => GetValue(ColumnSpacingProperty);
        set => SetValue(ColumnSpacingProperty, value);
    }

    static GridPanel() {
        AffectsMeasure<GridPanel>(RowsProperty, ColumnsProperty, RowSpacingProperty, ColumnSpacingProperty);
        AffectsArrange<GridPanel>(RowsProperty, ColumnsProperty, RowSpacingProperty, ColumnSpacingProperty);
    }

    /// <summary>
    /// Every child is measured to one equal cell. The panel then claims the whole available size;
    /// where a dimension is unbounded it takes the largest child's size for each cell instead.
    /// </summary>
    protected override Size MeasureOverride(Size availableSize) {

        // Values of 0 or below become 1, so the divisions below never divide by zero or by a
        // negative count.
        int cols = Math.Max(1, Columns);
        int rows = Math.Max(1, Rows);

        // Gaps sit only between cells, so n cells have n - 1 gaps; with 3 columns and spacing 5
        // that is 10.
        double totalSpacingW = (cols - 1) * ColumnSpacing;
        double totalSpacingH = (rows - 1) * RowSpacing;

        double cellWidth = (availableSize.Width - totalSpacingW) / cols;
        double cellHeight = (availableSize.Height - totalSpacingH) / rows;

        var itemSize = new Size(cellWidth, cellHeight);
        double maxChildWidth = 0, maxChildHeight = 0;
        foreach (var child in Children) {
            child.Measure(itemSize);
            maxChildWidth = Math.Max(maxChildWidth, child.DesiredSize.Width);
            maxChildHeight = Math.Max(maxChildHeight, child.DesiredSize.Height);
        }

        // When width is unbounded, the cell width above is infinite too, so children report their
        // natural size; for example, widest child 40, 3 columns and spacing 5 give 40 * 3 + 10 =
        // 130.
        return new Size(
            double.IsInfinity(availableSize.Width) ? maxChildWidth * cols + totalSpacingW : availableSize.Width,
            double.IsInfinity(availableSize.Height) ? maxChildHeight * rows + totalSpacingH : availableSize.Height);
    }

    protected override Size ArrangeOverride(Size finalSize) {

        int cols = Math.Max(1, Columns);
        int rows = Math.Max(1, Rows);

        double totalSpacingW = (cols - 1) * ColumnSpacing;
        double totalSpacingH = (rows - 1) * RowSpacing;

        double cellWidth = (finalSize.Width - totalSpacingW) / cols;
        double cellHeight = (finalSize.Height - totalSpacingH) / rows;

        for (int i = 0; i < Children.Count; i++) {
            // Placement is row-major and uses Columns alone: with 3 columns, child 4 lands at row
            // 1, column 1, while Rows only affects the cell height.
            int row = i / cols;
            int col = i % cols;

            // Each step moves one cell plus one gap; with width 310, 3 columns and spacing 5, the
            // cell is 100 wide and column 2 starts at 210, ending exactly at 310.
            double x = col * (cellWidth + ColumnSpacing);
            double y = row * (cellHeight + RowSpacing);

            var rect = new Rect(x, y, cellWidth, cellHeight);
            Children[i].Arrange(rect);
        }

        return finalSize;
    }
}
