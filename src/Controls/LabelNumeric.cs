/*
 * A labelled read-only display of a double value, with configurable text decorations. A change to
 * either property marks the control for re-render.
 */
using Avalonia;
using Avalonia.Media;

namespace Torbelio.Controls.Controls;

public class LabelNumeric : BaseLabelTemplatedControl
{
    public static readonly StyledProperty<double> ValueProperty =
        AvaloniaProperty.Register<LabelNumeric, double>(nameof(Value));

    /// <summary>
    /// The default collection is created once at registration, so every instance that sets no
    /// decorations shares that same empty collection object.
    /// </summary>
    public static readonly StyledProperty<TextDecorationCollection> TextDecorationsProperty =
        AvaloniaProperty.Register<LabelNumeric, TextDecorationCollection>(nameof(TextDecorations),
            new TextDecorationCollection());

    static LabelNumeric()
    {
        AffectsRender<LabelNumeric>(ValueProperty, TextDecorationsProperty);
    }

    public double Value
    {
        get => GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public TextDecorationCollection TextDecorations
    {
        get => GetValue(TextDecorationsProperty);
        set => SetValue(TextDecorationsProperty, value);
    }
}
