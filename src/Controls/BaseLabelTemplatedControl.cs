/*
 * Base class for a one-row templated control that shows a label, a value and an optional unit in
 * columns. The column sizes follow the inherited Size, and the label text can run an animation.
 * Styled properties hold what a template or style sets. The sizes derived from Size are read-only
 * direct properties that are computed on each read, so their change notifications are raised by
 * hand when Size or FontSize changes. ValueWidth takes whatever width the label, unit and spacing
 * leave, and it is recomputed when Bounds or Size changes. The TextBlock named PartLabel gets the
 * animation that TextEffect selects; it restarts on template apply, on effect change and on
 * attach, and stops on detach.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using Torbelio.Baselib.Enums.UI;
using Torbelio.Controls.Animaiton;
using System;

namespace Torbelio.Controls.Controls
{
    public abstract class BaseLabelTemplatedControl : BaseTemplatedControl
    {
        /// <summary>
        /// Label TextBlock from the template; it stays null until a template with PartLabel is
        /// applied, and while it is null every animation step returns early.
        /// </summary>
        private TextBlock _animatedControl;
        /// <summary>
        /// Animation running on the label; it is stopped before it is replaced and on detach, and
        /// it is null when TextEffect selects no effect.
        /// </summary>
        private ITextAnimation _currentAnimation;
        static BaseLabelTemplatedControl()
        {
            LabelProperty = AvaloniaProperty.Register<BaseLabelTemplatedControl, string>(nameof(Label), "");
            LabelWidthProperty = AvaloniaProperty.Register<BaseLabelTemplatedControl, double>(nameof(LabelWidth), 75);
            LabelAlignmentProperty = AvaloniaProperty.Register<BaseLabelTemplatedControl, TextAlignment>(nameof(LabelAlignment), TextAlignment.Left);
            LabelForegroundProperty = AvaloniaProperty.Register<BaseLabelTemplatedControl, IBrush>(nameof(LabelForeground), Brushes.Black);

            // ValueWidth, ControlHeight, ValueFontSize, UnitWidth and UnitFontSize are registered
            // with a getter only, so they are read-only and bindings see a new value only when
            // RaisePropertyChanged is called for them.
            ValueWidthProperty = AvaloniaProperty.RegisterDirect<BaseLabelTemplatedControl, double>(nameof(ValueWidth), o => o.ValueWidth);
            ControlHeightProperty = AvaloniaProperty.RegisterDirect<BaseLabelTemplatedControl, double>(nameof(ControlHeight), o => o.ControlHeight);
            ValueBackgroundProperty = AvaloniaProperty.Register<BaseLabelTemplatedControl, IBrush>(nameof(ValueBackground), Brushes.White);
            ValueForegroundProperty = AvaloniaProperty.Register<BaseLabelTemplatedControl, IBrush>(nameof(ValueForeground), Brushes.Black);
            ValueAlignmentProperty = AvaloniaProperty.Register<BaseLabelTemplatedControl, TextAlignment>(nameof(ValueAlignment), TextAlignment.Right);
            ValueFontSizeProperty = AvaloniaProperty.RegisterDirect<BaseLabelTemplatedControl, double>(nameof(ValueFontSize), o => o.ValueFontSize);
            ColumnSpacingProperty = AvaloniaProperty.Register<BaseLabelTemplatedControl, double>(nameof(ColumnSpacing), 6);
            // Unit has no explicit default and binds two-way unless a binding says otherwise.
            UnitProperty = AvaloniaProperty.Register<BaseLabelTemplatedControl, string>(nameof(Unit), defaultBindingMode: Avalonia.Data.BindingMode.TwoWay);
            UnitWidthProperty = AvaloniaProperty.RegisterDirect<BaseLabelTemplatedControl, double>(nameof(UnitWidth), o => o.UnitWidth);
            UnitFontSizeProperty = AvaloniaProperty.RegisterDirect<BaseLabelTemplatedControl, double>(nameof(UnitFontSize), o => o.UnitFontSize);
            IsUnitVisibleProperty = AvaloniaProperty.Register<BaseLabelTemplatedControl, bool>(nameof(IsUnitVisible), true);
            // A change to any of these properties invalidates the visual so the control redraws.
            AffectsRender<BaseLabelTemplatedControl>(LabelProperty, LabelWidthProperty, LabelAlignmentProperty, LabelForegroundProperty, ValueWidthProperty, ControlHeightProperty, ValueBackgroundProperty, ValueForegroundProperty, ValueFontSizeProperty, ValueAlignmentProperty, ColumnSpacingProperty, UnitProperty, UnitWidthProperty, UnitFontSizeProperty, IsUnitVisibleProperty);
        }
        public BaseLabelTemplatedControl() : base()
        {
            HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Left;
            VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center;
            // GetObservable also yields the current value when subscribed, so ValueFontSize is
            // raised once at construction as well as on each FontSize change, although its value
            // depends only on Size.
            this.GetObservable(FontSizeProperty).Subscribe(_ =>
            {
                RaisePropertyChanged(ValueFontSizeProperty, 0, ValueFontSize);
            });

            // Bounds changes reach UpdateValueWidth through this subscription and again through
            // OnPropertyChanged.
            this.GetObservable(BoundsProperty).Subscribe(_ =>
            {
                UpdateValueWidth();
            });
        }

        /// <summary>
        /// Gives the value column the width left after the label, the unit (when visible) and two
        /// column gaps, never less than 60. With Bounds.Width 300, LabelWidth 75, UnitWidth 30 and
        /// ColumnSpacing 6, the result is 300 - 75 - 30 - 12 = 183; at width 150 the remainder is
        /// 33, so the floor of 60 applies.
        /// </summary>
        protected void UpdateValueWidth()
        {
            // Before the first layout Bounds has no width, so nothing is computed until the
            // control has a real size.
            if (Bounds.Width <= 0) return;

            var oldWidth = ValueWidth;
            double unitWidth = IsUnitVisible ? UnitWidth : 0;

            var newWidth = Math.Max(60, Bounds.Width - LabelWidth - unitWidth - (ColumnSpacing * 2));

            // Math.Max passes NaN through, so a NaN LabelWidth or spacing is caught here and the
            // previous width is kept.
            if (double.IsNaN(newWidth) || double.IsInfinity(newWidth))
                return;

            // ValueWidth is a plain auto-property, so the change has to be announced explicitly
            // for template bindings to see it.
            ValueWidth = newWidth;
            RaisePropertyChanged(ValueWidthProperty, oldWidth, ValueWidth);
        }
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == BoundsProperty)
            {
                UpdateValueWidth();
            }
            else if (change.Property == TextEffectProperty)
            {
                UpdateStatusAnimation();
            }
            else if (change.Property == SizeProperty)
            {
                // The sizes computed from Size are raised by hand, 0 again standing for the old
                // value, and the value column gives up or takes the unit column's change.
                RaisePropertyChanged(ValueFontSizeProperty, 0, ValueFontSize);
                RaisePropertyChanged(UnitWidthProperty, 0, UnitWidth);
                RaisePropertyChanged(UnitFontSizeProperty, 0, UnitFontSize);
                RaisePropertyChanged(ControlHeightProperty, 0, ControlHeight);
                UpdateValueWidth();
            }
        }
        public string Label
        {
            get => GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public TextAlignment LabelAlignment
        {
            get => GetValue(LabelAlignmentProperty);
            set => SetValue(LabelAlignmentProperty, value);
        }

        public IBrush LabelForeground
        {
            get => GetValue(LabelForegroundProperty);
            set => SetValue(LabelForegroundProperty, value);
        }

        public double LabelWidth
        {
            get => GetValue(LabelWidthProperty);
            set => SetValue(LabelWidthProperty, value);
        }

        public IBrush ValueBackground
        {
            get => GetValue(ValueBackgroundProperty);
            set => SetValue(ValueBackgroundProperty, value);
        }

        public IBrush ValueForeground
        {
            get => GetValue(ValueForegroundProperty);
            set => SetValue(ValueForegroundProperty, value);
        }

        public TextAlignment ValueAlignment
        {
            get => GetValue(ValueAlignmentProperty);
            set => SetValue(ValueAlignmentProperty, value);
        }

        public double ColumnSpacing
        {
            get => GetValue(ColumnSpacingProperty);
            set => SetValue(ColumnSpacingProperty, value);
        }

        public string Unit
        {
            get => GetValue(UnitProperty);
            set => SetValue(UnitProperty, value);
        }
        public bool IsUnitVisible
        {
            get => GetValue(IsUnitVisibleProperty);
            set => SetValue(IsUnitVisibleProperty, value);
        }

        /// <summary>
        /// Each derived size adds a step per Size unit to its base value and is clamped to that
        /// base, so enum values below zero never shrink it. A Size of 2 gives value font 15, unit
        /// width 40, unit font 13 and height 26.
        /// </summary>
        public double ValueFontSize => Math.Max(11, 11 + (int)Size * 2);

        /// <summary>
        /// Only UpdateValueWidth announces changes to this value; setting it anywhere else raises
        /// no notification.
        /// </summary>
        public double ValueWidth { get; set; }

        public double UnitWidth => Math.Max(30, 30 + (int)Size * 5);
        public double UnitFontSize => Math.Max(9, 9 + (int)Size * 2);
        public double ControlHeight => Math.Max(18, 18 + (int)Size * 4);

        public static readonly StyledProperty<string> LabelProperty;
        public static readonly StyledProperty<double> LabelWidthProperty;
        public static readonly StyledProperty<TextAlignment> LabelAlignmentProperty;
        public static readonly StyledProperty<IBrush> LabelForegroundProperty;
        public static readonly DirectProperty<BaseLabelTemplatedControl, double> ValueWidthProperty;
        public static readonly DirectProperty<BaseLabelTemplatedControl, double> ControlHeightProperty;
        public static readonly StyledProperty<IBrush> ValueBackgroundProperty;
        public static readonly StyledProperty<IBrush> ValueForegroundProperty;
        public static readonly StyledProperty<TextAlignment> ValueAlignmentProperty;
        public static readonly DirectProperty<BaseLabelTemplatedControl, double> ValueFontSizeProperty;
        public static readonly StyledProperty<double> ColumnSpacingProperty;
        public static readonly StyledProperty<string> UnitProperty;
        public static readonly DirectProperty<BaseLabelTemplatedControl, double> UnitWidthProperty;
        public static readonly DirectProperty<BaseLabelTemplatedControl, double> UnitFontSizeProperty;
        public static readonly StyledProperty<bool> IsUnitVisibleProperty;
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);

            // Without a PartLabel element the control still lays out its columns; it just runs no
            // text effects.
            _animatedControl = e.NameScope.Find<TextBlock>("PartLabel");
            if (_animatedControl == null) return;

            UpdateStatusAnimation();
        }

        /// <summary>
        /// Stops the previous effect and resets the label's opacity, foreground, background and
        /// transform, so nothing left over from one effect carries into the next. It then starts
        /// whichever effect TextEffect selects.
        /// </summary>
        private void UpdateStatusAnimation()
        {
            if (_animatedControl == null) return;

            _currentAnimation?.Stop();

            _animatedControl.Opacity = 1;
            // Clearing the local foreground lets the label show LabelForeground again.
            _animatedControl.ClearValue(TextBlock.ForegroundProperty);
            _animatedControl.Background = null;
            _animatedControl.RenderTransform = null;

            // AnimationEffect.None, or any value not listed here, leaves no animation, so the
            // label stays in its reset state.
            _currentAnimation = TextEffect switch
            {
                AnimationEffect.Breathing => new BreathingAnimation(),
                AnimationEffect.Flicker => new FlickerAnimation(),
                AnimationEffect.Warn => new WarnAnimation(),
                AnimationEffect.Rainbow => new RainbowAnimation(),
                AnimationEffect.Dazzling => new DazzlingAnimation(),
                _ => null,
            };

            _currentAnimation?.Start(_animatedControl);
        }
        protected override void OnAttachedToVisualTree(Avalonia.VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);
            // Recreating the effect on attach resumes an animation that a previous detach stopped.
            UpdateStatusAnimation();
        }
        protected override void OnDetachedFromVisualTree(Avalonia.VisualTreeAttachmentEventArgs e)
        {
            // No animation keeps running on a label that has left the visual tree; attaching again
            // creates a fresh one.
            _currentAnimation?.Stop();
            _currentAnimation = null;
            base.OnDetachedFromVisualTree(e);
        }
    }
}
