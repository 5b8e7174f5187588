/*
 * Shows an informational message box as a modal dialog owned by the application's main window, and
 * returns the user's result as a task.
 */
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Torbelio.Controls.Views;

namespace Torbelio.Controls.Base.Efficiency
{
    /// <summary>
    /// 消息框快捷方法：在应用主窗口上显示 MessageBoxWindow
    /// </summary>
    public static class MessageBox
    {
        /// <summary>
        /// 显示信息提示（信息图标，确定按钮），返回用户的选择
        /// </summary>
        public static Task<MessageBoxResult> Info(string message)
        {
            // The owner is null when the app has no classic desktop lifetime or no main window
            // yet.
            var owner = (Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.MainWindow;
            return new MessageBoxWindow().ShowDialogAsync(owner!, "提示", message);
        }
    }
}
