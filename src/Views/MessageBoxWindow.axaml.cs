using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Media;
using System.Threading.Tasks;

namespace Torbelio.Controls.Views;

/// <summary>
/// 消息框按钮类型
/// </summary>
public enum MessageBoxButtons
{
    /// <summary>
    /// 仅确定按钮
    /// </summary>
    Ok,
    /// <summary>
    /// 确定和取消按钮
    /// </summary>
    OkCancel,
    /// <summary>
    /// 是和否按钮
    /// </summary>
    YesNo,
    /// <summary>
    /// 是、否和取消按钮
    /// </summary>
    YesNoCancel
}

/// <summary>
/// 消息框图标类型
/// </summary>
public enum MessageBoxIcon
{
    /// <summary>
    /// 无图标
    /// </summary>
    None,
    /// <summary>
    /// 信息图标
    /// </summary>
    Info,
    /// <summary>
    /// 警告图标
    /// </summary>
    Warning,
    /// <summary>
    /// 错误图标
    /// </summary>
    Error,
    /// <summary>
    /// 询问图标
    /// </summary>
    Question
}

/// <summary>
/// 消息框结果
/// </summary>
public enum MessageBoxResult
{
    /// <summary>
    /// 确定
    /// </summary>
    Ok,
    /// <summary>
    /// 取消
    /// </summary>
    Cancel,
    /// <summary>
    /// 是
    /// </summary>
    Yes,
    /// <summary>
    /// 否
    /// </summary>
    No
}

/// <summary>
/// 自定义消息框窗口
/// </summary>
public partial class MessageBoxWindow : Window
{
    /// <summary>
    /// Completed at most once per dialog. CloseDialog uses TrySetResult, so a second close (Escape
    /// after a click, or Close re-entering) leaves the first result in place.
    /// </summary>
    private TaskCompletionSource<MessageBoxResult>? _tcs;

    /// <summary>
    /// 窗口标题
    /// </summary>
    public new string Title { get => base.Title ?? ""; set => base.Title = value; }

    /// <summary>
    /// 消息内容
    /// </summary>
    public string Message { get; set; } = string.Empty;

    /// <summary>
    /// The view binds with compiled bindings off, so property names in the XAML are resolved by
    /// reflection against this instance; renaming a property here silently breaks its binding.
    /// </summary>
    public MessageBoxWindow()
    {
        InitializeComponent();
        Title = "提示";
        DataContext = this;

        // Closing by the window frame answers Cancel, so the caller is never left waiting.
        Closed += (_, _) => _tcs?.TrySetResult(MessageBoxResult.Cancel);

        // In YesNoCancel the Cancel button yields Cancel; the No button of the Yes/No layouts
        // yields No.
        CancelButton.Click += (_, _) => CloseDialog(MessageBoxResult.Cancel);
        NoButton.Click += (_, _) => CloseDialog(MessageBoxResult.No);
        ConfirmButton.Click += (_, _) =>
        {
            // Yes/No layouts map the confirm button to Yes, everything else to Ok, matching the
            // text chosen in ConfirmButtonText.
            var result = Buttons switch
            {
                MessageBoxButtons.YesNo or MessageBoxButtons.YesNoCancel => MessageBoxResult.Yes,
                _ => MessageBoxResult.Ok
            };
            CloseDialog(result);
        };

        // Escape yields Cancel even when Buttons is Ok or YesNo, where no Cancel button is
        // visible, so callers must handle Cancel for every layout.
        KeyDown += (sender, e) =>
        {
            if(e.Key == Key.Escape)
            {
                CloseDialog(MessageBoxResult.Cancel);
            }
        };
    }

    /// <summary>
    /// 消息框图标类型
    /// </summary>
    public MessageBoxIcon Icon { get; set; }

    /// <summary>
    /// 消息框按钮类型
    /// </summary>
    public MessageBoxButtons Buttons { get; set; }

    /// <summary>
    /// 是否显示取消按钮
    /// </summary>
    public bool ShowCancelButton => Buttons == MessageBoxButtons.OkCancel ||
                                    Buttons == MessageBoxButtons.YesNoCancel;

    /// <summary>
    /// 是否显示否按钮
    /// </summary>
    public bool ShowNoButton => Buttons == MessageBoxButtons.YesNo ||
                                Buttons == MessageBoxButtons.YesNoCancel;

    /// <summary>
    /// 确认按钮文本
    /// </summary>
    public string ConfirmButtonText => Buttons switch
    {
        MessageBoxButtons.YesNo or MessageBoxButtons.YesNoCancel => "是",
        _ => "确定"
    };

