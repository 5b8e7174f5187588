/*
 * A labelled check box control exposing a nullable checked state that binds two-way by default,
 * plus a flag for allowing a third state. A change to either property marks the control for
 * re-render.
 */
using Avalonia;
using Avalonia.Data;

namespace Torbelio.Controls.Controls;

public class LabelCheckBox : BaseLabelTemplatedControl
{
    /// <summary>
    /// The type is bool?, so null is a storable value alongside true and false. The default is
    /// false.
    /// </summary>
    public static readonly StyledProperty<bool?> IsCheckedProperty =
        AvaloniaProperty.Register<LabelCheckBox, bool?>(nameof(IsChecked), false, defaultBindingMode: BindingMode.TwoWay);

    public static readonly StyledProperty<bool> IsThreeStateProperty =
        AvaloniaProperty.Register<LabelCheckBox, bool>(nameof(IsThreeState));

    static LabelCheckBox()
    {
        AffectsRender<LabelCheckBox>(IsCheckedProperty, IsThreeStateProperty);
    }

    public bool? IsChecked
    {
        get => GetValue(IsCheckedProperty);
        set => SetValue(IsCheckedProperty, value);
    }

    public bool IsThreeState
    {
        get => GetValue(IsThreeStateProperty);
        set => SetValue(IsThreeStateProperty, value);
    }
}
