/*
 * Checks the view models without any view: jogging, run state and homing on the linear motion
 * model, fitting, zoom limits and flips on the image viewer, and exposure and grabbing messages
 * from the camera viewer. Outgoing messages are caught with Collect on the shared bus. Tests run
 * one at a time, so each list holds only what its own test sent. Axis names are not reused between
 * tests.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Avalonia;
using Avalonia.Headless.XUnit;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Threading;
using ReactiveUI;
using Torbelio.Baselib.Enums.Motion;
using Torbelio.Baselib.Enums.Optics;
using Torbelio.Baselib.Enums.System;
using Torbelio.Baselib.Messaging.Message.Motion;
using Torbelio.Baselib.Messaging.Messages.Camera;
using Torbelio.Controls.Base.ViewModels;
using Torbelio.Controls.ViewModels;
using Xunit;
using static Torbelio.Controls.Tests.TestHelpers;

namespace Torbelio.Controls.Tests;

public class ViewModelTests
{
    [AvaloniaFact]
    public void Jog_SendsStepOfModeSignedByDirection()
    {
        var moves = Collect<AxisMoveMessage>();
        // With StepMode.MM0_5, X- is expected on the bus as -0.5 for the X axis, the sign coming
        // from the direction.
        var vm = new LinearMotionViewModel("JogX", "JogY", "JogZ") { StepMode = StepMode.MM0_5 };

        vm.MoveXMinusCommand.Execute().Subscribe();
        vm.StepMode = StepMode.Custom;
        // A custom step of 0.005 is expected to go out as 0.01, not as set.
        vm.CustomStepSize = 0.005;
        vm.MoveZPlusCommand.Execute().Subscribe();

        Assert.Equal(new AxisMoveMessage("JogX", -0.5), moves[0]);
        Assert.Equal(new AxisMoveMessage("JogZ", 0.01), moves[1]);
    }

    [AvaloniaFact]
    public void Jog_RunsUntilTheAxisJoggedLastStops()
    {
        var vm = new LinearMotionViewModel("RunX", "RunY", "RunZ");

        vm.MoveXPlusCommand.Execute().Subscribe();
        vm.MoveYPlusCommand.Execute().Subscribe();
        Assert.Equal(SystemState.Running, vm.MoveState);

        // The stop of X, jogged first, leaves the state Running. Only the stop of Y, the axis
        // jogged last, turns it to Stopped. Pending jobs run after each send, before the state is
        // read.
        MessageBus.Current.SendMessage(new AxisStoppedMessage("RunX"));
        Dispatcher.UIThread.RunJobs();
        Assert.Equal(SystemState.Running, vm.MoveState);

        MessageBus.Current.SendMessage(new AxisStoppedMessage("RunY"));
        Dispatcher.UIThread.RunJobs();
        Assert.Equal(SystemState.Stopped, vm.MoveState);
    }

    [AvaloniaFact]
    public void HomeAll_SendsOneHomeForEachAxis()
    {
        var homes = Collect<AxisHomeMessage>();
        var vm = new LinearMotionViewModel("HomeX", "HomeY", "HomeZ");

        vm.HomeAllCommand.Execute().Subscribe();

        // Homing all axes gives one message per axis, in X, Y, Z order.
        Assert.Equal(new[] { "HomeX", "HomeY", "HomeZ" }, homes.ConvertAll(m => m.Axis.Desc));
    }

    [AvaloniaFact]
    public void ImageViewer_FitsFirstImageAndKeepsZoomInRange()
    {
        // A 200x100 image in a 100x100 display fits at 0.5, the smaller of 100/200 and 100/100,
        // with the centre pixel at the image's middle (100, 50).
        var vm = new ImageViewerViewModel { DisplayWidth = 100, DisplayHeight = 100 };
        vm.Image = new WriteableBitmap(new PixelSize(200, 100), new Vector(96, 96), PixelFormat.Bgra8888, AlphaFormat.Premul);
        Dispatcher.UIThread.RunJobs();
        Assert.Equal(0.5, vm.Zoom);
        Assert.Equal(new Point(100, 50), vm.CenterPixel);

        // Thirty steps in and sixty steps out must stop Zoom at 10 and at 0.1.
        for (var i = 0; i < 30; i++) vm.ZoomInCommand.Execute().Subscribe();
        Dispatcher.UIThread.RunJobs();
        Assert.Equal(10, vm.Zoom);
        for (var i = 0; i < 60; i++) vm.ZoomOutCommand.Execute().Subscribe();
        Dispatcher.UIThread.RunJobs();
        Assert.Equal(0.1, vm.Zoom);

        vm.Zoom1To1Command.Execute().Subscribe();
        vm.FlipHorizontalCommand.Execute().Subscribe();
        vm.FlipVerticalCommand.Execute().Subscribe();
        Dispatcher.UIThread.RunJobs();
        Assert.Equal(1, vm.Zoom);
        Assert.True(vm.FlipHorizontal && vm.FlipVertical);
    }

    [AvaloniaFact]
    public void CameraViewer_SendsOnlyChangedPositiveExposure()
    {
        var sets = Collect<CameraParameterSetMessage>();
        var vm = new CameraViewerViewModel(7, "ExpX", "ExpY");

        // An exposure of 0 is not sent. Only 12000 goes out, as a long, for camera 7.
        vm.ExposureTime = 0;
        vm.ExposureTime = 12000;
        Dispatcher.UIThread.RunJobs();

        Assert.Equal(new[] { new CameraParameterSetMessage(7, "ExposureTime", 12000L) }, sets);
    }

    [AvaloniaFact]
    public void CameraViewer_GrabbingSendsOperationsButNotForCameraZero()
    {
        var ops = Collect<CameraOperationMessage>();

        // Camera 0 sends no operations. Camera 3 sends start and then stop, each carrying its id
        // and the exposure set before grabbing.
        new CameraViewerViewModel(0, "NoX", "NoY").StartGrabbing(CapturePurpose.Preview);
        var vm = new CameraViewerViewModel(3, "GrabX", "GrabY") { ExposureTime = 5000 };
        vm.StartGrabbing(CapturePurpose.Preview);
        vm.StopGrabbing(CapturePurpose.Preview);

        Assert.Equal(new[] { CameraOperation.StartGrabbing, CameraOperation.StopGrabbing }, ops.ConvertAll(m => m.Operation));
        Assert.All(ops, m => Assert.Equal((3, 5000L), (m.CameraId, m.ExposureTime)));
    }
}
