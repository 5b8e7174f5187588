/*
 * A labelled read-only display of a string value with configurable text decorations. A change to
 * either property marks the control for re-render.
 */
using Avalonia;
using Avalonia.Media;

namespace Torbelio.Controls.Controls;

public class LabelText : BaseLabelTemplatedControl
{
    public static readonly StyledProperty<string> ValueProperty =
        AvaloniaProperty.Register<LabelText, string>(nameof(Value));

    /// <summary>
    /// One empty collection created at registration serves as the default for every instance that
    /// does not set its own decorations.
    /// </summary>
    public static readonly StyledProperty<TextDecorationCollection> TextDecorationsProperty =
        AvaloniaProperty.Register<LabelText, TextDecorationCollection>(nameof(TextDecorations),
            new TextDecorationCollection());
    static LabelText()
    {
        AffectsRender<LabelText>(ValueProperty, TextDecorationsProperty);
    }

    public string Value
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
