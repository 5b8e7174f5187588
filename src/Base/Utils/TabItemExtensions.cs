/*
 * Registers attached font-size, font-weight, font-style and foreground hints for tabs. The three
 * font hints have no handler here and only hold values, with defaults of 12, Normal and Normal,
 * for templates or styles to read. ForegroundHint is copied onto the tab's own Foreground by a
 * class handler.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;

namespace Torbelio.Controls.Base.Utils;

public static class TabItemExtensions
{
    public static readonly AttachedProperty<double> FontSizeHintProperty =
        AvaloniaProperty.RegisterAttached<TabItem, double>("FontSizeHint", typeof(TabItemExtensions), 12.0);

    /// <summary>
    /// These accessors accept any AvaloniaObject, but only a TabItem reacts to ForegroundHint.
    /// </summary>
    public static void SetFontSizeHint(AvaloniaObject element, double value) => element.SetValue(FontSizeHintProperty, value);
    public static double GetFontSizeHint(AvaloniaObject element) => element.GetValue(FontSizeHintProperty);

    public static readonly AttachedProperty<FontWeight> FontWeightHintProperty =
        AvaloniaProperty.RegisterAttached<TabItem, FontWeight>("FontWeightHint", typeof(TabItemExtensions), FontWeight.Normal);

    public static void SetFontWeightHint(AvaloniaObject element, FontWeight value) => element.SetValue(FontWeightHintProperty, value);
    public static FontWeight GetFontWeightHint(AvaloniaObject element) => element.GetValue(FontWeightHintProperty);

    public static readonly AttachedProperty<FontStyle> FontStyleHintProperty =
        AvaloniaProperty.RegisterAttached<TabItem, FontStyle>("FontStyleHint", typeof(TabItemExtensions), FontStyle.Normal);

    public static void SetFontStyleHint(AvaloniaObject element, FontStyle value) => element.SetValue(FontStyleHintProperty, value);
    public static FontStyle GetFontStyleHint(AvaloniaObject element) => element.GetValue(FontStyleHintProperty);

    /// <summary>
    /// No default value is given, so an unset hint reads as null.
    /// </summary>
    public static readonly AttachedProperty<IBrush> ForegroundHintProperty =
        AvaloniaProperty.RegisterAttached<TabItem, IBrush>("ForegroundHint", typeof(TabItemExtensions));

    /// <summary>
    /// A set ForegroundHint becomes the tab's own foreground, which its header inherits over the
    /// theme's state colours; while it is unset the header keeps the theme's colour.
    /// </summary>
    static TabItemExtensions()
    {
        // AddClassHandler<TabItem> runs only for TabItem instances, so a hint set on any other
        // object is stored but changes no foreground.
        ForegroundHintProperty.Changed.AddClassHandler<TabItem>((tab, e) =>
        {
            // A null or non-brush value clears the local Foreground instead of setting it to null,
            // so the theme's state brushes apply again.
            if (e.NewValue is IBrush brush) tab.Foreground = brush;
            else tab.ClearValue(TemplatedControl.ForegroundProperty);
        });
    }

    public static void SetForegroundHint(AvaloniaObject element, IBrush value) => element.SetValue(ForegroundHintProperty, value);
    public static IBrush GetForegroundHint(AvaloniaObject element) => element.GetValue(ForegroundHintProperty);
}
