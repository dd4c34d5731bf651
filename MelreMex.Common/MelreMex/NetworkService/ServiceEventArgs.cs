using System;

namespace MelreMex.NetworkService
{
    /// <summary>
    /// 服务事件参数类
    /// </summary>
    /// <typeparam name="T">服务返回的数据类型</typeparam>
    public sealed class ServiceEventArgs<T> : System.EventArgs
    {
        /// <summary>
        /// 结果
        /// </summary>
        public T Result;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="result"></param>
        public ServiceEventArgs(T result)
        {
            // The result is a public field assigned once here and may be null if the service
            // supplied none.
            Result = result;
        }
    }
}
