/*
 * A templated position marker with a name, colour and size, plus a derived half-size for centring.
 * The size flows two ways: changes re-raise the half-size, and each size or DataContext change
 * copies the size into a PositionMarkerViewModel DataContext.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia;
using Avalonia.Media;
using Torbelio.Controls.Base.ViewModels;

namespace Torbelio.Controls.Controls;

public class PositionMarkerControl : BaseTemplatedControl
{
    public static readonly StyledProperty<string> MarkerNameProperty =
        AvaloniaProperty.Register<PositionMarkerControl, string>(nameof(MarkerName));

    public static readonly StyledProperty<IBrush> MarkerColorProperty =
        AvaloniaProperty.Register<PositionMarkerControl, IBrush>(nameof(MarkerColor), Brushes.Red);

    public static readonly StyledProperty<double> MarkerSizeProperty =
        AvaloniaProperty.Register<PositionMarkerControl, double>(nameof(MarkerSize), 20.0);

    /// <summary>
    /// Registered with a getter only, so the property cannot be set. Its value is always derived
    /// from MarkerSize.
    /// </summary>
    public static readonly DirectProperty<PositionMarkerControl, double> HalfMarkerSizeProperty =
        AvaloniaProperty.RegisterDirect<PositionMarkerControl, double>(nameof(HalfMarkerSize),
            o => o.HalfMarkerSize);

    static PositionMarkerControl()
    {
        AffectsRender<PositionMarkerControl>(MarkerNameProperty, MarkerColorProperty,
            MarkerSizeProperty, HalfMarkerSizeProperty);
        // The old half is computed from the old size and the new half is read from the getter.
        // Changing the size from 20 to 30 raises HalfMarkerSize as changed from 10 to 15.
        MarkerSizeProperty.Changed.AddClassHandler<PositionMarkerControl>((control, e) =>
            control.RaisePropertyChanged(HalfMarkerSizeProperty, e.GetOldValue<double>() / 2, control.HalfMarkerSize));
    }

    /// <summary>
    /// Holds the subscription created in the constructor.
    /// </summary>
    private readonly CompositeDisposable _disposables = new();

    public PositionMarkerControl()
    {
        // The observables fire immediately and then on each change of the size or the DataContext,
        // so the size is pushed into whichever PositionMarkerViewModel the DataContext becomes.
        this.GetObservable(MarkerSizeProperty)
            .CombineLatest(this.GetObservable(DataContextProperty), (size, _) => size)
            .Subscribe(newSize =>
            {
                // When the DataContext is null or any other type, the size is not pushed anywhere.
                if (DataContext is PositionMarkerViewModel viewModel) viewModel.MarkerSize = newSize;
            })
            .DisposeWith(_disposables);
    }

    public string MarkerName
    {
        get => GetValue(MarkerNameProperty);
        set => SetValue(MarkerNameProperty, value);
    }

    public IBrush MarkerColor
    {
        get => GetValue(MarkerColorProperty);
        set => SetValue(MarkerColorProperty, value);
    }

    public double MarkerSize
    {
        get => GetValue(MarkerSizeProperty);
        set => SetValue(MarkerSizeProperty, value);
    }

    /// <summary>
    /// Its change is raised whenever MarkerSize changes, so bindings to it stay centred.
    /// </summary>
    public double HalfMarkerSize => MarkerSize / 2;
}
