using System;
using System.Net;
using System.IO;

namespace DalmeVel.UI.Views.UserControls.GifControl
{
    /// <summary>
    /// 通过HttpWebRequest 异步获取的状态对象信息
    /// </summary>
    class WebReadState
    {
        /// <summary>
        /// 获取或设置web的Http-Request请求对象（原始对象）
        /// </summary>
        public WebRequest webRequest;

        /// <summary>
        /// 获取或设置内容读取之后的数据缓存区，为了方便处理，这里使用内存缓存
        /// </summary>
        public MemoryStream memoryStream;

        /// <summary>
        /// 获取或设置web请求返回的字节流
        /// </summary>
        public Stream readStream;

        /// <summary>
        /// 获取或设置读取的默认缓冲区大小
        /// </summary>
        public Byte[] buffer;
    }
}
