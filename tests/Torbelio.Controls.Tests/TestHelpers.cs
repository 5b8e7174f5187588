using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Threading;
using Avalonia.VisualTree;
using ReactiveUI;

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

    public static Point CenterOf(Control control, Visual window) =>
        control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), window)!.Value;

    /// <summary>
    /// Collects every message of one type sent on the message bus from now on.
    /// </summary>
    public static List<T> Collect<T>()
    {
        var list = new List<T>();
        MessageBus.Current.Listen<T>().Subscribe(list.Add);
        return list;
    }

    /// <summary>
    /// A Bgra bitmap whose left half is red and right half blue, with its pixel bytes.
    /// </summary>
    public static (WriteableBitmap Bitmap, byte[] Bytes) RedBlueBitmap(int width, int height)
    {
        var bytes = new byte[width * height * 4];
        for (var i = 0; i < bytes.Length; i += 4)
        {
            var red = i / 4 % width < width / 2;
            bytes[i] = red ? (byte)0 : (byte)255;
            bytes[i + 2] = red ? (byte)255 : (byte)0;
            bytes[i + 3] = 255;
        }
        var bitmap = new WriteableBitmap(new PixelSize(width, height), new Vector(96, 96), PixelFormat.Bgra8888, AlphaFormat.Premul);
        using (var buffer = bitmap.Lock())
            Marshal.Copy(bytes, 0, buffer.Address, bytes.Length);
        return (bitmap, bytes);
    }

    /// <summary>
    /// A frame of the window once pending jobs and a render tick have run.
    /// </summary>
    public static WriteableBitmap Frame(TopLevel window)
    {
        AvaloniaHeadlessPlatform.ForceRenderTimerTick();
        Dispatcher.UIThread.RunJobs();
        return window.CaptureRenderedFrame()!;
    }

    public static Color PixelAt(WriteableBitmap frame, Point point)
    {
        using var buffer = frame.Lock();
        var pixel = new byte[4];
        Marshal.Copy(buffer.Address + (int)point.Y * buffer.RowBytes + (int)point.X * 4, pixel, 0, 4);
        return frame.Format == PixelFormat.Rgba8888
            ? Color.FromRgb(pixel[0], pixel[1], pixel[2])
            : Color.FromRgb(pixel[2], pixel[1], pixel[0]);
    }
}
