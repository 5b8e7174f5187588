/*
 * Drives three-axis stepping and homing from the UI. Each move command records its axis as moving,
 * sets MoveState to Running and sends an AxisMoveMessage with the step size scaled by the
 * direction's value. A subscription to AxisStoppedMessage sets MoveState back to Stopped, but only
 * when the stopped axis is the one moved last. HomeAllCommand sends one AxisHomeMessage per axis
 * and leaves MoveState unchanged. Both subscriptions are held in a CompositeDisposable, which
 * Dispose releases.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using Torbelio.Baselib.Enums.Motion;
using Torbelio.Baselib.Messaging.Core.Broadcast;
using Torbelio.Baselib.Messaging.Message.Motion;
using Torbelio.Baselib.Enums.System;
using Torbelio.Baselib.Enums.Core;

namespace Torbelio.Controls.Base.ViewModels;

/// <summary>
/// 表示一个支持三轴直线运动控制的视图模型。
/// </summary>
public partial class LinearMotionViewModel : ReactiveObject, IDisposable
{
    /// <summary>
    /// Holds the axis of the most recent step and is null when no step is pending. A newer step
    /// overwrites it, so only the last-moved axis can clear the running state.
    /// </summary>
    private AlisAxesType _currentMovingAxis;
    
    /// <summary>
    /// 标识该ViewModel是否已经Dispose
    /// </summary>
    private bool _disposed;

    /// <summary>
    /// Holds the stop-message and step-size subscriptions, so disposing it ends both.
    /// </summary>
    private readonly CompositeDisposable _disposables = new();
    
    /// <summary>
    /// 获取X轴的轴类型。
    /// </summary>
    public AlisAxesType XAxis { get; }

    /// <summary>
    /// 获取Y轴的轴类型。
    /// </summary>
    public AlisAxesType YAxis { get; }

    /// <summary>
    /// 获取Z轴的轴类型。
    /// </summary>
    public AlisAxesType ZAxis { get; }
    
    /// <summary>
    /// 获取或设置当前步进模式。
    /// </summary>
    [Reactive]
    private StepMode _stepMode = StepMode.MM0_1;

    /// <summary>
    /// 获取或设置自定义步长值，单位：毫米。
    /// </summary>
    [Reactive] private double _customStepSize = 1.0;
    
    /// <summary>
    /// 获取或设置当前轴的移动状态。
    /// </summary>
    [Reactive]
    private SystemState _moveState = SystemState.Stopped;
    
    /// <summary>
    /// 获取当前实际使用的步长值，单位为毫米。
    /// </summary>
    private double StepSize => StepMode switch
    {
        StepMode.MM0_05 => 0.05,
        StepMode.MM0_1 => 0.1,
        StepMode.MM0_5 => 0.5,
        StepMode.MM1_0 => 1.0,
        StepMode.Custom => Math.Max(0.01, CustomStepSize),
        _ => 0.1
    };
    
    /// <summary>
    /// 链接对应的Motion
    /// </summary>
    /// <param name="xAxis"></param>
    /// <param name="yAxis"></param>
    /// <param name="zAxis"></param>
    /// <exception cref="ArgumentNullException"></exception>
    public LinearMotionViewModel(AlisAxesType xAxis, AlisAxesType yAxis, AlisAxesType zAxis)
    {
        // Each axis is required, and a null argument throws before any command or subscription is
        // created.
        XAxis = xAxis ?? throw new ArgumentNullException(nameof(xAxis));
        YAxis = yAxis ?? throw new ArgumentNullException(nameof(yAxis));
        ZAxis = zAxis ?? throw new ArgumentNullException(nameof(zAxis));
        
        InitializeCommands();
        InitializeSubscriptions();
    }

    /// <summary>
    /// X轴正向移动命令。
    /// </summary>
    public ReactiveCommand<Unit, Unit> MoveXPlusCommand { get; private set; }

    /// <summary>
    /// X轴负向移动命令。
    /// </summary>
    public ReactiveCommand<Unit, Unit> MoveXMinusCommand { get; private set; }

    /// <summary>
    /// Y轴正向移动命令。
    /// </summary>
    public ReactiveCommand<Unit, Unit> MoveYPlusCommand { get; private set; }

    /// <summary>
    /// Y轴负向移动命令。
    /// </summary>
    public ReactiveCommand<Unit, Unit> MoveYMinusCommand { get; private set; }

    /// <summary>
    /// Z轴正向移动命令。
    /// </summary>
    public ReactiveCommand<Unit, Unit> MoveZPlusCommand { get; private set; }

    /// <summary>
    /// Z轴负向移动命令。
    /// </summary>
    public ReactiveCommand<Unit, Unit> MoveZMinusCommand { get; private set; }
    
    /// <summary>
    /// 全轴回零命令
    /// </summary>
    public ReactiveCommand<Unit, Unit> HomeAllCommand { get; private set; }
    
    /// <summary>
    /// 初始化所有移动命令。
    /// </summary>
    private void InitializeCommands()
    {
        MoveXPlusCommand = ReactiveCommand.Create(() =>
        {
            MoveStep(XAxis, MoveDirection.XPositive);
        });
        MoveXMinusCommand = ReactiveCommand.Create(() => { MoveStep(XAxis, MoveDirection.XNegative); });

        MoveYPlusCommand = ReactiveCommand.Create(() => { MoveStep(YAxis, MoveDirection.YPositive); });
        MoveYMinusCommand = ReactiveCommand.Create(() => { MoveStep(YAxis, MoveDirection.YNegative); });

        MoveZPlusCommand = ReactiveCommand.Create(() => { MoveStep(ZAxis, MoveDirection.ZPositive); });
        MoveZMinusCommand = ReactiveCommand.Create(() => { MoveStep(ZAxis, MoveDirection.ZNegative); });
        
        HomeAllCommand = ReactiveCommand.Create(HomeAll);
    }
    
    private void InitializeSubscriptions()
    {
        // The Where filter drops stop messages for axes this view model does not own. ObserveOn
        // applies the MoveState change on the UI thread.
        MessageBus.Current.Listen<AxisStoppedMessage>()
            .Where(m => m.AlisAxis == XAxis || m.AlisAxis == YAxis || m.AlisAxis == ZAxis)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(message =>
            {
                // With X moved and then Y, a stop from X is ignored and MoveState stays Running
                // until Y reports its stop.
                if (_currentMovingAxis != message.AlisAxis) return;

                MoveState = SystemState.Stopped;
                _currentMovingAxis = null!;
            })
            .DisposeWith(_disposables);
        
        // StepSize is computed, so its change notification is raised by hand whenever StepMode or
        // CustomStepSize changes.
        this.WhenAnyValue(vm => vm.StepMode, vm => vm.CustomStepSize)
            .Subscribe(_ => { this.RaisePropertyChanged(nameof(StepSize)); }).DisposeWith(_disposables);
    }
    
    private void HomeAll()
    {
        // Sends the homing messages in X, Y, Z order.
        if (XAxis != null!) MessageDispatcher.Current.Send(new AxisHomeMessage(XAxis));
        if (YAxis != null!) MessageDispatcher.Current.Send(new AxisHomeMessage(YAxis));
        if (ZAxis != null!) MessageDispatcher.Current.Send(new AxisHomeMessage(ZAxis));
    }

    // 生成移动消息
    private void MoveStep(AlisAxesType axis, MoveDirection direction)
    {
        // The axis is recorded before the message is sent, so the stop handler can match the
        // reply.
        _currentMovingAxis = axis;
        MoveState = SystemState.Running;
        
        // StepSize is 0.05, 0.1, 0.5 or 1.0 mm depending on the mode, and in Custom mode it is
        // clamped to at least 0.01. For example, Custom with 0.004 sends a distance of 0.01 times
        // direction.Value.
        var step = StepSize * direction.Value;
        MessageDispatcher.Current.Send(new AxisMoveMessage(axis, step));

        Console.WriteLine($"发出轴 {axis.Desc} 运动的消息：{step}mm");
    }
    
    /// <summary>
    /// 释放控制器资源。
    /// </summary>
    public void Dispose() {
        // Repeated calls return early, so the subscriptions are disposed only once.
        if (_disposed)
            return;

        _disposed = true;
        GC.SuppressFinalize(this);
        _disposables.Dispose();
    }
}
