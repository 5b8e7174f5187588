/*
 * A labelled numeric up-down wrapper whose value binds two-way by default, with range, step,
 * format, watermark, read-only and spinner settings. After the template is applied it keeps a
 * reference to the inner NumericUpDown part. It pushes the format string into that part at
 * template time and again on each change of Value or FormatString. It can also render the current
 * value as text using the invariant culture.
 */
using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;

namespace Torbelio.Controls.Controls;

public class LabelNumericUpDown : BaseLabelTemplatedControl
{
    public static readonly StyledProperty<double> ValueProperty = AvaloniaProperty.Register<LabelNumericUpDown, double>(
        nameof(Value),
        0.0, defaultBindingMode: BindingMode.TwoWay);

    public static readonly StyledProperty<double> MinimumProperty =
        AvaloniaProperty.Register<LabelNumericUpDown, double>(nameof(Minimum), 0.0);

    /// <summary>
    /// Default upper bound; the lower bound defaults to 0, so negative values fall outside the
    /// default range.
    /// </summary>
    public static readonly StyledProperty<double> MaximumProperty =
        AvaloniaProperty.Register<LabelNumericUpDown, double>(nameof(Maximum), 9999999999.0);

    public static readonly StyledProperty<double> IncrementProperty =
        AvaloniaProperty.Register<LabelNumericUpDown, double>(nameof(Increment), 1.0);

    /// <summary>
    /// "F2" is fixed-point with two decimals, so 3.14159 displays as 3.14.
    /// </summary>
    public static readonly StyledProperty<string> FormatStringProperty = AvaloniaProperty.Register<LabelNumericUpDown, string>(
        nameof(FormatString), "F2");

    public static readonly StyledProperty<string> WatermarkProperty =
        AvaloniaProperty.Register<LabelNumericUpDown, string>(nameof(Watermark), null);

    public static readonly StyledProperty<bool> IsReadOnlyProperty =
        AvaloniaProperty.Register<LabelNumericUpDown, bool>(nameof(IsReadOnly), false);

    public static readonly StyledProperty<bool> ShowButtonSpinnerProperty =
        AvaloniaProperty.Register<LabelNumericUpDown, bool>(nameof(ShowButtonSpinner), false);

    /// <summary>
    /// Stays null until the template is applied, and remains null if the template has no part named
    /// "PartNumericBox"; every update checks for that.
    /// </summary>
    private NumericUpDown _numericUpDown;

    static LabelNumericUpDown()
    {
        // Value and FormatString changes both re-run the same format update on the inner part.
        ValueProperty.Changed.AddClassHandler<LabelNumericUpDown>((control, args) => control.OnValueChanged(args));
        FormatStringProperty.Changed.AddClassHandler<LabelNumericUpDown>((control, args) =>
            control.OnFormatStringChanged(args));

        AffectsRender<LabelNumericUpDown>(
            ValueProperty, MinimumProperty, MaximumProperty, IncrementProperty,
            FormatStringProperty, WatermarkProperty, IsReadOnlyProperty, ShowButtonSpinnerProperty
        );
    }

    public double Value
    {
        get => GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public double Minimum
    {
        get => GetValue(MinimumProperty);
        set => SetValue(MinimumProperty, value);
    }

    public double Maximum
    {
        get => GetValue(MaximumProperty);
        set => SetValue(MaximumProperty, value);
    }

    public double Increment
    {
        get => GetValue(IncrementProperty);
        set => SetValue(IncrementProperty, value);
    }

    public string FormatString
    {
        get => GetValue(FormatStringProperty);
        set => SetValue(FormatStringProperty, value);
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

    public bool ShowButtonSpinner
    {
        get => GetValue(ShowButtonSpinnerProperty);
        set => SetValue(ShowButtonSpinnerProperty, value);
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);
        // Find returns null when no element has this name, in which case later format updates do
        // nothing.
        _numericUpDown = e.NameScope.Find<NumericUpDown>("PartNumericBox");

        // Property changes that happened before the template existed had no part to write to, so
        // the format is applied once here.
        UpdateNumericUpDownFormat();
    }

    private void OnValueChanged(AvaloniaPropertyChangedEventArgs args)
    {
        UpdateNumericUpDownFormat();
    }

    private void OnFormatStringChanged(AvaloniaPropertyChangedEventArgs args)
    {
        UpdateNumericUpDownFormat();
    }

    private void UpdateNumericUpDownFormat()
    {
        if (_numericUpDown != null)
        {
            // A null or empty FormatString falls back to "F2" for the inner part.
            _numericUpDown.FormatString = !string.IsNullOrEmpty(FormatString) ? FormatString : "F2";

            _numericUpDown.Value = _numericUpDown.Value;
        }
    }

    /// <summary>
    /// Unlike the inner part, this uses FormatString with no fallback. A null or empty format gives
    /// the general format, so 2.5 becomes "2.5"; with "F2" it becomes "2.50". InvariantCulture
    /// always uses a period as the decimal separator.
    /// </summary>
    public string GetFormattedValue()
    {
        return Value.ToString(FormatString, CultureInfo.InvariantCulture);
    }
}
