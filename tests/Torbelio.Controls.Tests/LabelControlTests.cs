/*
 * Headless tests of the labelled field controls, the status indicators, the clock and the label
 * text effects. Each test shows controls through the shared TestHelpers and reads template parts,
 * size values, bound sources and animated properties. Keyboard and mouse input is simulated on the
 * window. Where a change reaches the template through the dispatcher, pending jobs are run before
 * asserting.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using Torbelio.Baselib.Enums.System;
using Torbelio.Baselib.Enums.UI;
using Torbelio.Controls.Base.ViewModels;
using Torbelio.Controls.Controls;
using Xunit;
using static Torbelio.Controls.Tests.TestHelpers;

namespace Torbelio.Controls.Tests;

public class LabelControlTests
{
    /// <summary>
    /// A combo item type with a Name property for DisplayMemberPath to show.
    /// </summary>
    public record Item(string Name);

    [AvaloniaFact]
    public void LabelText_ShowsLabelValueUnitAndValidity()
    {
        var field = new LabelText { Label = "Speed", Value = "12", Unit = "mm", Width = 300, LabelForeground = Brushes.Blue, IsValid = false };
        Show(field);

        Assert.Equal(183, field.ValueWidth);
        var label = Part<TextBlock>(field, "PartLabel");
        Assert.Equal(("Speed", Brushes.Blue), (label.Text, label.Foreground));
        // The three TextBlocks appear in the order label, value, unit.
        Assert.Equal(new[] { "Speed", "12", "mm" }, All<TextBlock>(field).Select(t => t.Text));
        // IsValid = false turns the value border red.
        Assert.Equal(Brushes.Red, Part<Border>(field, "PartValueBorder").BorderBrush);
    }

    [AvaloniaFact]
    public void LabelNumeric_ShowsTheNumber()
    {
        var field = new LabelNumeric { Label = "Weight", Value = 3.5 };
        Show(field);

        Assert.Contains("3.5", All<TextBlock>(field).Select(t => t.Text));
    }

    [AvaloniaFact]
    public void SizeRules_FollowControlSizeWithValueWidthFloor()
    {
        var small = new LabelText { Width = 150 };
        var large = new LabelText { Size = ControlSize.Large };
        Show(new StackPanel { Children = { small, large } });

        // Size rules for Small: value font 11, unit width 30, unit font 9, control height 18.
        Assert.Equal((11d, 30d, 9d, 18d), (small.ValueFontSize, small.UnitWidth, small.UnitFontSize, small.ControlHeight));
        // Compared with Small, Large adds 4 to both font sizes, 10 to the unit width and 8 to the
        // height.
        Assert.Equal((15d, 40d, 13d, 26d), (large.ValueFontSize, large.UnitWidth, large.UnitFontSize, large.ControlHeight));
        // The height actually laid out is ControlHeight.
        Assert.Equal(26, large.Bounds.Height);
        // At a width of 150, a Small field gives its value a width of 60.
        Assert.Equal(60, small.ValueWidth);
    }

    [AvaloniaFact]
    public void LabelTextBox_TypedTextReachesBoundSource()
    {
        var source = new TextBlock();
        var field = new LabelTextBox { Label = "Name", Watermark = "type here" };
        // A TextBlock serves here as a plain two-way binding source for the field's Value.
        field.Bind(LabelTextBox.ValueProperty, new Binding(nameof(TextBlock.Text)) { Source = source, Mode = BindingMode.TwoWay });
        var window = Show(field);

        var box = All<TextBox>(field).Single();
        box.Focus();
        // Text typed into the focused inner TextBox must travel through Value to the bound source.
        window.KeyTextInput("abc");

        Assert.Equal("abc", source.Text);
        Assert.Equal("type here", box.Watermark);
        field.IsReadOnly = true;
        // IsReadOnly is passed on to the inner TextBox immediately.
        Assert.True(box.IsReadOnly);
    }

    [AvaloniaFact]
    public void LabelNumericUpDown_FormatsAndEditsValueWithinRange()
    {
        var field = new LabelNumericUpDown { Value = 3.14159, Maximum = 5 };
        var window = Show(field);
        var box = Part<NumericUpDown>(field, "PartNumericBox");
        // The default format shows two decimals, so 3.14159 shows as "3.14".
        Assert.Equal("3.14", box.Text);

        field.FormatString = "";
        Assert.Equal("3.14", box.Text);
        field.Value = 2.5;
        Dispatcher.UIThread.RunJobs();
        // An empty FormatString keeps the two-decimal display: 2.5 shows as "2.50" once the
        // dispatcher jobs have run.
        Assert.Equal("2.50", box.Text);

        field.Value = 4.5;
        box.Focus();
        window.KeyPress(Key.Up, RawInputModifiers.None, PhysicalKey.ArrowUp, null);
        // Up from 4.5 would give 5.5 with a step of 1, so the value is capped at Maximum and
        // becomes 5.
        Assert.Equal(5, field.Value);
        window.KeyPress(Key.Down, RawInputModifiers.None, PhysicalKey.ArrowDown, null);
        // Down from 5 then gives 4.
        Assert.Equal(4, field.Value);
        field.FormatString = "F1";
        // GetFormattedValue applies the current FormatString, so 4 with "F1" gives "4.0".
        Assert.Equal("4.0", field.GetFormattedValue());
    }

    [AvaloniaFact]
    public void LabelCheckBox_TogglesIsCheckedTwoWay()
    {
        var field = new LabelCheckBox { Label = "Enabled", IsThreeState = true };
        var window = Show(field);
        var box = All<CheckBox>(field).Single();

        box.Focus();
        window.KeyPress(Key.Space, RawInputModifiers.None, PhysicalKey.Space, " ");
        // Space is pressed and released on the focused box; one toggle from the start state must
        // set the field's IsChecked to true.
        window.KeyRelease(Key.Space, RawInputModifiers.None, PhysicalKey.Space, " ");

        Assert.True(field.IsChecked);
        Assert.True(box.IsThreeState);
    }

    [AvaloniaFact]
    public void LabelComboBox_ShowsDisplayMemberAndWritesSelectionBack()
    {
        var items = new[] { new Item("Alpha"), new Item("Beta") };
        var field = new LabelComboBox { ItemsSource = items, DisplayMemberPath = nameof(Item.Name), PlaceholderText = "pick" };
        Show(field);
        var combo = All<ComboBox>(field).Single();
        Assert.Equal("pick", combo.PlaceholderText);

        combo.SelectedIndex = 1;
        Dispatcher.UIThread.RunJobs();

        // Selecting index 1 in the inner ComboBox writes that same item object back to
        // SelectedItem, and its Name is shown.
        Assert.Same(items[1], field.SelectedItem);
        Assert.Contains("Beta", All<TextBlock>(combo).Select(t => t.Text));
    }

    [AvaloniaFact]
    public void TextEffects_AnimateTheLabelUntilNoneOrDetached()
    {
        // Each call shows a new LabelText with the given effect and a blue label, then returns its
        // PartLabel TextBlock.
        TextBlock Label(AnimationEffect effect, out LabelText field)
        {
            field = new LabelText { Label = "Effect", TextEffect = effect, LabelForeground = Brushes.Blue };
            Show(field);
            return Part<TextBlock>(field, "PartLabel");
        }

        var breathing = Label(AnimationEffect.Breathing, out _);
        // Breathing must scale the label above 1 at some sampled moment.
        Assert.Contains(Watch(200, () => ((ScaleTransform)breathing.RenderTransform!).ScaleX), s => s > 1);
        var flicker = Label(AnimationEffect.Flicker, out _);
        Assert.Contains(0.2, Watch(300, () => flicker.Opacity));
        var warn = Label(AnimationEffect.Warn, out _);
        // Flicker must reach an opacity of 0.2 and Warn an opacity of 0.3; Warn also turns the
        // text red.
        Assert.Contains(0.3, Watch(300, () => warn.Opacity));
        Assert.Equal(Brushes.Red, warn.Foreground);
        var rainbow = Label(AnimationEffect.Rainbow, out _);
        // Rainbow swaps in a gradient brush whose first stop moves away from offset 0.
        Assert.Contains(Watch(200, () => ((LinearGradientBrush)rainbow.Foreground!).GradientStops[0].Offset), o => o > 0);
        var dazzling = Label(AnimationEffect.Dazzling, out var field);
        Assert.Contains(Watch(200, () => ((ScaleTransform)dazzling.RenderTransform!).ScaleX), s => s > 1);

        field.TextEffect = AnimationEffect.None;
        // Setting the effect to None must restore the blue foreground, an opacity of 1 and no
        // transform.
        Assert.Equal((Brushes.Blue, 1d, null), (dazzling.Foreground, dazzling.Opacity, dazzling.RenderTransform));

        // Leaving the tree stops the effect, and stopping gives the label the look of one without an effect.
        (double, ITransform?, IBrush?, IBrush?) Look(TextBlock label) => (label.Opacity, label.RenderTransform, label.Foreground, label.Background);
        var plainLabel = Label(AnimationEffect.None, out var plainField);
        // The reference look is taken from a label with no effect. That label is then detached
        // too, so the loop compares against a label in the same detached state.
        var plain = Look(plainLabel);
        ((Window)plainField.Parent!).Content = null;
        foreach (var effect in new[] { AnimationEffect.Breathing, AnimationEffect.Flicker, AnimationEffect.Warn, AnimationEffect.Rainbow, AnimationEffect.Dazzling })
        {
            var label = Label(effect, out var host);
            var window = (Window)host.Parent!;
            // As soon as the effect changes the label's look, the window is emptied, which
            // detaches the field in mid-animation.
            Watch(300, () => Look(label) != plain ? window.Content = null : null);
            // A null Content proves the effect did change the look, and detaching must have reset
            // the label to the plain look.
            Assert.Equal((null, Look(plainLabel)), (window.Content, Look(label)));
        }

        var detached = Label(AnimationEffect.Flicker, out var flickering);
        ((Window)flickering.Parent!).Content = null;
        // Detached before any sampling, a flickering label keeps a single opacity value.
        Assert.Single(Watch(300, () => detached.Opacity).Distinct());
    }

    [AvaloniaFact]
    public void SystemStateControl_ShowsBoundStateOrGreyUnknown()
    {
        var vm = new SystemStateViewModel();
        var control = new SystemStateControl { Label = "State", DataContext = vm };
        // Status is bound through the DataContext, so later changes to vm.Status reach the
        // control.
        control.Bind(SystemStateControl.StatusProperty, new Binding(nameof(SystemStateViewModel.Status)));
        Show(control);

        vm.Status = SystemState.Running;
        // Brush and Description come from the bound SystemState, and the ellipse is filled with
        // that brush.
        Assert.Equal((SystemState.Running.Brush, "运行中"), (control.Brush, control.Description));
        Assert.Equal(SystemState.Running.Brush, All<Ellipse>(control).Single().Fill);

        vm.Status = null!;
        // A null status falls back to a gray brush and a fixed description, which is also shown as
        // text.
        Assert.Equal((Brushes.Gray, "未知"), (control.Brush, control.Description));
        Assert.Contains("未知", All<TextBlock>(control).Select(t => t.Text));
    }

    [AvaloniaFact]
    public void DocumentStatusControl_ShowsNameColourAndDescription()
    {
        var approved = new DocumentStatus("Approved", "已审核", Brushes.Green);
        var control = new DocumentStatusControl { StatusName = "单据", Status = approved };
        Show(control);

        Assert.Equal(Brushes.Green, All<Ellipse>(control).Single().Fill);
        // The control shows StatusName first and then the status's description, with the ellipse
        // in the status's brush.
        Assert.Equal(new[] { "单据", "已审核" }, All<TextBlock>(control).Select(t => t.Text));
    }

    [AvaloniaFact]
    public void DatetimeControl_ShowsDateAndTimeWithTooltip()
    {
        var clock = new DatetimeControl();
        var wide = new DatetimeControl { Orientation = Orientation.Horizontal };
        var clocks = new StackPanel { Children = { clock, wide } };
        var window = Show(clocks);

        var date = Part<TextBlock>(clock, "PartDateText");
        var time = Part<TextBlock>(clock, "PartTimeText");
        Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), date.Text);
        Assert.Matches(@"^\d\d:\d\d:\d\d$", time.Text);
        // By default, the time sits above the date in a vertical StackPanel; the Horizontal
        // control turns that panel sideways.
        Assert.Equal(new Control[] { time, date }, ((StackPanel)time.Parent!).Children);
        Assert.Equal(Orientation.Horizontal, ((StackPanel)Part<TextBlock>(wide, "PartDateText").Parent!).Orientation);

        window.MouseMove(time.TranslatePoint(new Point(time.Bounds.Width / 2, time.Bounds.Height / 2), window)!.Value);
        // Hovering over the time text must bring up the clock's tooltip text.
        Assert.Contains("星期", (string)ToolTip.GetTip(clock)!);

        // Out of the tree the clock stands still; back in, it runs again.
        window.Content = null;
        // The window has just been emptied. Time text cleared while the clock is detached must
        // stay empty.
        time.Text = "";
        Assert.Equal(new[] { "" }, Watch(1100, () => time.Text).Distinct());
        window.Content = clocks;
        // Once the clock is back in the tree, the time text is written again.
        Assert.Contains(Watch(1100, () => time.Text), t => t != "");
    }
}
