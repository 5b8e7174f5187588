/*
 * Layers three effects on a TextBlock: a rainbow foreground whose gradient stops slide along, a
 * scale swing between 0.9 and 1.1, and a faint white background with wavering opacity. Start
 * resets any earlier run, installs the brush, transform and background, and posts one 50 ms timer
 * that drives all three. Stop halts it and restores the label.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Threading;

namespace Torbelio.Controls.Animaiton;

public class DazzlingAnimation : ITextAnimation
{
    private const double MV_SCALE_MIN = 0.9;
    private const double MV_SCALE_MAX = 1.1;

    private double _offset;
    private DispatcherTimer? _timer;
    private TextBlock? _target;
    /// <summary>
    /// Built once per instance, so its shifted stop offsets carry over into the next Start.
    /// </summary>
    private readonly LinearGradientBrush _brush;
    private bool _scaleIncreasing = true;

    public DazzlingAnimation()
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

        target.RenderTransformOrigin = new RelativePoint(0.5, 0.5, RelativeUnit.Relative);
        ScaleTransform scale = new ScaleTransform(1, 1);
        target.RenderTransform = scale;
        target.Background = new SolidColorBrush(Colors.White, 1) { Opacity = 0.3 };
        target.Foreground = _brush;

        _timer = new DispatcherTimer
        {
            Interval = TimeSpan.FromMilliseconds(50)
        };

        _timer.Tick += (_, _) =>
        {
            _offset += 0.01;
            if (_offset > 1.0) _offset = 0;

            foreach (var stop in _brush.GradientStops)
            {
                // Each stop moves 0.01 per tick and wraps, so blue at 1.0 lands near 0.01 on the
                // first tick, beside red.
                stop.Offset = (stop.Offset + 0.01) % 1.0;
            }

            // 缩放
            if (_scaleIncreasing)
            {
                scale.ScaleX += 0.005;
                scale.ScaleY += 0.005;
                if (scale.ScaleX >= MV_SCALE_MAX)
                    _scaleIncreasing = false;
            }
            else
            {
                scale.ScaleX -= 0.005;
                scale.ScaleY -= 0.005;
                if (scale.ScaleX <= MV_SCALE_MIN)
                    _scaleIncreasing = true;
            }

            // 闪烁透明度
            if (target.Background is SolidColorBrush bg)
                bg.Opacity = 0.2 + 0.1 * Math.Sin(Environment.TickCount * 0.1);
        };

        // Starting is queued on the UI thread; if Stop runs first, _timer is null and nothing
        // starts.
        Dispatcher.UIThread.Post(() => _timer?.Start(), DispatcherPriority.Background);
    }

    public void Stop()
    {
        _timer?.Stop();
        _timer = null;
        // The label gets its own foreground, size and background back.
        if (_target == null) return;
        _target.ClearValue(TextBlock.ForegroundProperty);
        _target.RenderTransform = null;
        _target.Background = null;
    }
}
