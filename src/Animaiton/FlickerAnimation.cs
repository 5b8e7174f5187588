/*
 * Blinks a TextBlock by toggling its opacity between full and 0.2 every 100 ms. Stop halts the
 * timer and restores full opacity.
 */
using System;
using Avalonia.Controls;
using Avalonia.Threading;

namespace Torbelio.Controls.Animaiton;

public class FlickerAnimation : ITextAnimation
{
    private DispatcherTimer? _timer;
    private TextBlock? _target;

    public void Start(TextBlock target)
    {
        Stop();
        _target = target;

        _timer = new DispatcherTimer
        {
            Interval = TimeSpan.FromMilliseconds(100)
        };

        _timer.Tick += (_, _) =>
        {
            // A label starting at opacity 1 dims on the first tick, so one full blink lasts 200
            // ms.
            target.Opacity = target.Opacity > 0.5 ? 0.2 : 1;
        };

        Dispatcher.UIThread.Post(() => _timer?.Start(), DispatcherPriority.Background);
    }

    public void Stop()
    {
        _timer?.Stop();
        _timer = null;
        // A label stopped on a dim tick is returned to full opacity.
        if (_target != null) _target.Opacity = 1;
    }
}
