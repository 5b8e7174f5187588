/*
 * A stack panel with its own measure and arrange passes, placing children in a line along
 * Orientation. The panel's Spacing goes between neighbouring children. Measure sums the children's
 * sizes along the stacking axis and takes the largest across it. Arrange lays children out by
 * accumulated offsets, using the sizes cached during measure.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;

namespace Torbelio.Controls.Controls;

public class SpacingStackPanel : StackPanel
{
    protected override Size MeasureOverride(Size availableSize)
    {
        var spacing = Spacing;
        double desiredWidth = 0;
        double desiredHeight = 0;

        var isVertical = Orientation == Orientation.Vertical;

        // n children have n-1 gaps, and Math.Max keeps an empty panel at zero. Three children with
        // spacing 5 add 10.
        var totalSpacing = Math.Max(0, Children.Count - 1) * spacing;

        foreach (var child in Children)
        {
            // Every child is measured against the full available size, not the space left after
            // earlier children.
            child.Measure(availableSize);
            var childSize = child.DesiredSize;

            if (isVertical)
            {
                desiredWidth = Math.Max(desiredWidth, childSize.Width);
                desiredHeight += childSize.Height;
            }
            else
            {
                desiredWidth += childSize.Width;
                desiredHeight = Math.Max(desiredHeight, childSize.Height);
            }
        }

        if (isVertical)
            desiredHeight += totalSpacing;
        else
            desiredWidth += totalSpacing;

        return new Size(desiredWidth, desiredHeight);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        double offset = 0;
        var isVertical = Orientation == Orientation.Vertical;
        var spacing = Spacing;

        foreach (var child in Children)
        {
            // DesiredSize comes from the preceding measure pass, so arrange depends on measure
            // having run first.
            var childSize = child.DesiredSize;

            if (isVertical)
            {
                // Across the stacking axis each child is stretched to the panel's full width (or
                // height below), whatever size it asked for.
                child.Arrange(new Rect(0, offset, finalSize.Width, childSize.Height));
                // Spacing also follows the last child, but that final offset is never used.
                offset += childSize.Height + spacing;
            }
            else
            {
                child.Arrange(new Rect(offset, 0, childSize.Width, finalSize.Height));
                offset += childSize.Width + spacing;
            }
        }

        // The panel reports the size it was given, not the summed size of the children.
        return finalSize;
    }
}
