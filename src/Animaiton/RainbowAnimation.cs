/*
 * Paints a TextBlock with a left-to-right rainbow gradient and shifts its stops on each 50 ms tick
 * so the colours travel along the text. Stop halts the timer and clears the foreground back to its
 * inherited or styled value.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Threading;

namespace Torbelio.Controls.Animaiton;

public class RainbowAnimation : ITextAnimation
{
    private DispatcherTimer? _timer;
    private TextBlock? _target;
    /// <summary>
    /// One brush per instance, left at its shifted offsets when stopped, so a restart resumes from
    /// there.
    /// </summary>
    private readonly LinearGradientBrush _brush;

    public RainbowAnimation()
    {
        _brush = new LinearGradientBrush
        {
            StartPoint = new RelativePoint(0, 0, RelativeUnit.Relative),
            EndPoint = new RelativePoint(1, 0, RelativeUnit.Relative),
            GradientStops = new GradientStops
            {
                new GradientStop(Colors.Red, 0.0),
                new GradientStop(Colors.Orange, 0.2),
                new GradientStop(Colors.Yellow, 0.4),
                new GradientStop(Colors.Green, 0.6),
                new GradientStop(Colors.Cyan, 0.8),
                new GradientStop(Colors.Blue, 1.0)
            }
        };
    }

    public void Start(TextBlock target)
    {
        Stop();
        _target = target;

        target.Foreground = _brush;

        _timer = new DispatcherTimer
        {
            Interval = TimeSpan.FromMilliseconds(50)
        };

        _timer.Tick += (_, _) =>
        {
            foreach (var stop in _brush.GradientStops)
            {
                // At 0.01 per tick, each stop wraps after 100 ticks, about 5 s.
                stop.Offset = (stop.Offset + 0.01) % 1.0;
            }
        };

        // Started straight away rather than posted to the dispatcher.
        _timer.Start();
    }

    public void Stop()
    {
        _timer?.Stop();
        _timer = null;
        // The label gets its own foreground back.
        _target?.ClearValue(TextBlock.ForegroundProperty);
    }
}
