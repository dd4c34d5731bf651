/*
 * Queries a customer's invoice records for the current tax period and turns the server's reply
 * into display-ready data. SearchAsync posts the customer ID and AppData.TaxDate as form values
 * through a new HttpClientManager, which reports back to this instance as its delegate. The reply
 * comes through ReceiveResponse and is matched by the tag set on the request. ReceiveResponse
 * deserializes the JSON, derives tax rates, unit prices and totals, formats dates, copies header
 * fields onto line items and numbers the invoices before raising SearchCompleted. It then raises
 * WebRequestCompleted for the handled tag, and transport failures arrive through
 * HandleFailureResponse and become WebErrorOccurred.
 */
using System;
using System.Collections.Generic;
using DalmeVel.Communication;
using DalmeVel.Models;
using DalmeVel.Services.Models;
using DalmeVel.Utilities;

using System.Collections.Specialized;

namespace DalmeVel.Services
{
    public class XxfpService : IHttpClientDelegate
    {
        /// <summary>
        /// Prefix on every log entry written by this class.
        /// </summary>
        private const string LOG_FORMAT_TAG = "DalmeVel.Services,XxfpService,";
        private const string LOG_SEARCH_XXFP_ASYNC_TAG = "SearchAsync + sap/fpxx/xxfp/querybykhid";
        /// <summary>
        /// Tag set on the request in SearchAsync and matched in ReceiveResponse to route the reply;
        /// any other tag is ignored there.
        /// </summary>
        private const string SEARCH_XXFP_ASYNC_TAG = "SearchXxfpAsync";
        private const string WEB_ERROR_INFO_TAG = "服务器繁忙，请稍候重试";
        private const string API_SEARCH_XXFP_ASYNC_TAG = "sap/fpxx/xxfp/querybykhid";
        /// <summary>
        /// Raised on transport failure with a fixed user-facing message rather than the exception
        /// text.
        /// </summary>
        public event EventHandler<ServiceEventArgs<string>> WebErrorOccurred;
        /// <summary>
        /// Receives the processed invoice list, or null when the reply failed, was unsuccessful or
        /// carried no data.
        /// </summary>
        public event EventHandler<ServiceEventArgs<List<Xxfp>>> SearchCompleted;
        /// <summary>
        /// Receives the deserialized reply as is, which may be null, after the SearchCompleted
        /// handling.
        /// </summary>
        public event EventHandler<ServiceEventArgs<XxfpResponse>> WebRequestCompleted;

