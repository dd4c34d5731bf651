/*
 * Selects which asynchronous HTTP call style a client request uses.
 */
namespace DalmeVel.Communication
{
    internal enum HttpClientOperation
    {
        UploadStringAsync = 0,
        DownloadStringAsync = 1,
        UploadValueAsync = 2,
    }
}
