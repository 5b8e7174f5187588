// Stand-in for a motion stage (a device that can only be simulated here): it moves and homes the
// axes asked for on MessageBus and reports each stop there.
using System;
using System.Collections.Concurrent;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using ReactiveUI;
using Torbelio.Baselib.Enums.Motion;
using Torbelio.Baselib.Messaging.Message.Motion;

namespace Torbelio.Devices;

/// <summary>
/// Keeps each axis's position in millimetres; a move takes a short while, then the axis stops.
/// </summary>
public sealed class SimulatedMotionStage : IDisposable
{
    private static readonly TimeSpan MoveTime = TimeSpan.FromMilliseconds(300);

    private readonly ConcurrentDictionary<AlisAxesType, double> _positions = new();
    private readonly CompositeDisposable _subscriptions = new();

    public SimulatedMotionStage()
    {
        _subscriptions.Add(MessageBus.Current.Listen<AxisMoveMessage>().Subscribe(m => Move(m.Axis, position => position + m.Step)));
        _subscriptions.Add(MessageBus.Current.Listen<AxisHomeMessage>().Subscribe(m => Move(m.Axis, _ => 0)));
    }

    private void Move(AlisAxesType axis, Func<double, double> target)
    {
        var position = _positions.AddOrUpdate(axis, _ => target(0), (_, old) => target(old));
        Task.Delay(MoveTime).ContinueWith(_ =>
        {
            Console.WriteLine($"轴 {axis.Desc} 位置：{position:F3} mm");
            MessageBus.Current.SendMessage(new AxisStoppedMessage(axis));
        });
    }

    public void Dispose() => _subscriptions.Dispose();
}
