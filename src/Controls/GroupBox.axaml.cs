/*
 * Extends the header-and-content container with three styled properties for the header text: font
 * size (default 14), weight (default SemiBold) and foreground (default black). Each CLR property
 * only reads and writes its styled property, so styles, bindings and the control template can all
 * set and read them.
 */
using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Media;

namespace Torbelio.Controls.Controls;
/// <summary>
/// GroupBox 控件是一个带有组头的容器，包含另一个控件的简单外观
/// </summary>
public class GroupBox : HeaderedContentControl {

    /// <summary>
    /// 头字体大小
    /// </summary>
    public double HeaderFontSize { get => GetValue(HeaderFontSizeProperty); set => SetValue(HeaderFontSizeProperty, value); }

    /// <summary>
    /// 头字体粗细
    /// </summary>
    public Avalonia.Media.FontWeight HeaderFontWeight { get => GetValue(HeaderFontWeightProperty); set => SetValue(HeaderFontWeightProperty, value); }

    /// <summary>
    /// 头字体颜色
    /// </summary>
    public Avalonia.Media.IBrush HeaderForeground { get => GetValue(HeaderForegroundProperty); set => SetValue(HeaderForegroundProperty, value); }
    

    /// <summary>
    /// 头字体大小
    /// </summary>
    public static readonly StyledProperty<double> HeaderFontSizeProperty =
        AvaloniaProperty.Register<GroupBox, double>(
            nameof(HeaderFontSize), 14d);

    /// <summary>
    /// 头字体粗细
    /// </summary>
    public static readonly StyledProperty<Avalonia.Media.FontWeight> HeaderFontWeightProperty =
        AvaloniaProperty.Register<GroupBox, Avalonia.Media.FontWeight>(
            nameof(HeaderFontWeight), Avalonia.Media.FontWeight.SemiBold);

    /// <summary>
    /// 头字体颜色
    /// </summary>
    public static readonly StyledProperty<Avalonia.Media.IBrush> HeaderForegroundProperty =
        AvaloniaProperty.Register<GroupBox, Avalonia.Media.IBrush>(
            nameof(HeaderForeground), Avalonia.Media.Brushes.Black);

        /// <summary>
        /// Marking the three header properties as affecting render makes any change to them
        /// schedule a redraw of the control.
        /// </summary>
        static GroupBox() {
            AffectsRender<GroupBox>(HeaderForegroundProperty, HeaderFontSizeProperty, HeaderFontWeightProperty);
        }
}
