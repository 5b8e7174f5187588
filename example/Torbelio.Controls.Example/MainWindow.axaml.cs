using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Torbelio.Controls.Example;

/// <summary>
/// One window showing every job of the library.
/// </summary>
public partial class MainWindow : Window
{
    public MainWindow() => InitializeComponent();

    /// <summary>
    /// Counts each click of the hold-to-count button, repeats included.
    /// </summary>
    private void OnCountClick(object? sender, RoutedEventArgs e) => ((MainViewModel)DataContext!).RepeatCount++;
}
