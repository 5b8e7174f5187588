// Stand-in for a camera (a device that can only be simulated here): it answers the camera messages
// on MessageBus for one camera id with generated frames and writes snapshots as PNG files.
using System;
using System.IO;
using System.Reactive.Disposables;
using System.Runtime.InteropServices;
using System.Threading;
using Avalonia;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using ReactiveUI;
using Torbelio.Baselib.Enums.Optics;
using Torbelio.Baselib.Messaging.Messages.Camera;

namespace Torbelio.Devices;

/// <summary>
/// A camera that grabs a moving test picture whose brightness follows the exposure time.
/// </summary>
public sealed class SimulatedCamera : IDisposable
{
    private const int Width = 320;
    private const int Height = 240;

    private readonly int _cameraId;
    private readonly string _snapshotFolder;
    private readonly CompositeDisposable _subscriptions = new();
    private Timer? _timer;
    private long _exposureTime = 8000;
    private int _frame;

    /// <summary>
    /// Raised on a background thread with each grabbed frame; the host hands it to the UI thread.
    /// </summary>
    public event Action<Bitmap>? FrameGrabbed;

    public SimulatedCamera(int cameraId, string snapshotFolder)
    {
        _cameraId = cameraId;
        _snapshotFolder = snapshotFolder;
        _subscriptions.Add(MessageBus.Current.Listen<CameraOperationMessage>().Subscribe(OnOperation));
        _subscriptions.Add(MessageBus.Current.Listen<CameraParameterSetMessage>().Subscribe(OnParameter));
        _subscriptions.Add(MessageBus.Current.Listen<SnapshotMessage>().Subscribe(OnSnapshot));
    }

    private void OnOperation(CameraOperationMessage message)
    {
        if (message.CameraId != _cameraId) return;
        _timer?.Dispose();
        _timer = null;
        if (message.Operation != CameraOperation.StartGrabbing) return;
        Interlocked.Exchange(ref _exposureTime, message.ExposureTime);
        _timer = new Timer(_ => Grab(), null, TimeSpan.Zero, TimeSpan.FromMilliseconds(100));
    }

    private void OnParameter(CameraParameterSetMessage message)
    {
        if (message.CameraId == _cameraId && message.Name == "ExposureTime")
            Interlocked.Exchange(ref _exposureTime, Convert.ToInt64(message.Value));
    }

    /// <summary>
    /// Draws diagonal stripes that move by a few pixels each frame; 8000 us gives full brightness.
    /// </summary>
    private void Grab()
    {
        var gain = Math.Clamp(Interlocked.Read(ref _exposureTime) / 8000.0, 0, 1);
        var shift = Interlocked.Increment(ref _frame) * 4;
        var pixels = new byte[Width * Height * 4];
        for (var y = 0; y < Height; y++)
        for (var x = 0; x < Width; x++)
        {
            var i = (y * Width + x) * 4;
            var level = (x + y + shift) % 64 < 32 ? 230 : 90;
            pixels[i] = (byte)(level * gain);
            pixels[i + 1] = (byte)(level * gain * x / Width);
            pixels[i + 2] = (byte)(level * gain * y / Height);
            pixels[i + 3] = 255;
        }
        FrameGrabbed?.Invoke(ToBitmap(pixels, PixelType.Bgra32, Width, Height));
    }

    private void OnSnapshot(SnapshotMessage message)
    {
        if (message.CameraId != _cameraId) return;
        Directory.CreateDirectory(_snapshotFolder);
        var name = $"camera{_cameraId}_{DateTime.Now:yyyyMMdd_HHmmss_fff}{(message.IsRoi ? "_roi" : "")}.png";
        ToBitmap(message.Data, message.PixelType, message.Width, message.Height).Save(Path.Combine(_snapshotFolder, name));
    }

    private static Bitmap ToBitmap(byte[] pixels, PixelType pixelType, int width, int height)
    {
        var format = pixelType == PixelType.Rgba32 ? PixelFormat.Rgba8888 : PixelFormat.Bgra8888;
        var handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);
        try
        {
            return new Bitmap(format, AlphaFormat.Premul, handle.AddrOfPinnedObject(), new PixelSize(width, height), new Vector(96, 96), width * 4);
        }
        finally
        {
            handle.Free();
        }
    }

    public void Dispose()
    {
        _timer?.Dispose();
        _subscriptions.Dispose();
    }
}
