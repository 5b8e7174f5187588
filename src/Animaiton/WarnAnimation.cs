/*
 * Flags a TextBlock as a warning: Start paints it red and toggles its opacity between 1 and 0.3
 * every 100 ms. Stop halts the timer and restores the foreground and full opacity.
 */
using System;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Threading;

namespace Torbelio.Controls.Animaiton;

public class WarnAnimation : ITextAnimation
{
    private DispatcherTimer? _timer;
    private TextBlock? _target;

    public void Start(TextBlock target)
    {
        Stop();
        _target = target;

        target.Foreground = Brushes.Red;
        _timer = new DispatcherTimer
        {
            Interval = TimeSpan.FromMilliseconds(100)
        };

        _timer.Tick += (_, _) =>
        {
            // Any opacity above 0.5 drops to 0.3, and anything else returns to 1.
            target.Opacity = target.Opacity > 0.5 ? 0.3 : 1;
        };

        Dispatcher.UIThread.Post(() => _timer?.Start(), DispatcherPriority.Background);
    }

    public void Stop()
    {
        _timer?.Stop();
        _timer = null;
        // The label leaves the red and any dim tick behind.
        if (_target == null) return;
        _target.ClearValue(TextBlock.ForegroundProperty);
        _target.Opacity = 1;
    }
}
