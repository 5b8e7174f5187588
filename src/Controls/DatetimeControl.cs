/*
 * Templated control that shows the current date and time in two text blocks from its template,
 * refreshed every second by a dispatcher timer. When the template is applied, the blocks are moved
 * into a new StackPanel inside PartLayoutRoot: date beside time when horizontal, time above date
 * when vertical. Orientation changes rebuild that panel. After each refresh both blocks get the
 * same minimum width, the wider of the two measured strings, which is also published as DateWidth
 * and TimeWidth. Entering the control with the pointer sets a tooltip with the date, time and
 * weekday at that moment.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using System;

namespace Torbelio.Controls.Controls
{
    public class DatetimeControl : BaseTemplatedControl
    {
        /// <summary>
        /// The timer ticks on the UI dispatcher, so UpdateDatetime can change the text blocks
        /// directly.
        /// </summary>
        private readonly DispatcherTimer _timer;
        private TextBlock _dateText;
        private TextBlock _timeText;
        static DatetimeControl()
        {
            OrientationProperty = AvaloniaProperty.Register<DatetimeControl, Orientation>(nameof(Orientation), Orientation.Vertical);
            // DateWidth and TimeWidth are read-only from outside; their private setters raise
            // changes through SetAndRaise.
            DateWidthProperty = AvaloniaProperty.RegisterDirect<DatetimeControl, double>(nameof(DateWidth), o => o.DateWidth);
            TimeWidthProperty = AvaloniaProperty.RegisterDirect<DatetimeControl, double>(nameof(TimeWidth), o => o.TimeWidth);

            AffectsRender<DatetimeControl>(OrientationProperty, DateWidthProperty, TimeWidthProperty);
        }

        public DatetimeControl()
        {
            // The timer starts in the constructor; it stops while the control is out of the visual
            // tree and starts again when the control is attached.
            _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            _timer.Tick += (_, _) => UpdateDatetime();
            _timer.Start();

            // PointerEntered is a direct event, raised on the control itself when the pointer
            // enters it, so the handler listens on the direct route.
            AddHandler(PointerEnteredEvent, OnPointerEnter, RoutingStrategies.Direct);
        }

        public static readonly StyledProperty<Orientation> OrientationProperty;

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);
            _timer.Start();
        }

        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
        {
            // A ticking timer would keep the removed control alive.
            _timer.Stop();
            base.OnDetachedFromVisualTree(e);
        }

        public Orientation Orientation
        {
            get => GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);

            // UpdateLayoutOrientation replaces the children of PartLayoutRoot, so the text blocks
            // are looked up first and then re-added under the new panel.
            var layoutRoot = e.NameScope.Find<Panel>("PartLayoutRoot");

            _dateText = e.NameScope.Find<TextBlock>("PartDateText");
            _timeText = e.NameScope.Find<TextBlock>("PartTimeText");

            UpdateLayoutOrientation(layoutRoot);

            // Fills in the text right away so it is not empty until the first tick.
            UpdateDatetime();
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            // Once the layout is built, an Orientation change takes the text blocks out of their
            // panel and builds it anew.
            if (change.Property == OrientationProperty &&
                _timeText?.Parent is Panel { Parent: Panel { Name: "PartLayoutRoot" } layoutRoot } panel)
            {
                // A control can have only one parent, so the blocks must leave the old StackPanel
                // before they can be added to the new one.
                panel.Children.Clear();
                UpdateLayoutOrientation(layoutRoot);
            }
        }

        /// <summary>
        /// Replaces everything in layoutRoot with a single StackPanel, spaced 2 apart, that holds
        /// both blocks; a null root leaves the template's own layout untouched.
        /// </summary>
        private void UpdateLayoutOrientation(Panel layoutRoot)
        {
            if (layoutRoot == null) return;

            layoutRoot.Children.Clear();

            if (Orientation == Orientation.Horizontal)
            {
                var horizontalPanel = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    Spacing = 2
                };
                horizontalPanel.Children.Add(_dateText);
                horizontalPanel.Children.Add(_timeText);
                layoutRoot.Children.Add(horizontalPanel);
            }
            else
            {
                var verticalPanel = new StackPanel
                {
                    Orientation = Orientation.Vertical,
                    Spacing = 2
                };
                // In the vertical layout the time comes first, above the date.
                verticalPanel.Children.Add(_timeText);
                verticalPanel.Children.Add(_dateText);
                layoutRoot.Children.Add(verticalPanel);
            }
        }
        /// <summary>
        /// Rewrites both texts on each tick and gives both blocks the wider measured width as
        /// MinWidth, so the two blocks always share one width.
        /// </summary>
        private void UpdateDatetime()
        {
            var now = DateTime.Now;
            var dateStr = now.ToString("yyyy-MM-dd");
            var timeStr = now.ToString("HH:mm:ss");

            // Before the template is applied the blocks are null, and a tick only builds the
            // strings.
            if (_dateText == null || _timeText == null) return;

            _dateText.Text = dateStr;
            _timeText.Text = timeStr;

            var dateWidth = MeasureTextWidth(dateStr, _dateText.FontFamily, _dateText.FontSize, _dateText.FontStyle, _dateText.FontWeight);
            var timeWidth = MeasureTextWidth(timeStr, _timeText.FontFamily, _timeText.FontSize, _timeText.FontStyle, _timeText.FontWeight);
            var maxWidth = Math.Max(dateWidth, timeWidth);

            DateWidth = maxWidth;
            TimeWidth = maxWidth;

            _dateText.MinWidth = maxWidth;
            _timeText.MinWidth = maxWidth;

        }

        /// <summary>
        /// Measures with a fresh TextLayout that uses the block's font family, style, weight and
        /// size with normal stretch; the brush is only required by the constructor and has no
        /// effect on the width.
        /// </summary>
        private double MeasureTextWidth(string text, FontFamily fontFamily, double fontSize, FontStyle style, FontWeight weight)
        {
            var typeface = new Typeface(fontFamily, style, weight, FontStretch.Normal);
            var layout = new global::Avalonia.Media.TextFormatting.TextLayout(
                text, typeface, fontSize, Brushes.Black);
            return layout.Width;
        }

        private double _dateWidth;

        public double DateWidth
        {
            get => _dateWidth;
            private set => SetAndRaise(DateWidthProperty, ref _dateWidth, value);
        }

        private double _timeWidth;
        public double TimeWidth
        {
            get => _timeWidth;
            private set => SetAndRaise(TimeWidthProperty, ref _timeWidth, value);
        }
        public static readonly DirectProperty<DatetimeControl, double> DateWidthProperty;
        public static readonly DirectProperty<DatetimeControl, double> TimeWidthProperty;

        /// <summary>
        /// The tooltip text is built on each pointer entry, so it shows the time at which the
        /// pointer entered.
        /// </summary>
        private void OnPointerEnter(object sender, Avalonia.Input.PointerEventArgs e)
        {
            var now = DateTime.Now;
            string details = $"{now:yyyy年M月d日}\n" +
                             $"{now:HH:mm:ss}\n" +
                             $"{GetChineseWeek(now.DayOfWeek)}";
            ToolTip.SetTip(this, details);
        }
        /// <summary>
        /// Maps each DayOfWeek member to its weekday name for the tooltip; any value outside those
        /// seven gives an empty string.
        /// </summary>
        private static string GetChineseWeek(DayOfWeek day) => day switch
        {
            DayOfWeek.Monday => "星期一",
            DayOfWeek.Tuesday => "星期二",
            DayOfWeek.Wednesday => "星期三",
            DayOfWeek.Thursday => "星期四",
            DayOfWeek.Friday => "星期五",
            DayOfWeek.Saturday => "星期六",
            DayOfWeek.Sunday => "星期日",
            _ => ""
        };
    }
}
