using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Avalonia.Controls;
using Avalonia.Threading;
using Avalonia.VisualTree;

namespace Torbelio.Controls.Tests;

/// <summary>
/// Shows a control in a window of the test app and reads its template parts.
/// </summary>
internal static class TestHelpers
{
    public static Window Show(Control content, double width = 600, double height = 400)
    {
        var window = new Window { Width = width, Height = height, Content = content };
        window.Show();
        Dispatcher.UIThread.RunJobs();
        return window;
    }

    public static T Part<T>(Control control, string name) where T : Control =>
        control.GetVisualDescendants().OfType<T>().First(c => c.Name == name);

    public static IEnumerable<T> All<T>(Control control) => control.GetVisualDescendants().OfType<T>();

    /// <summary>
    /// Runs the dispatcher's loop, so timers tick, for the given time, reading the probe every 20 ms.
    /// </summary>
    public static List<T> Watch<T>(int milliseconds, Func<T> probe)
    {
        var seen = new List<T>();
        for (var waited = 0; waited < milliseconds; waited += 20)
        {
            Dispatcher.UIThread.MainLoop(new CancellationTokenSource(20).Token);
            seen.Add(probe());
        }
        return seen;
    }
}
