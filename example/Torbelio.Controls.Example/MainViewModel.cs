/*
 * Holds the sample values the example window binds to. Each [Reactive] field gets a
 * change-notifying property generated by ReactiveUI.SourceGenerators, such as Colour and Document.
 * The nested view models drive the state light, the position marker and the camera viewer. The
 * constructor picks the first colour, sets the state to Stopped and places the marker at 120, 60.
 * It also builds a command whose every run flips both the system state and the document status.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using Avalonia.Media;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using Torbelio.Baselib.Enums.System;
using Torbelio.Controls.Base.ViewModels;
using Torbelio.Controls.ViewModels;

namespace Torbelio.Controls.Example;

/// <summary>
/// A colour offered by the example's drop-down.
/// </summary>
public record ColourChoice(string Name, IBrush Brush);

/// <summary>
/// Sample values for the example window.
/// </summary>
public partial class MainViewModel : ReactiveObject
{
    [Reactive] private string _name = "Torbelio";
    [Reactive] private double _amount = 3.14159;
    [Reactive] private decimal _price = 12.5m;
    [Reactive] private bool _enabled = true;
    [Reactive] private ColourChoice? _colour;
    [Reactive] private int _repeatCount;
    /// <summary>
    /// Draft is static, so it already holds its value when this instance field initialiser runs,
    /// even though it is declared further down.
    /// </summary>
    [Reactive] private DocumentStatus _document = Draft;

    private static readonly DocumentStatus Draft = new("Draft", "草稿", Brushes.Orange);
    private static readonly DocumentStatus Approved = new("Approved", "已审核", Brushes.SeaGreen);

    public MainViewModel()
    {
        // Colour starts null from its field, so the drop-down would show no selection without this
        // line.
        Colour = Colours[0];
        State.Status = SystemState.Stopped;
        Marker.CenterX = 120;
        Marker.CenterY = 60;
        ToggleStateCommand = ReactiveCommand.Create(() =>
        {
            State.Status = State.Status == SystemState.Running
                ? SystemState.Stopped
                : SystemState.Running;
            // Runs in step with the state flip above: Stopped with Draft becomes Running with
            // Approved, and the next run turns both back.
            Document = Document == Draft ? Approved : Draft;
        });
    }

    public IReadOnlyList<ColourChoice> Colours { get; } =
    [
        new("红色", Brushes.IndianRed), new("绿色", Brushes.SeaGreen), new("蓝色", Brushes.SteelBlue)
    ];

    public DateTime StartedAt { get; } = DateTime.Now;

    /// <summary>
    /// Kept as a string; the ControlHeightConverter tests show a numeric string such as "30" being
    /// parsed to 30.
    /// </summary>
    public string RowHeight => "30";

    public SystemStateViewModel State { get; } = new();

    public PositionMarkerViewModel Marker { get; } = new();

    public CameraViewerViewModel Camera { get; } = new(1, "X", "Y");

    public ReactiveCommand<Unit, Unit> ToggleStateCommand { get; }
}