    /// <summary>
    /// 图标路径（使用SVG路径数据）
    /// </summary>
    public string IconPath => Icon switch
    {
        MessageBoxIcon.Info => "M12,2C13.1,2 14,2.9 14,4C14,5.1 13.1,6 12,6C10.9,6 10,5.1 10,4C10,2.9 10.9,2 12,2ZM21,9V7L15,12.5L12,10.5L9,13L15,19H21V16L18.5,13.5L21,9Z",
        MessageBoxIcon.Warning => "M12,2L1,21H23M12,6L19.53,19H4.47M11,10V14H13V10M11,16V18H13V16",
        MessageBoxIcon.Error => "M12,2C17.53,2 22,6.47 22,12C22,17.53 17.53,22 12,22C6.47,22 2,17.53 2,12C2,6.47 6.47,2 12,2M15.59,7L12,10.59L8.41,7L7,8.41L10.59,12L7,15.59L8.41,17L12,13.41L15.59,17L17,15.59L13.41,12L17,8.41L15.59,7Z",
        MessageBoxIcon.Question => "M12,2A10,10 0 0,1 22,12A10,10 0 0,1 12,22A10,10 0 0,1 2,12A10,10 0 0,1 12,2M12,4A8,8 0 0,0 4,12A8,8 0 0,0 12,20A8,8 0 0,0 20,12A8,8 0 0,0 12,4M12,6A3,3 0 0,1 15,9A3,3 0 0,1 12,12A3,3 0 0,1 9,9A3,3 0 0,1 12,6M12,14C13.1,14 14,14.9 14,16C14,17.1 13.1,18 12,18C10.9,18 10,17.1 10,16C10,14.9 10.9,14 12,14Z",
        _ => string.Empty
    };

    /// <summary>
    /// 图标背景颜色
    /// </summary>
    public IBrush IconBackground => Icon switch
    {
        MessageBoxIcon.Info => new SolidColorBrush(Color.Parse("#0078D4")),
        MessageBoxIcon.Warning => new SolidColorBrush(Color.Parse("#D83B01")),
        MessageBoxIcon.Error => new SolidColorBrush(Color.Parse("#E81123")),
        MessageBoxIcon.Question => new SolidColorBrush(Color.Parse("#107C10")),
        _ => new SolidColorBrush(Color.Parse("#666666"))
    };

    /// <summary>
    /// 确定按钮背景颜色（根据图标类型调整）
    /// </summary>
    public IBrush ConfirmButtonBackground => Icon switch
    {
        MessageBoxIcon.Info => new SolidColorBrush(Color.Parse("#0078D4")),
        MessageBoxIcon.Warning => new SolidColorBrush(Color.Parse("#D83B01")),
        MessageBoxIcon.Error => new SolidColorBrush(Color.Parse("#E81123")),
        MessageBoxIcon.Question => new SolidColorBrush(Color.Parse("#107C10")),
        _ => new SolidColorBrush(Color.Parse("#666666"))
    };

    /// <summary>
    /// 显示模态对话框并返回用户选择的结果
    /// </summary>
    /// <param name="owner">父窗口</param>
    /// <param name="title">标题</param>
    /// <param name="message">消息内容</param>
    /// <param name="icon">图标类型</param>
    /// <param name="buttons">按钮类型</param>
    /// <returns>用户选择的结果</returns>
    public Task<MessageBoxResult> ShowDialogAsync(Window owner, string title, string message,
        MessageBoxIcon icon = MessageBoxIcon.Info, MessageBoxButtons buttons = MessageBoxButtons.Ok)
    {
        // A fresh source per call, so a window reused for a later call hands out a new task. The
        // previous task stays pending if it was never completed.
        _tcs = new TaskCompletionSource<MessageBoxResult>();
        Title = title;
        Message = message;
        Icon = icon;
        Buttons = buttons;
        // These properties raise no change notifications. Resetting DataContext to null and back
        // forces every binding to re-read the new values; setting it to this alone would be a
        // no-op.
        DataContext = null;
        DataContext = this;

        // The Task returned by ShowDialog is ignored. Callers await _tcs instead, which completes
        // before Close runs.
        ShowDialog(owner);
        return _tcs.Task;
    }

    /// <summary>
    /// 关闭对话框并返回结果
    /// </summary>
    private void CloseDialog(MessageBoxResult result)
    {
        // The result is set before Close so the awaiting caller always sees the chosen value.
        _tcs?.TrySetResult(result);
        Close();
    }
}
