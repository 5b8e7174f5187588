/*
 * Drives the library's controls in a headless window with pointer and key input, and reads pixels
 * from rendered frames to check what is drawn. Each control gets its view model as DataContext.
 * Results are checked on the view model and as messages collected from the bus. The camera tests
 * make the test window the lifetime's MainWindow so the snapshot's message box opens as an owned
 * window. Watch runs the dispatcher loop long enough for commands and dialogs to go on.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Threading;
using Torbelio.Baselib.Enums.System;
using Torbelio.Baselib.Messaging.Message.Motion;
using Torbelio.Baselib.Messaging.Messages.Camera;
using Torbelio.Baselib.Messaging.Messages.System;
using Torbelio.Controls.Base.ViewModels;
using Torbelio.Controls.Controls;
using Torbelio.Controls.ViewModels;
using Torbelio.Controls.Views;
using Xunit;
using static Torbelio.Controls.Tests.TestHelpers;

namespace Torbelio.Controls.Tests;

public class ViewerControlTests
{
    /// <summary>
    /// One left click is a press and a release at the control's centre in window coordinates, both
    /// sent to the window.
    /// </summary>
    private static void Click(Window window, Control control)
    {
        window.MouseDown(CenterOf(control, window), MouseButton.Left);
        window.MouseUp(CenterOf(control, window), MouseButton.Left);
    }

    [AvaloniaFact]
    public void PositionMarker_StaysCentredAlsoAfterSizeChange()
    {
        var vm = new PositionMarkerViewModel { CenterX = 100, CenterY = 50 };
        var marker = new PositionMarkerControl { MarkerSize = 30, DataContext = vm, MarkerName = "P1" };
        // The marker is placed through bindings to LeftTopX/LeftTopY, yet its lines are expected
        // to cross at CenterX/CenterY.
        marker.Bind(Canvas.LeftProperty, new Binding(nameof(vm.LeftTopX)));
        marker.Bind(Canvas.TopProperty, new Binding(nameof(vm.LeftTopY)));
        var canvas = new Canvas { Children = { marker } };
        Show(canvas);

        // X comes from the vertical line's centre and Y from the horizontal line's centre, both in
        // canvas coordinates.
        Point Crossing() => new(CenterOf(Part<Rectangle>(marker, "PartVerticalLine"), canvas).X,
            CenterOf(Part<Rectangle>(marker, "PartHorizontalLine"), canvas).Y);
        Assert.Equal(new Point(100, 50), Crossing());

        // At size 40 the crossing must still sit at (100, 50), and the control must be 40 high.
        marker.MarkerSize = 40;
        Dispatcher.UIThread.RunJobs();
        Assert.Equal(new Point(100, 50), Crossing());
        Assert.Equal(40, marker.Bounds.Height);
    }

    [AvaloniaFact]
    public void ImageViewerControl_DrawsImageAndZoomsWithUpKey()
    {
        var vm = new ImageViewerViewModel();
        var viewer = new ImageViewerControl { DataContext = vm };
        var window = Show(viewer, 200, 100);
        vm.Image = RedBlueBitmap(100, 50).Bitmap;
        Dispatcher.UIThread.RunJobs();

        // The 100x50 image fills the 200x100 window at zoom 2, so x=50 is red and x=150 blue. A
        // horizontal flip turns x=50 blue.
        var frame = Frame(window);
        Assert.Equal((Colors.Red, Colors.Blue), (PixelAt(frame, new Point(50, 50)), PixelAt(frame, new Point(150, 50))));
        vm.FlipHorizontal = true;
        Assert.Equal(Colors.Blue, PixelAt(Frame(window), new Point(50, 50)));

        // After a click at the window centre, one Up key raises Zoom from the fitted 2 to 2.4.
        window.MouseDown(new Point(100, 50), MouseButton.Left);
        window.MouseUp(new Point(100, 50), MouseButton.Left);
        window.KeyPress(Key.Up, RawInputModifiers.None, PhysicalKey.ArrowUp, null);
        Assert.Equal(2.4, vm.Zoom, 6);

        // Taken out of the tree and put back with the same view model, it follows it again.
        window.Content = null;
        // In a new 300x100 window, the same view model's DisplayWidth must follow to 300.
        Show(viewer, 300, 100);
        Assert.Equal(300, vm.DisplayWidth);
    }

    [AvaloniaFact]
    public void LinearMotionControl_JogsWithChosenStep()
    {
        var moves = Collect<AxisMoveMessage>();
        var vm = new LinearMotionViewModel("CtlX", "CtlY", "CtlZ");
        var control = new LinearMotionControl { DataContext = vm };
        var window = Show(control);

        // Step index 3 is expected to give 1.0, so X+ sends one move of +1.0 and the state control
        // shows Running.
        Part<ComboBox>(control, "PartStepMode").SelectedIndex = 3;
        Click(window, All<IconButton>(control).Single(b => (string?)b.Content == "X+"));
        Dispatcher.UIThread.RunJobs();

        Assert.Equal(new AxisMoveMessage("CtlX", 1.0), moves.Single());
        Assert.Equal(SystemState.Running.Desc, All<SystemStateControl>(control).Single().Description);
    }

    [AvaloniaFact]
    public void CameraViewerControl_ShowsFrameAndSnapshotSendsBytesThenMessageBox()
    {
        var snapshots = Collect<SnapshotMessage>();
        var vm = new CameraViewerViewModel(5, "CamX", "CamY");
        var control = new CameraViewerControl { DataContext = vm, AreaWidth = 200, AreaHeight = 100 };
        control.Bind(CameraViewerControl.TakePhotoCommandProperty, new Binding(nameof(vm.SnapshotWholeCommand)));
        var window = Show(control);
        // Starts as true, so the final False check passes only after IsExecuting reports the end.
        var executing = true;
        vm.SnapshotWholeCommand.IsExecuting.Subscribe(value => executing = value);
        // The message box must open over this window for OwnedWindows to hold it.
        TestApp.Lifetime.MainWindow = window;
        var (bitmap, bytes) = RedBlueBitmap(100, 50);
        vm.SetImage(bitmap);
        Dispatcher.UIThread.RunJobs();
        var viewer = All<ImageViewerControl>(control).Single();
        Assert.Equal(Colors.Red, PixelAt(Frame(window), viewer.TranslatePoint(new Point(50, 50), window)!.Value));

        Click(window, Part<Button>(control, "PartPhotoButton"));
        // Runs the loop for 300 ms so the snapshot is sent and the box opens. The probed values
        // are not used.
        Watch(300, () => window.OwnedWindows.Count);
        var snapshot = snapshots.Single();
        Assert.Equal((5, 100, 50), (snapshot.CameraId, snapshot.Width, snapshot.Height));
        // The snapshot must carry exactly the bitmap's pixel bytes.
        Assert.Equal(bytes, snapshot.Data);
        var box = (MessageBoxWindow)window.OwnedWindows.Single();
        // The command is still running while the box is open, and confirming the box ends it.
        Assert.True(executing);

        Click(box, box.FindControl<Button>("ConfirmButton")!);
        Watch(100, () => executing);
        Assert.False(executing);
    }

    [AvaloniaFact]
    public void CameraViewerControl_SnapshotWithoutImageSendsErrorNotice()
    {
        var snapshots = Collect<SnapshotMessage>();
        var notices = Collect<NoticeMessage>();
        var vm = new CameraViewerViewModel(6, "NoImgX", "NoImgY");
        // The command is set directly here. With no image, the photo button gives one Error notice
        // and no snapshot.
        var control = new CameraViewerControl { DataContext = vm, AreaWidth = 100, AreaHeight = 100, TakePhotoCommand = vm.SnapshotWholeCommand };
        var window = Show(control);

        Click(window, Part<Button>(control, "PartPhotoButton"));
        Watch(100, () => notices.Count);

        Assert.Equal("Error", notices.Single().Level);
        Assert.Empty(snapshots);
    }

    [AvaloniaFact]
    public void MessageBoxWindow_ShowsTitleAndReturnsTheChoice()
    {
        // Result is read right after each click or key, so that input itself must complete the
        // task.
        var owner = Show(new Border());

        var box = new MessageBoxWindow();
        var ok = box.ShowDialogAsync(owner, "标题", "内容");
        Dispatcher.UIThread.RunJobs();
        // Only text blocks holding the title or content are kept, and the title must come first.
        Assert.Equal(new[] { "标题", "内容" }, All<TextBlock>(box).Select(t => t.Text).Where(t => t is "标题" or "内容"));
        Click(box, box.FindControl<Button>("ConfirmButton")!);
        Assert.Equal(MessageBoxResult.Ok, ok.Result);

        box = new MessageBoxWindow();
        // With YesNo, the confirm button answers Yes and NoButton answers No.
        var yes = box.ShowDialogAsync(owner, "问题", "继续?", MessageBoxIcon.Question, MessageBoxButtons.YesNo);
        Dispatcher.UIThread.RunJobs();
        Click(box, box.FindControl<Button>("ConfirmButton")!);
        Assert.Equal(MessageBoxResult.Yes, yes.Result);

        box = new MessageBoxWindow();
        var no = box.ShowDialogAsync(owner, "问题", "继续?", MessageBoxIcon.Question, MessageBoxButtons.YesNo);
        Dispatcher.UIThread.RunJobs();
        Click(box, box.FindControl<Button>("NoButton")!);
        Assert.Equal(MessageBoxResult.No, no.Result);

        box = new MessageBoxWindow();
        var escaped = box.ShowDialogAsync(owner, "提示", "Esc");
        Dispatcher.UIThread.RunJobs();
        // Both Escape and a plain Close answer Cancel.
        box.KeyPress(Key.Escape, RawInputModifiers.None, PhysicalKey.Escape, null);
        Assert.Equal(MessageBoxResult.Cancel, escaped.Result);

        box = new MessageBoxWindow();
        var closed = box.ShowDialogAsync(owner, "提示", "Frame");
        Dispatcher.UIThread.RunJobs();
        box.Close();
        Assert.Equal(MessageBoxResult.Cancel, closed.Result);
    }
}
