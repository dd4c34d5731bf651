/*
 * Routed event arguments that carry the exception from a failed image load.
 */
using System;
using System.Windows;

namespace DalmeVel.UI.Views.UserControls.GifControl
{
    /// <summary>
    /// 图片加载失败时的路由事件参数
    /// </summary>
    class GifImageExceptionRoutedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// 获取或设置引发错误的异常
        /// </summary>
        public Exception ErrorException;

        /// <summary>
        /// Only forwards the event and source to the base, so callers set ErrorException
        /// afterwards.
        /// </summary>
        public GifImageExceptionRoutedEventArgs(RoutedEvent routedEvent, object obj)
            : base(routedEvent, obj)
        {
        }
    }
}
