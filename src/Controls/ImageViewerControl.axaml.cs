/*
 * A templated control that draws the view model's image itself, scaled by Zoom, placed so that
 * CenterPixel sits at the control's centre, and optionally mirrored on either axis. The
 * constructor watches DataContext and tree attachment, and each time it rebuilds the
 * subscriptions. These subscriptions redraw on view model changes and push the control's bounds
 * into DisplayWidth and DisplayHeight. Detaching disposes them. The mouse wheel and the Up and
 * Down keys zoom through ZoomAtCenter, and a press takes focus so that the keys arrive.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using ReactiveUI;
using Torbelio.Controls.ViewModels;

namespace Torbelio.Controls.Controls;

public class ImageViewerControl : TemplatedControl
{
    public static readonly StyledProperty<bool> IsPanEnabledProperty =
        AvaloniaProperty.Register<ImageViewerControl, bool>(nameof(IsPanEnabled), true);

    private CompositeDisposable? _subscriptions;
    private ImageViewerViewModel? _viewModel;

    public ImageViewerControl()
    {
        // Attaching to the tree again hands the same DataContext on anew, since detaching dropped
        // the subscriptions.
        this.GetObservable(DataContextProperty)
            .Merge(Observable.FromEventPattern<VisualTreeAttachmentEventArgs>(
                h => AttachedToVisualTree += h, h => AttachedToVisualTree -= h).Select(_ => DataContext))
            .Subscribe(dc =>
        {
            // Subscriptions made for an earlier DataContext are dropped first. A DataContext that
            // is not an ImageViewerViewModel leaves nothing subscribed, and Render then draws
            // nothing.
            _subscriptions?.Dispose();
            _subscriptions = null;

            _viewModel = dc as ImageViewerViewModel;
            if (_viewModel is null)
                return;

            var disposables = new CompositeDisposable();

            // 订阅ViewModel的Image、Zoom、CenterPixel、FlipHorizontal、FlipVertical属性变化
            // 毕竟我们不知道用户是通过代码还是用户交互改变的这几个属性，所以不能硬编码控件的刷新时机
            _viewModel.WhenAnyValue(
                    x => x.Image,
                    x => x.Zoom,
                    x => x.CenterPixel,
                    x => x.FlipHorizontal,
                    x => x.FlipVertical)
                .Subscribe(_ => InvalidateVisual())
                .DisposeWith(disposables);

            // 订阅控件大小变化，更新ViewModel的容器宽高
            this.GetObservable(BoundsProperty).Subscribe(b =>
            {
                if (_viewModel is null)
                    return;
                // Bounds reports its current value on subscription, so the view model gets the
                // size at once and again on every resize.
                _viewModel.DisplayWidth = b.Width;
                _viewModel.DisplayHeight = b.Height;
            }).DisposeWith(disposables);

            // Stored only once both subscriptions exist, so that the next DataContext or detach
            // can dispose them together.
            _subscriptions = disposables;
        });

        // Attached once for the control's lifetime; it acts on whichever view model is current.
        PointerWheelChanged += OnPointerWheelChanged;
    }

    public bool IsPanEnabled
    {
        get => GetValue(IsPanEnabledProperty);
        set => SetValue(IsPanEnabledProperty, value);
    }

    public override void Render(DrawingContext context)
    {
        base.Render(context);
        var bmp = _viewModel?.Image;
        if (bmp is null) return;

        var dest = new Rect(Bounds.Size);
        var zoom = _viewModel!.Zoom;
        var centerPixel = _viewModel.CenterPixel;
        var scaled = new Size(bmp.Size.Width * zoom, bmp.Size.Height * zoom);
        // With bounds of 800x600, a Zoom of 2 and a CenterPixel of (100, 50), topLeft is (400 -
        // 200, 300 - 100) = (200, 200). Image pixel x = 100 then lands at 200 + 100 * 2 = 400, the
        // horizontal centre.
        var topLeft = new Point(dest.Width / 2 - centerPixel.X * zoom, dest.Height / 2 - centerPixel.Y * zoom);

        // 黑色背景
        context.FillRectangle(Brushes.Black, dest);

        var matrix = Matrix.CreateTranslation(-topLeft);
        // 水平翻转
        if (_viewModel.FlipHorizontal)
        {
            // A point u pixels from the left of the drawn image ends up u pixels from its right,
            // so the image mirrors inside its own rectangle. The left edge at 200 in the example
            // moves to 200 + the scaled width.
            matrix *= Matrix.CreateScale(-1, 1);
            matrix *= Matrix.CreateTranslation(scaled.Width, 0);
        }

        // 垂直翻转
        if (_viewModel.FlipVertical)
        {
            matrix *= Matrix.CreateScale(1, -1);
            matrix *= Matrix.CreateTranslation(0, scaled.Height);
        }

        // 最终的矩阵变换：先移动到中心，然后翻转，再移动回来
        matrix *= Matrix.CreateTranslation(topLeft);

        using (context.PushTransform(matrix))
        {
            // 绘制图像
            context.DrawImage(bmp,
                new Rect(bmp.Size),
                new Rect(topLeft, scaled));
        }
    }

    protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
    {
        base.OnDetachedFromVisualTree(e);
        // Disposing here stops the bounds and view model subscriptions once the control leaves the
        // tree; attaching again makes them anew.
        _subscriptions?.Dispose();
        _subscriptions = null;
    }

    private void OnPointerWheelChanged(object? sender, PointerWheelEventArgs e)
    {
        // A sideways scroll has no vertical step and leaves the zoom alone.
        if (_viewModel?.Image is null || e.Delta.Y == 0) return;

        // Any vertical wheel step zooms by a fixed factor, whatever its size: 1.2 in, 0.8 out.
        var factor = e.Delta.Y > 0 ? 1.2 : 0.8;
        _viewModel.ZoomAtCenter(factor);
    }

    protected override void OnPointerPressed(PointerPressedEventArgs e)
    {
        base.OnPointerPressed(e);
        // Taking focus on a press lets the Up and Down keys reach OnKeyDown.
        Focus();
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        if (_viewModel?.Image is null) return;

        var ctrl = e.KeyModifiers.HasFlag(KeyModifiers.Control);
        switch (e.Key)
        {
            case Key.Up:
                // Holding Control gives finer steps of 1.05 and 0.95 instead of 1.2 and 0.8. Other
                // keys stay unhandled.
                _viewModel.ZoomAtCenter(ctrl ? 1.05 : 1.2);
                e.Handled = true;
                break;
            case Key.Down:
                _viewModel.ZoomAtCenter(ctrl ? 0.95 : 0.8);
                e.Handled = true;
                break;
        }
    }
}
