using Avalonia.Controls;

namespace Torbelio.Controls.Example;

/// <summary>
/// One window showing every job of the library.
/// </summary>
public partial class MainWindow : Window
{
    public MainWindow() => InitializeComponent();
}
