using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Controls;

namespace Torbelio.Controls.Base.Utils;

/// <summary>
/// Flyout帮助类
/// </summary>
public static class FlyoutHelper
{
    /// <summary>
    /// It can be attached to any Control and has no flyout by default.
    /// </summary>
    public static readonly AttachedProperty<FlyoutBase> ContextFlyoutProperty =
        AvaloniaProperty.RegisterAttached<Control, FlyoutBase>("ContextFlyout", typeof(FlyoutHelper), null);
    /// <summary>
    /// A flyout set here is handed on as the control's own context flyout.
    /// </summary>
    static FlyoutHelper()
    {
        ContextFlyoutProperty.Changed.AddClassHandler<Control>((control, e) => control.ContextFlyout = e.NewValue as FlyoutBase);
    }

    public static void SetContextFlyout(Control element, FlyoutBase value) => element.SetValue(ContextFlyoutProperty, value);
    public static FlyoutBase GetContextFlyout(Control element) => element.GetValue(ContextFlyoutProperty);
}
