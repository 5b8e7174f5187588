/*
 * Makes a TextBlock grow and shrink about its centre. Start resets any earlier run, installs a
 * fresh ScaleTransform and a 50 ms timer that steps it between 0.8 and 1.2. Stop halts the timer
 * and drops the transform.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Threading;

namespace Torbelio.Controls.Animaiton;

public class BreathingAnimation : ITextAnimation
{
    private DispatcherTimer? _timer;
    private TextBlock? _target;
    /// <summary>
    /// Kept across runs, so a restart at scale 1 may begin by shrinking.
    /// </summary>
    private bool _increasing = true;

    public void Start(TextBlock target)
    {
        Stop();
        _target = target;

        target.RenderTransformOrigin = new RelativePoint(0.5, 0.5, RelativeUnit.Relative);
        ScaleTransform scale = new ScaleTransform(1, 1);
        target.RenderTransform = scale;

        _timer = new DispatcherTimer
        {
            Interval = TimeSpan.FromMilliseconds(50)
        };

        // At 0.005 per 50 ms tick, going from 1.0 to 1.2 takes about 40 ticks, roughly 2 s.
        _timer.Tick += (_, _) =>
        {
            if (_increasing)
            {
                scale.ScaleX += 0.005;
                scale.ScaleY += 0.005;
                if (scale.ScaleX >= 1.2)
                    _increasing = false;
            }
            else
            {
                scale.ScaleX -= 0.005;
                scale.ScaleY -= 0.005;
                if (scale.ScaleX <= 0.8)
                    _increasing = true;
            }
        };

        Dispatcher.UIThread.Post(() => _timer?.Start(), DispatcherPriority.Background);
    }

    public void Stop()
    {
        _timer?.Stop();
        _timer = null;
        // The label returns to its own size, wherever the swing was.
        if (_target != null) _target.RenderTransform = null;
    }
}
