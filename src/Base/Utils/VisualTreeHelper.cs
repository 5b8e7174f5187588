/*
 * Returns the first control of type T in a depth-first, pre-order search. The given control is
 * checked first, then its visual children in order. The result is null for a null start or when
 * nothing matches.
 */
using Avalonia.Controls;
using Avalonia.VisualTree;

namespace Torbelio.Controls.Base.Utils;

public static class VisualTreeHelper
{
    /// <summary>
    /// 递归查找类型为 T 的子控件
    /// </summary>
    public static T? FindChildOfType<T>(Control? control) where T : Control
    {
        if (control is T typedControl)
            return typedControl;

        if (control?.GetVisualChildren() is { } children)
        {
            foreach (var child in children)
            {
                // Visual children that are not Controls are skipped together with everything
                // beneath them.
                if (child is Control childControl)
                {
                    var result = FindChildOfType<T>(childControl);
                    if (result != null)
                        return result;
                }
            }
        }

        return null;
    }
}
