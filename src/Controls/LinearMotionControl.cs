/*
 * A templated control that adds no properties or behaviour to its base.
 */
using Avalonia;

namespace Torbelio.Controls.Controls;

public class LinearMotionControl : BaseTemplatedControl
{
    public LinearMotionControl()
    {
    }
}
