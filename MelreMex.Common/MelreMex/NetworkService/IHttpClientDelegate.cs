/*
 * Lists three asynchronous HTTP operation kinds and a callback contract that receives either
 * response data with parameter ids or an error, each with a tag id.
 */
using System.Collections.Generic;
namespace MelreMex.NetworkService
{
    enum HttpClientOperation
    {
        UploadStringAsync,
        DownloadStringAsync,
        UploadValueAsync,
    }

    interface IHttpClientDelegate
    {
        void ReceiveResponse(string receivedData, string tagId, List<string> paramId);

        void HandleFailureResponse(System.Exception error, string tagId);
    }


}
