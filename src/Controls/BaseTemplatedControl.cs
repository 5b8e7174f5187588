/*
 * Base templated control with three styled properties that derived controls share: a size step, a
 * validity flag and a text effect. A change to any of them triggers a redraw.
 */
using Avalonia;
using Avalonia.Controls.Primitives;
using Torbelio.Baselib.Enums.UI;

namespace Torbelio.Controls.Controls
{
    public class BaseTemplatedControl : TemplatedControl
    {
        public BaseTemplatedControl() : base()
        {
            AffectsRender<BaseTemplatedControl>(SizeProperty, IsValidProperty, TextEffectProperty);
        }

        public ControlSize Size
        {
            get => GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        public bool IsValid
        {
            get => GetValue(IsValidProperty);
            set => SetValue(IsValidProperty, value);
        }

        public AnimationEffect TextEffect
        {
            get => GetValue(TextEffectProperty);
            set => SetValue(TextEffectProperty, value);
        }

        /// <summary>
        /// Size defaults to ControlSize.Default, IsValid to true and TextEffect to None, so an
        /// unconfigured control is valid and has no animation.
        /// </summary>
        public static readonly StyledProperty<ControlSize> SizeProperty = AvaloniaProperty.Register<BaseTemplatedControl, ControlSize>(nameof(Size), ControlSize.Default);
        public static readonly StyledProperty<bool> IsValidProperty = AvaloniaProperty.Register<BaseTemplatedControl, bool>(nameof(IsValid), true);
        public static readonly StyledProperty<AnimationEffect> TextEffectProperty = AvaloniaProperty.Register<BaseTemplatedControl, AnimationEffect>(nameof(TextEffect), AnimationEffect.None);
    }
}
