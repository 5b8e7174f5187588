using Avalonia.Controls;


namespace Torbelio.Controls.Animaiton
{
    /// <summary>
    /// Stop takes no target, so an implementation must keep the text block it was given in Start.
    /// </summary>
    public interface ITextAnimation
    {
        /// <summary>
        /// Starts the text animation.
        /// 开始文本动画。
        /// </summary>
        /// <param name="target">The text block to animate.</param>
        void Start(TextBlock target);

        /// <summary>
        /// Stops the text animation.
        /// 停止文本动画。
        /// </summary>
        void Stop();
    }
}
