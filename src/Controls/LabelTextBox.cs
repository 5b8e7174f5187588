/*
 * A labelled text box control whose Value binds two-way by default, with a watermark and a
 * read-only flag. Each change in its bounds calls the base's UpdateValueWidth, so the value area
 * is recomputed as the control is resized.
 */
using System;
using Avalonia;
using Avalonia.Data;

namespace Torbelio.Controls.Controls;

public class LabelTextBox : BaseLabelTemplatedControl
{
    public static readonly StyledProperty<string> ValueProperty =
        AvaloniaProperty.Register<LabelTextBox, string>(nameof(Value), null, defaultBindingMode: BindingMode.TwoWay);

    public static readonly StyledProperty<string> WatermarkProperty =
        AvaloniaProperty.Register<LabelTextBox, string>(nameof(Watermark), null);

    public static readonly StyledProperty<bool> IsReadOnlyProperty =
        AvaloniaProperty.Register<LabelTextBox, bool>(nameof(IsReadOnly), false);

    static LabelTextBox()
    {
        // TextEffectProperty is not declared here; it comes from the base and also triggers
        // re-render.
        AffectsRender<LabelTextBox>(ValueProperty, WatermarkProperty, IsReadOnlyProperty, TextEffectProperty);
    }

    public LabelTextBox()
    {
        // GetObservable emits the current Bounds at once and then on each change. UpdateValueWidth
        // therefore runs during construction and after every layout size change.
        this.GetObservable(BoundsProperty).Subscribe(_ => { UpdateValueWidth(); });
    }

    public string Value
    {
        get => GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public string Watermark
    {
        get => GetValue(WatermarkProperty);
        set => SetValue(WatermarkProperty, value);
    }

    public bool IsReadOnly
    {
        get => GetValue(IsReadOnlyProperty);
        set => SetValue(IsReadOnlyProperty, value);
    }
}
