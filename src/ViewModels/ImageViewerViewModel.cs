/*
 * Holds the display state for one image (bitmap, zoom, focus point in image pixels, mirror flags
 * and available display size) and the commands that change it. Zoom in and out multiply the zoom
 * by 1.2 or its inverse, clamped to the range 0.1 to 10. Fit-to-screen picks the largest zoom at
 * which the whole image fits and centers the focus point. A subscription applies the fit once,
 * when an image and a positive display size first exist together.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reactive;
using System.Reactive.Linq;
using Avalonia.Media.Imaging;
using Avalonia;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using Avalonia.Threading;

namespace Torbelio.Controls.ViewModels;

public partial class ImageViewerViewModel : ReactiveObject
{
    /// <summary>
    /// 需要显示的图像
    /// </summary>
    [Reactive, AllowNull]
    private Bitmap _image;

    /// <summary>
    /// 缩放倍率
    /// </summary>
    [Reactive] private double _zoom = 1.0;

    /// <summary>
    /// 关注位置（图像坐标）
    /// </summary>
    [Reactive] 
    private Point _centerPixel = new Point(0, 0);

    /// <summary>
    /// 是否水平镜像
    /// </summary>
    [Reactive]
    private bool _flipHorizontal;

    /// <summary>
    /// 是否垂直镜像
    /// </summary>
    [Reactive]
    private bool _flipVertical;

    /// <summary>
    /// 可显示高度
    /// </summary>
    [Reactive] private double _displayHeight;

    /// <summary>
    /// 可显示宽度
    /// </summary>
    [Reactive] 
    private double _displayWidth;

    /// <summary>
    /// 是否已经默认
    /// </summary>
    private bool _isInitialized;

    /// <summary>
    /// 构造
    /// </summary>
    public ImageViewerViewModel()
    {
        // 初始化命令 & 响应订阅
        InitializeCommands();
        // Commands are created before the subscription. Because InitializeSubscriptions can call
        // FitScreen, the zoom properties must already be usable when it runs.
        InitializeSubscriptions();
    }

    /// <summary>
    /// 放大
    /// </summary>
    public ReactiveCommand<Unit, Unit> ZoomInCommand { get; set; }

    /// <summary>
    /// 缩小
    /// </summary>
    public ReactiveCommand<Unit, Unit> ZoomOutCommand { get; set; }

    /// <summary>
    /// 按原图缩放
    /// </summary>
    public ReactiveCommand<Unit, double> Zoom1To1Command { get; set; }

    /// <summary>
    /// 适应屏幕
    /// </summary>
    public ReactiveCommand<Unit, Unit> FitScreenCommand { get; set; }

    /// <summary>
    /// 水平翻转
    /// </summary>
    public ReactiveCommand<Unit, bool> FlipHorizontalCommand { get; private set; }

    /// <summary>
    /// 垂直翻转
    /// </summary>
    public ReactiveCommand<Unit, bool> FlipVerticalCommand { get; private set; }

    /// <summary>
    /// 命令定义
    /// </summary>
    private void InitializeCommands()
    {
        // 放大命令
        ZoomInCommand = ReactiveCommand.Create(() =>
        {
            // Repeated presses compound, so a zoom of 1.0 becomes 1.2 and then 1.44.
            ZoomAtCenter(1.2);
        }, outputScheduler: RxApp.MainThreadScheduler);

        // 缩小命令
        ZoomOutCommand = ReactiveCommand.Create(() =>
        {
            // Dividing by 1.2 undoes one zoom-in step exactly, so 1.44 returns to 1.2.
            ZoomAtCenter(1.0 / 1.2);
        }, outputScheduler: RxApp.MainThreadScheduler);

        // 按原图缩放命令
        Zoom1To1Command = ReactiveCommand.Create(() => Zoom = 1, outputScheduler: RxApp.MainThreadScheduler);

        // 适应屏幕命令
        FitScreenCommand = ReactiveCommand.Create(FitScreen, outputScheduler: RxApp.MainThreadScheduler);

        // 水平翻转命令
        FlipHorizontalCommand = ReactiveCommand.Create(() => FlipHorizontal = !FlipHorizontal);

        // 垂直翻转命令
        FlipVerticalCommand = ReactiveCommand.Create(() => FlipVertical = !FlipVertical);
    }

    /// <summary>
    /// 订阅初始化
    /// </summary>
    private void InitializeSubscriptions()
    {
        // 检测图像
        this.WhenAnyValue(x => x.Image, x => x.DisplayWidth, x => x.DisplayHeight)
            .Where(t => t.Item1 is not null && t.Item2 > 0 && t.Item3 > 0)
            .Take(1) // 仅处理第一个有效值
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(_ =>
            {
                // Together with Take(1), this means the automatic fit runs only once per view
                // model. Later images or display resizes keep the user's zoom until FitScreen is
                // called again.
                if (_isInitialized) return;
                FitScreen();
                _isInitialized = true;
            });
    }

    /// <summary>
    /// 适应屏幕
    /// </summary>
    public void FitScreen()
    {
        if (Image is null || DisplayWidth <= 0 || DisplayHeight <= 0) return;
        // Using the smaller ratio keeps both dimensions visible. For example, a 1600x1000 image in
        // an 800x600 area gives min(0.5, 0.6) = 0.5. This value is not clamped to the 0.1 to 10
        // range that ZoomAtCenter enforces.
        Zoom = Math.Min(DisplayWidth / Image.Size.Width, DisplayHeight / Image.Size.Height);
        // The focus point is set to the image midpoint in pixel coordinates, so a 1600x1000 image
        // gives (800, 500).
        CenterPixel = new Point(Image.Size.Width / 2.0, Image.Size.Height / 2.0);
    }

    /// <summary>
    /// 以中心为焦点缩放
    /// </summary>
    /// <param name="zoomFactor"></param>
    public void ZoomAtCenter(double zoomFactor)
    {
        // Clamping keeps repeated presses within bounds. For example, 9.0 × 1.2 = 10.8 is stored
        // as 10, and 0.1 / 1.2 stays at 0.1.
        Zoom = Math.Clamp(Zoom * zoomFactor, 0.1, 10.0);
    }
}
