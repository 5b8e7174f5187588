/*
 * A labelled combo box control exposing items, a two-way selected item, a placeholder and an item
 * template. Setting a non-blank DisplayMemberPath builds an ItemTemplate that shows that member of
 * each item as text. Every property here marks the control for re-render when it changes.
 */
using System.Collections;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;

namespace Torbelio.Controls.Controls;

public class LabelComboBox : BaseLabelTemplatedControl
{
    public static readonly StyledProperty<IEnumerable> ItemsSourceProperty =
        AvaloniaProperty.Register<LabelComboBox, IEnumerable>(nameof(ItemsSource));

    public static readonly StyledProperty<object> SelectedItemProperty =
        AvaloniaProperty.Register<LabelComboBox, object>(nameof(SelectedItem), null,
            defaultBindingMode: BindingMode.TwoWay);

    public static readonly StyledProperty<string> DisplayMemberPathProperty =
        AvaloniaProperty.Register<LabelComboBox, string>(nameof(DisplayMemberPath), null);

    public static readonly StyledProperty<string> PlaceholderTextProperty =
        AvaloniaProperty.Register<LabelComboBox, string>(nameof(PlaceholderText), null);

    public static readonly StyledProperty<IDataTemplate> ItemTemplateProperty =
        AvaloniaProperty.Register<LabelComboBox, IDataTemplate>(nameof(ItemTemplate), null);

    static LabelComboBox()
    {
        AffectsRender<LabelComboBox>(ItemsSourceProperty, SelectedItemProperty, DisplayMemberPathProperty,
            PlaceholderTextProperty, ItemTemplateProperty);

        // Only a non-blank path replaces ItemTemplate, so a null, empty or whitespace path leaves
        // the current template in place. Whichever of ItemTemplate or DisplayMemberPath is set
        // last wins: a later explicit ItemTemplate overrides the generated one, and a later
        // non-blank path overwrites a custom template.
        DisplayMemberPathProperty.Changed.AddClassHandler<LabelComboBox>((x, e) =>
        {
            if (e.NewValue is string path && !string.IsNullOrWhiteSpace(path))
                x.ItemTemplate = new FuncDataTemplate((_) => true, (obj, _) =>
                {
                    var tb = new TextBlock();
                    // The path is resolved against the DataContext the TextBlock receives. For a
                    // path of "Name", each item's Name value is shown.
                    tb.Bind(TextBlock.TextProperty, new Avalonia.Data.Binding(path));
                    return tb;
                });
        });
    }

    public LabelComboBox()
    {
        // Every new instance starts with the base's IsUnitVisible turned on.
        IsUnitVisible = true;
    }

    public IEnumerable ItemsSource
    {
        get => GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public object SelectedItem
    {
        get => GetValue(SelectedItemProperty);
        set => SetValue(SelectedItemProperty, value);
    }

    public string DisplayMemberPath
    {
        get => GetValue(DisplayMemberPathProperty);
        set => SetValue(DisplayMemberPathProperty, value);
    }

    public string PlaceholderText
    {
        get => GetValue(PlaceholderTextProperty);
        set => SetValue(PlaceholderTextProperty, value);
    }

    public IDataTemplate ItemTemplate
    {
        get => GetValue(ItemTemplateProperty);
        set => SetValue(ItemTemplateProperty, value);
    }
}
