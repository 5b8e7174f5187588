/*
 * Declares the enums a message box uses: which buttons it offers, which icon it shows, and which
 * result it reports.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;

using Avalonia;

namespace Torbelio.Controls.Base.Views
{
    /// <summary>
    /// 消息框按钮类型
    /// </summary>
    public enum MessageBoxButtons
    {
        Ok,
        OkCancel,
        YesNo,
        YesNoCancel
    }

    /// <summary>
    /// 消息框图标类型
    /// </summary>
    public enum MessageBoxIcon
    {
        Info,
        Warning,
        Error,
        Question
    }

    /// <summary>
    /// 消息框返回结果
    /// </summary>
    public enum MessageBoxResult
    {
        /// <summary>
        /// First member, so it is the enum's zero default value.
        /// </summary>
        None,
        Ok,
        Cancel,
        Yes,
        No
    }
}
