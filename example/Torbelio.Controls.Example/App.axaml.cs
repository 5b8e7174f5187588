/*
 * Wires the example window to simulated devices and to the console. Under the classic desktop
 * lifetime it builds the view model, a simulated camera that uses the viewer's camera id, and a
 * simulated motion stage. Grabbed frames are handed to the UI thread, and each NoticeMessage on
 * MessageBus.Current is printed. Preview grabbing starts when the window opens and stops as it
 * begins closing. Both devices are disposed only after the window has closed. Under any other
 * lifetime none of this is set up.
 */
using System;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using ReactiveUI;
using Torbelio.Baselib.Enums.Optics;
using Torbelio.Baselib.Messaging.Messages.System;
using Torbelio.Devices;

namespace Torbelio.Controls.Example;

/// <summary>
/// The host's part: the camera and motion stage stand-ins, notices on the console, and grabbing
/// while the main window is open.
/// </summary>
public partial class App : Application
{
    public override void Initialize() => AvaloniaXamlLoader.Load(this);

    public override void OnFrameworkInitializationCompleted()
    {
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            var viewModel = new MainViewModel();
            // The simulated camera ignores messages whose CameraId differs from its own, so its id
            // is taken from the viewer's view model. TORBELIO_SNAPSHOT_DIR picks the snapshot
            // folder; when it is unset, a relative "snapshots" folder is used.
            var camera = new SimulatedCamera(viewModel.Camera.CameraId,
                Environment.GetEnvironmentVariable("TORBELIO_SNAPSHOT_DIR") ?? "snapshots");
            var stage = new SimulatedMotionStage();
            // FrameGrabbed fires on the camera's timer thread, so SetImage is posted to the
            // Avalonia UI thread instead of being called directly.
            camera.FrameGrabbed += frame => Dispatcher.UIThread.Post(() => viewModel.Camera.SetImage(frame));
            MessageBus.Current.Listen<NoticeMessage>().Subscribe(notice => Console.WriteLine($"[{notice.Level}] {notice.Text}"));

            var window = new MainWindow { DataContext = viewModel };
            window.Opened += (_, _) => viewModel.Camera.StartGrabbing(CapturePurpose.Preview);
            // Closing comes before Closed, so grabbing is stopped before the devices below are
            // disposed.
            window.Closing += (_, _) => viewModel.Camera.StopGrabbing(CapturePurpose.Preview);
            window.Closed += (_, _) =>
            {
                camera.Dispose();
                stage.Dispose();
            };
            desktop.MainWindow = window;
        }

        base.OnFrameworkInitializationCompleted();
    }
}
