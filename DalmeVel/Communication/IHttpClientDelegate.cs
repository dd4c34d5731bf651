/*
 * Callback contract through which an HTTP client reports a tagged request's response or failure.
 */
using System;
using System.Collections.Generic;

namespace DalmeVel.Communication
{
    internal interface IHttpClientDelegate
    {
        void ReceiveResponse(string receivedData, string tagId, List<string> paramId);
        void HandleFailureResponse(Exception error, string tagId);
    }
}
