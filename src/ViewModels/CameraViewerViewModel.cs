/*
 * Acts as the view model for one camera: it keeps the camera id, exposure time and panel and
 * selection flags, owns an image viewer and a linear-motion child model, and turns user actions
 * into messages sent through MessageDispatcher.Current. Incoming frames are stored in the image
 * viewer through SetImage. The snapshot commands read that same image back and send its raw pixel
 * data. Exposure changes made after construction are forwarded as camera parameter messages.
 * Exceptions thrown by the snapshot commands are logged and shown as error notices instead of
 * escaping.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using Torbelio.Baselib.Enums.Optics;
using Torbelio.Baselib.Logs;
using Torbelio.Baselib.Messaging.Core.Broadcast;
using Torbelio.Baselib.Messaging.Messages.Camera;
using Torbelio.Baselib.Messaging.Messages.System;
using Torbelio.Baselib.Utils.Images;
using Torbelio.Controls.Base.Efficiency;
using Torbelio.Controls.Base.ViewModels;
using ReactiveUI;
using ReactiveUI.SourceGenerators;

namespace Torbelio.Controls.ViewModels;

public partial class CameraViewerViewModel : ReactiveObject
{
    /// <summary>
    /// 是否打开面板
    /// </summary>
    [Reactive]
    private bool _isPanelOpen;

    /// <summary>
    /// 相机标识
    /// </summary>
    [Reactive]
    private int _cameraId;

    /// <summary>
    /// 是否选中状态
    /// </summary>
    [Reactive]
    private bool _isSelected;

    /// <summary>
    /// 图像查看模型
    /// </summary>
    public ImageViewerViewModel ImageViewerViewModel { get; }

    /// <summary>
    /// 线性电机模型
    /// </summary>
    public LinearMotionViewModel LinearMotionViewModel { get; }

    /// <summary>
    /// The exposure time defaults to 8000 and is included in every start and stop request. Only
    /// values set later are sent as parameter messages, because the subscription skips the value
    /// present when it starts.
    /// </summary>
    [Reactive] private long _exposureTime = 8000;

    /// <summary>
    /// 抓拍整图命令
    /// </summary>
    public ReactiveCommand<Unit, Unit> SnapshotWholeCommand { get; set; }

    /// <summary>
    /// 抓拍兴趣区图命令
    /// </summary>
    public ReactiveCommand<Unit, Unit> SnapshotRoiCommand { get; set; }

    /// <summary>
    /// 构造
    /// </summary>
    public CameraViewerViewModel(int cameraId, string inspectionTranslateX, string inspectionTranslateY)
    {
        CameraId = cameraId;

        // 初始化子类模型
        ImageViewerViewModel = new ImageViewerViewModel();
        // The motion model's name is built from the id, so camera id 3 gives "Camera3".
        LinearMotionViewModel = new LinearMotionViewModel(inspectionTranslateX, inspectionTranslateY, $"Camera{cameraId}");

        // 初始化命令和订阅
        InitializeCommands();
        // The exposure subscription starts here, after CameraId is set, so every parameter message
        // it sends carries the right id.
        InitializeSubscriptions();
    }

    /// <summary>
    /// 初始化命令
    /// </summary>
    private void InitializeCommands()
    {
        // 切换面板命令
        TogglePanelCommand = ReactiveCommand.Create(() =>
        {
            IsPanelOpen = !IsPanelOpen;
        });

        // 抓拍整图命令
        SnapshotWholeCommand = ReactiveCommand.CreateFromTask(SnapshotWhole);

        // 抓拍兴趣区图命令
        SnapshotRoiCommand = ReactiveCommand.CreateFromTask(SnapshotRoi);

        // 绑定错误处理
        SnapshotWholeCommand.ThrownExceptions.Subscribe(ex =>
        {
            // Subscribing to ThrownExceptions keeps a failed snapshot from reaching ReactiveUI's
            // default exception handler. The error is logged and also shown to the user as a
            // notice.
            Logger.Error("发生错误: " + ex.Message);
            MessageDispatcher.Current.Send(NoticeMessage.Error("操作失败，发生错误: " + ex.Message));
        });
        SnapshotRoiCommand.ThrownExceptions.Subscribe(ex =>
        {
            Logger.Error("发生错误: " + ex.Message);
            MessageDispatcher.Current.Send(NoticeMessage.Error("操作失败，发生错误: " + ex.Message));
        });
    }

    /// <summary>
    /// 初始化响应订阅
    /// </summary>
    private void InitializeSubscriptions()
    {
        // 监控曝光时间变化并发送消息更改
        this.WhenAnyValue(x => x.ExposureTime)
            .Skip(1) // 跳过初始值
            .Where(x => x > 0) // 只处理有效值
            .ObserveOn(RxApp.MainThreadScheduler) // UI线程
            .Subscribe(value =>
            {
                // A failing send is logged and caught so that one bad value does not end the
                // subscription and stop later exposure updates.
                try
                {
                    // Zero or negative values are filtered out above. For example, typing 0 sends
                    // nothing and leaves the camera at its previous exposure.
                    MessageDispatcher.Current.Send(new CameraParameterSetMessage(CameraId, "ExposureTime", value));
                }
                catch (Exception ex)
                {
                    Logger.Error("设置曝光时间失败: " + ex.Message);
                }
            });
    }

    /// <summary>
    /// 控制面板状态切换
    /// </summary>
    public ReactiveCommand<Unit, Unit> TogglePanelCommand { get; set; }

    /// <summary>
    /// 开始采集（发送请求消息至相机管理模块）
    /// </summary>
    public void StartGrabbing(CapturePurpose purpose)
    {
        // An id of 0 is treated as no camera, so no start request is sent.
        if (CameraId == 0) return;

        MessageDispatcher.Current.Send(new CameraOperationMessage(this.CameraId, CameraOperation.StartGrabbing, purpose, ExposureTime));
    }

    /// <summary>
    /// 停止采集（发送请求消息至相机管理模块）
    /// </summary>
    public void StopGrabbing(CapturePurpose purpose)
    {
        // As in StartGrabbing, an id of 0 sends no stop request.
        if (CameraId == 0) return;

        MessageDispatcher.Current.Send(new CameraOperationMessage(this.CameraId, CameraOperation.StopGrabbing, purpose, ExposureTime));
    }

    /// <summary>
    /// 更新采集图像
    /// </summary>
    public void SetImage(Bitmap bitmap)
    {
        // Setting the image raises change notification, and the image viewer fits the first valid
        // image to the screen once the display size is known.
        ImageViewerViewModel.Image = bitmap;
    }

    /// <summary>
    /// 当前图像
    /// </summary>
    public Bitmap Image => ImageViewerViewModel.Image;

    /// <summary>
    /// 快照整图
    /// </summary>
    private async Task SnapshotWhole()
    {
        var bitmap = ImageViewerViewModel.Image;
        if (bitmap == null)
        {
            MessageDispatcher.Current.Send(NoticeMessage.Error("未能抓拍到有效图像照片"));
            return;
        }

        // Pixel bytes, format and size are read on the calling thread before the send is moved to
        // the thread pool, so the background task never touches the bitmap.
        var bytes = bitmap.GetBitmapData(out PixelType pixelType, out var width, out var height);
        await Task.Run(() =>
        {
            MessageDispatcher.Current.Send(new SnapshotMessage(CameraId, bytes, pixelType, width, height));
        });

        // The confirmation appears only after the send task finishes. If the send throws, this
        // line is skipped and the error goes to the ThrownExceptions handler instead.
        await Dispatcher.UIThread.InvokeAsync(() => MessageBox.Info("抓拍照片完成，可在抓拍图像目录下查看"));
    }

    /// <summary>
    /// 快照兴趣区域
    /// </summary>
    private async Task SnapshotRoi()
    {
        var bitmap = ImageViewerViewModel.Image;
        if (bitmap == null)
        {
            MessageDispatcher.Current.Send(NoticeMessage.Error("未能抓拍到有效兴趣区照片"));
            return;
        }

        var bytes = bitmap.GetBitmapData(out PixelType pixelType, out var width, out var height);
        await Task.Run(() =>
        {
            // This sends the same current-image bytes as SnapshotWhole; only isRoi: true tells the
            // receiver to treat it as a region-of-interest snapshot.
            MessageDispatcher.Current.Send(new SnapshotMessage(CameraId, bytes, pixelType, width, height, isRoi: true));
        });

        await Dispatcher.UIThread.InvokeAsync(async () => await MessageBox.Info("抓拍照片完成，可在抓拍图像目录下查看"));
    }
}
