using Avalonia;
using Avalonia.Controls.Primitives;
using Torbelio.Controls.Animaiton;

namespace Torbelio.Controls.Controls
{
    /// <summary>
    /// Templated camera viewer; the template supplies the image area, the photo button and the
    /// mirror option.
    /// </summary>
    public class CameraViewerControl : TemplatedControl
    {
        static CameraViewerControl()
        {
            // Width and height default to NaN, which Avalonia layout treats as automatic size
            // until a value is set.
            AreaWidthProperty = AvaloniaProperty.Register<CameraViewerControl, double>(nameof(AreaWidth), double.NaN);
            AreaHeightProperty = AvaloniaProperty.Register<CameraViewerControl, double>(nameof(AreaHeight), double.NaN);
            // Typed as object so that any command implementation can be bound from the view model.
            TakePhotoCommandProperty = AvaloniaProperty.Register<CameraViewerControl, object>(nameof(TakePhotoCommand));
            MirrorVisibleProperty = AvaloniaProperty.Register<CameraViewerControl, bool>(nameof(MirrorVisible), true);
            AffectsRender<CameraViewerControl>(AreaWidthProperty, AreaHeightProperty, TakePhotoCommandProperty, MirrorVisibleProperty);
        }

        /// <summary>
        /// Gets or sets the area width of the camera control.
        /// </summary>
        public double AreaWidth
        {
            get => GetValue(AreaWidthProperty);
            set => SetValue(AreaWidthProperty, value);
        }

        /// <summary>
        /// Gets or sets the area height of the camera control.
        /// </summary>
        public double AreaHeight
        {
            get => GetValue(AreaHeightProperty);
            set => SetValue(AreaHeightProperty, value);
        }

        /// <summary>
        /// Gets or sets the take photo command.
        /// </summary>
        public object TakePhotoCommand
        {
            get => GetValue(TakePhotoCommandProperty);
            set => SetValue(TakePhotoCommandProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the mirror is visible.
        /// </summary>
        public bool MirrorVisible
        {
            get => GetValue(MirrorVisibleProperty);
            set => SetValue(MirrorVisibleProperty, value);
        }

        public static readonly StyledProperty<double> AreaWidthProperty;
        public static readonly StyledProperty<double> AreaHeightProperty;
        public static readonly StyledProperty<object> TakePhotoCommandProperty;
        public static readonly StyledProperty<bool> MirrorVisibleProperty;
    }
}