        public void ReceiveResponse(string receivedData, string tagId, List<string> paramId)
        {
            switch (tagId)
            {
                case SEARCH_XXFP_ASYNC_TAG:
                    Logger.WriteLog(LogLevel.INFO, LOG_FORMAT_TAG +
                        LOG_SEARCH_XXFP_ASYNC_TAG + receivedData);
                    XxfpResponse response = JsonSerializer.Deserialize<XxfpResponse>(receivedData);

                    // All processing depends on there being a SearchCompleted subscriber; without
                    // one the records are left unmodified, so WebRequestCompleted then sees the
                    // server's raw values.
                    if (response != null
                        && response.success
                        && response.data != null
                        && response.data.Count >= 0
                        && this.SearchCompleted != null)
                    {
                        // Collects only the non-null invoices and is used below for numbering; the
                        // event itself is raised with response.data, which holds the same objects
                        // plus any null entries.
                        List<Xxfp> xxfpList = new List<Xxfp>();
                        foreach (Xxfp xxfp in response.data)
                        {
                            if (xxfp != null)
                            {
                                try
                                {
                                    // The tax rate is the tax total over the amount total, rounded
                                    // to two decimals and shown as a percentage: seHj 13 and jeHj
                                    // 100 give 0.13, formatted as "0.13", then "13%".
                                    string rate = (Convert.ToDouble(xxfp.seHj) / Convert.ToDouble(xxfp.jeHj)).ToString("N2");
                                    xxfp.sl = (double.Parse(rate) * 100).ToString() + "%";
                                }
                                catch(Exception e)
                                {
                                    // Any conversion or parse exception leaves a 0% rate instead
                                    // of aborting the whole reply.
                                    xxfp.sl = "0%";
                                    Logger.WriteLog(LogLevel.ERROR, LOG_FORMAT_TAG + "," + "ReceiveResponse" + "," + e.Message);
                                }
                                // Dates are reduced to yyyy-MM-dd; an unparseable date is kept as
                                // sent.
                                DateTime date;
                                if (DateTime.TryParse(xxfp.fpDate, out date))
                                {
                                    xxfp.fpDate = date.ToString("yyyy-MM-dd");
                                }
                                if (DateTime.TryParse(xxfp.createDate, out date))
                                {
                                    xxfp.createDate = date.ToString("yyyy-MM-dd");
                                }


                                xxfpList.Add(xxfp);

                                // The totals are normalized only after the rate above has read
                                // their raw values.
                                xxfp.seHj = DataConvertHelper.ConvertToDouble(xxfp.seHj);
                                xxfp.jeHj = DataConvertHelper.ConvertToDouble(xxfp.jeHj);
                            }
                            if (xxfp != null && xxfp.mxList != null && xxfp.mxList.Count > 0)
                            {
                                for (int i = 0; i < xxfp.mxList.Count; i++)
                                {
                                    if (xxfp.mxList[i] != null)
                                    {
                                        DateTime date;
                                        // The item date reuses the parent's fpDate, which was
                                        // already reformatted above when it parsed; otherwise the
                                        // parent's text is copied unchanged.
                                        if (DateTime.TryParse(xxfp.fpDate, out date))
                                        {
                                            xxfp.mxList[i].fpDate = date.ToString("yyyy-MM-dd");
                                        }
                                        else
                                        {
                                            xxfp.mxList[i].fpDate = xxfp.fpDate;
                                        }
                                        // Invoice-level fields are copied onto every non-null line
                                        // item so that each row carries its header data.
                                        xxfp.mxList[i].fpHm = xxfp.fpHm;
                                        xxfp.mxList[i].ssQj = xxfp.ssQj;
                                        xxfp.mxList[i].jzjtLx = xxfp.jzjtLx;
                                        xxfp.mxList[i].zfZt = xxfp.zfZt;
                                        xxfp.mxList[i].jsLx = xxfp.jsLx;

                                        try
                                        {
                                            // The unit price is amount over quantity, so je 200
                                            // and num 4 give 50; if either value fails to convert,
                                            // the amount itself is used.
                                            xxfp.mxList[i].dj = (Convert.ToDouble(xxfp.mxList[i].je) / Convert.ToDouble(xxfp.mxList[i].num)).ToString();
                                        }
                                        catch(Exception e)
                                        {
                                            xxfp.mxList[i].dj = xxfp.mxList[i].je;
                                            Logger.WriteLog(LogLevel.ERROR, LOG_FORMAT_TAG + "," + "ReceiveResponse" + "," + e.Message);
                                        }

                                        try
                                        {
                                            // The price including tax is amount plus tax, so 200 +
                                            // 26 gives 226; on failure it falls back to the
                                            // amount.
                                            xxfp.mxList[i].jshj = (Convert.ToDouble(xxfp.mxList[i].je) + Convert.ToDouble(xxfp.mxList[i].se)).ToString();
                                        }
                                        catch (Exception e)
                                        {
                                            xxfp.mxList[i].jshj = xxfp.mxList[i].je;
                                            Logger.WriteLog(LogLevel.ERROR, LOG_FORMAT_TAG + "," + "ReceiveResponse" + "," + e.Message);
                                        }
                                        
                                        try
                                        {
                                            // The item sl is already a fraction, so it is rounded
                                            // to four decimals before scaling: 0.13 becomes
                                            // "0.1300", then "13%"; a failure gives "0%".
                                            string rate = Convert.ToDouble(xxfp.mxList[i].sl).ToString("0.0000");
                                            xxfp.mxList[i].sl = (double.Parse(rate) * 100).ToString() + "%";
                                        }
                                        catch(Exception e)
                                        {
                                            xxfp.mxList[i].sl = "0%";
                                            Logger.WriteLog(LogLevel.ERROR, LOG_FORMAT_TAG + "," + "ReceiveResponse" + "," + e.Message);
                                        }
                                        

                                        // se and je are normalized last because the unit price,
                                        // total and rate above read their raw values.
                                        xxfp.mxList[i].se = DataConvertHelper.ConvertToDouble(xxfp.mxList[i].se);
                                        xxfp.mxList[i].je = DataConvertHelper.ConvertToDouble(xxfp.mxList[i].je);
                                    }
                                }
                            }
                        }
                        // Numbering is 1-based over the non-null invoices and is stored both as
                        // text in userId and as an integer in number.
                        for (int i = 0; i < xxfpList.Count; i++)
                        {
                            xxfpList[i].userId = (i + 1).ToString();
                            xxfpList[i].number = i + 1;
                        }
                        this.SearchCompleted(this, new ServiceEventArgs<List<Xxfp>>(response.data));
                    }
                    else if (this.SearchCompleted != null)
                    {
                        // A failed deserialization, a false success flag or missing data all
                        // surface as a null list.
                        this.SearchCompleted(this, new ServiceEventArgs<List<Xxfp>>(null));
                    }

                    // Raised whether or not the search succeeded, with the deserialized reply as
                    // received.
                    if (this.WebRequestCompleted != null)
                    {
                        this.WebRequestCompleted(this, new ServiceEventArgs<XxfpResponse>(response));
                    }
                    break;
            }
        }
        public void HandleFailureResponse(Exception error, string tagId)
        {
            // Logged at INFO level with the tag and exception message; subscribers never see the
            // exception itself.
            Logger.WriteLog(LogLevel.INFO, LOG_FORMAT_TAG + tagId + error.Message);

            if (this.WebErrorOccurred != null)
            {
                this.WebErrorOccurred(this, new ServiceEventArgs<string>(WEB_ERROR_INFO_TAG));
            }
        }

        /// <summary>
        /// 异步查询
        /// </summary>
        /// <param name="customerID"></param>
        public void SearchAsync( string customerID)
        {
            // Each call gets its own manager, tagged so that its reply is routed to the search
            // branch of ReceiveResponse.
            HttpClientManager clientManager = new HttpClientManager();
            clientManager.HttpClientDelegate = this;
            clientManager.TagId = SEARCH_XXFP_ASYNC_TAG;
            // The same khId and ssQj pair is built both as a query-style string, which is passed
            // along and logged, and as form values for the upload.
            string param = "khId=" + customerID
                               + "&ssQj=" + AppData.TaxDate;
            NameValueCollection paramCollection = new NameValueCollection();
            paramCollection.Add("khId", customerID);
            paramCollection.Add("ssQj", AppData.TaxDate);
            Uri networkURL = new Uri(AppData.BaseUrl + API_SEARCH_XXFP_ASYNC_TAG);
            clientManager.CreateHttpClientForResponse(
                networkURL,
                HttpClientOperation.UploadValueAsync,
                param,
                paramCollection,
                null,
                true);
            // Logged after CreateHttpClientForResponse returns; the reply arrives later through
            // ReceiveResponse or HandleFailureResponse.
            Logger.WriteLog(LogLevel.INFO, LOG_FORMAT_TAG +
                         LOG_SEARCH_XXFP_ASYNC_TAG + param);
        }
    }
}
