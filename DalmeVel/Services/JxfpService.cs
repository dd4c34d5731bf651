/*
 * Wraps three requests to a remote invoice endpoint (import, search and query) and turns each JSON
 * reply into .NET events for callers. Each public Async method creates its own HttpClientManager,
 * sets this object as its delegate and gives it a tag constant. It then posts the customer id and
 * AppData.TaxDate, plus a serialized invoice list for import. ReceiveResponse later switches on
 * that same tag to parse the reply, fill in or reformat invoice fields, and raise ImportCompleted,
 * SearchCompleted or QueryCompleted. The static list field holds the last successful query result
 * for all instances.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using DalmeVel.Communication;
using DalmeVel.Models;
using DalmeVel.Services.Models;
using DalmeVel.Utilities;
using System.Linq;

namespace DalmeVel.Services
{
    /// <summary>
    /// Service for Jxfp.
    /// </summary>
    public class JxfpService : IHttpClientDelegate
    {
        #region Constants

        /// <summary>
        /// Constant for log.
        /// </summary>
        private const string LOG_FORMAT_TAG = "DalmeVel.Services,JxfpService,";

        /// <summary>
        /// Constant for log.
        /// </summary>
        private const string LOG_IMPORT_JXFP_ASYNC_TAG = " ImportAsync + " + API_IMPORT_JXFP_ASYNC_TAG + " ";

        /// <summary>
        /// Constant for log.
        /// </summary>
        private const string LOG_SEARCH_JXFP_ASYNC_TAG = " SearchAsync + " + API_SEARCH_JXFP_ASYNC_TAG + " ";

        /// <summary>
        /// Constant for log.
        /// </summary>
        private const string LOG_QUERY_JXFP_ASYNC_TAG = " QueryAsync + " + API_QUERY_JXFP_ASYNC_TAG + " ";

        /// <summary>
        /// Constant for tag id.
        /// </summary>
        private const string IMPORT_JXFP_ASYNC_TAG = "ImportAsync";


        /// <summary>
        /// Constant for tag id.
        /// </summary>
        private const string SEARCH_JXFP_ASYNC_TAG = "SearchAsync";

        /// <summary>
        /// Constant for tag id.
        /// </summary>
        private const string QUERY_JXFP_ASYNC_TAG = "QueryAsync";

        /// <summary>
        /// Constant for info.
        /// </summary>
        private const string WEB_ERROR_INFO_TAG = "服务器繁忙，请稍候重试";

        /// <summary>
        /// Constant for API.
        /// </summary>
        private const string API_IMPORT_JXFP_ASYNC_TAG = "sap/fpxx/cgfp/importbykhid";

        /// <summary>
        /// Constant for API.
        /// </summary>
        private const string API_SEARCH_JXFP_ASYNC_TAG = "sap/fpxx/cgfp/querybykhid";

        /// <summary>
        /// Constant for API.
        /// </summary>
        private const string API_QUERY_JXFP_ASYNC_TAG = "sap/fpxx/cgfp/querybykhid";

        /// <summary>
        /// Constant for mxListName.
        /// </summary>
        private const string MXLIST_NAME_TAG_1 = "一般货物及劳务";

        /// <summary>
        /// Constant for mxListName.
        /// </summary>
        private const string MXLIST_NAME_TAG_2 = "应税服务";

        /// <summary>
        /// Constant for mxListName.
        /// </summary>
        private const string MXLIST_NAME_TAG_3 = "混合经营";
        /// <summary>
        /// 读取进项税发票列表
        /// </summary>
        public static List<Jxfp> list = new List<Jxfp>();
        #endregion

        #region Events

        /// <summary>
        /// Web error event.
        /// </summary>
        public event EventHandler<ServiceEventArgs<string>> WebErrorOccurred;

        /// <summary>
        /// Import completed event.
        /// </summary>
        public event EventHandler<ServiceEventArgs<string>> ImportCompleted;
         
        /// <summary>
        /// Search completed event.
        /// </summary>
        public event EventHandler<ServiceEventArgs<List<Jxfp>>> SearchCompleted;

        /// <summary>
        /// Query completed event.
        /// </summary>
        public event EventHandler<ServiceEventArgs<List<Jxfp>>> QueryCompleted;

        /// <summary>
        /// Web request completed event.
        /// </summary>
        public event EventHandler<ServiceEventArgs<JxfpResponse>> WebRequestCompleted;

        #endregion

        #region Methods

        #region Public API.

        /// <summary>
        /// Receive data.
        /// </summary>
        /// <param name="receivedData">Received response string from server.</param>
        /// <param name="tagId">Tag id.</param>
        public void ReceiveResponse(string receivedData, string tagId, List<string> paramId)
        {
            // The tag is the one set on the HttpClientManager by the method that sent the request,
            // so each case here handles replies for exactly one of ImportAsync, SearchAsync or
            // QueryAsync; an unknown tag is ignored.
            switch (tagId)
            {
                case IMPORT_JXFP_ASYNC_TAG:
                    Logger.WriteLog(LogLevel.Debug, LOG_FORMAT_TAG + LOG_IMPORT_JXFP_ASYNC_TAG + receivedData);
                    // A null result from deserialization is treated the same as a reply with
                    // success false and falls into the failure branch below.
                    JxfpResponse jxfpResponse = JsonSerializer.Deserialize<JxfpResponse>(receivedData);

                    if (jxfpResponse != null && jxfpResponse.success)
                    {
                        if (this.ImportCompleted != null)
                        {
                            // paramId carries the customer id that ImportAsync passed as a
                            // one-element list; with an empty list no ImportCompleted is raised
                            // even on success.
                            if (paramId.Count > 0)
                            {
                                //update state
                                string customerId = paramId[0];
                                // The reported state stays an empty string unless one of the two
                                // cases below applies, so subscribers must treat an empty value as
                                // neither settled nor unsynced.
                                string jxfpState = string.Empty;
                                Customer customer = new CustomerInfoService().GetCustomerByID(customerId);
                                if (customer != null)
                                {
                                    // When the server message contains "已经结账", the state "已结账" is
                                    // written to the stored customer record through a new
                                    // CustomerInfoService and reported to subscribers.
                                    if (jxfpResponse.message.Contains("已经结账"))
                                    {
                                        customer.JxfpState = "已结账";
                                        new CustomerInfoService().Update(customer);

                                        jxfpState = "已结账";
                                    }
                                    else if (customer.JxfpState == "未同步")
                                    {
                                        // A customer already marked "未同步" keeps that state in the
                                        // event, but nothing is written back to the record in this
                                        // branch.
                                        jxfpState = "未同步";
                                    }
                                }
                                // Raised even when the customer lookup returned null, in which
                                // case the state is the empty string.
                                this.ImportCompleted(this, new ServiceEventArgs<string>(jxfpState));
                            }
                        }
                    }
                    else //同步失败。
                    {
                        // A failed or unparseable reply reports "未同步", the same value ImportAsync
                        // sends when it has no invoices to upload.
                        if (this.ImportCompleted != null)
                        {
                            this.ImportCompleted(this, new ServiceEventArgs<string>("未同步"));
                        }
                    }

                    // Raised for every import reply, successful or not, and carries the raw
                    // response object, which may be null.
                    if (this.WebRequestCompleted != null)
                    {
                        this.WebRequestCompleted(this, new ServiceEventArgs<JxfpResponse>(jxfpResponse));
                    }
                    break;

                case SEARCH_JXFP_ASYNC_TAG:
                    Logger.WriteLog(LogLevel.Debug, LOG_FORMAT_TAG + LOG_SEARCH_JXFP_ASYNC_TAG + receivedData);
                    JxfpResponse searchResponse = JsonSerializer.Deserialize<JxfpResponse>(receivedData);

                    // A successful reply with an empty data list still counts as success, so
                    // SearchCompleted can receive an empty list; a null list from the server takes
                    // the else branch.
                    if (searchResponse != null && searchResponse.success && searchResponse.data != null && searchResponse.data.Count >= 0)
                    {
                        if (this.SearchCompleted != null)
                        {
                            ///解决平台返回数据无默认属性值bug
                            for (int i = 0; i < searchResponse.data.Count; i++)
                            {
                                // Items are renumbered by position starting at 1 (index 0 gets
                                // "1"), dkQj is copied from rzQj, and ssQj is set to the current
                                // AppData.TaxDate.
                                searchResponse.data[i].ztZtxxId = (i + 1).ToString();
                                searchResponse.data[i].dkQj = searchResponse.data[i].rzQj;
                                searchResponse.data[i].ssQj = AppData.TaxDate;
                            }
                            // The list handed out is the same instance that was just edited in
                            // place, not a copy.
                            this.SearchCompleted(this, new ServiceEventArgs<List<Jxfp>>(searchResponse.data));
                        }
                    }
                    else
                    {
                        if (this.SearchCompleted != null)
                        {
                            // Subscribers receive null to signal failure, which they can tell
                            // apart from an empty list on success.
                            this.SearchCompleted(this, new ServiceEventArgs<List<Jxfp>>(null));
                        }
                    }
                    break;

                case QUERY_JXFP_ASYNC_TAG:
                    Logger.WriteLog(LogLevel.Debug, LOG_FORMAT_TAG + LOG_QUERY_JXFP_ASYNC_TAG + receivedData);

                    JxfpResponse queryResponse = JsonSerializer.Deserialize<JxfpResponse>(receivedData);

                    // Unlike search, the query case needs at least one item; otherwise
                    // QueryCompleted is not raised at all and only WebRequestCompleted below
                    // reports the reply.
                    if (queryResponse != null && queryResponse.success && queryResponse.data != null &&
                        queryResponse.data.Count > 0)
                    {
                    
                        if (this.QueryCompleted != null)
                        {
                            for (int i = 0; i < queryResponse.data.Count; i++)
                            {
                                // Same field filling as in the search case, done before the
                                // formatting steps that follow.
                                queryResponse.data[i].ztZtxxId = (i + 1).ToString();
                                queryResponse.data[i].dkQj = queryResponse.data[i].rzQj;
                                queryResponse.data[i].ssQj = AppData.TaxDate;

                                // An rzQj of exactly "0" marks the invoice "未认证"; any other value,
                                // including null, marks it "已认证".
                                if (queryResponse.data[i].rzQj == "0")
                                {
                                    queryResponse.data[i].rzZt = "未认证";
                                }
                                else
                                {
                                    queryResponse.data[i].rzZt = "已认证";
                                }
                                //金额为空，默认是0.00
                                if (string.IsNullOrEmpty(queryResponse.data[i].jeHj))
                                    queryResponse.data[i].jeHj = "0.00";
                                // After the default above this test always passes, so every amount
                                // goes through the parse and format below.
                                if (!string.IsNullOrEmpty(queryResponse.data[i].jeHj))
                                {
                                    try
                                    {
                                        // Parsed with the current culture and formatted with two
                                        // decimals and group separators, for example "1234.5"
                                        // becomes "1,234.50" under a culture that groups with
                                        // commas.
                                        queryResponse.data[i].jeHj =
                                            double.Parse(queryResponse.data[i].jeHj).ToString("N2");
                                    }
                                    catch (Exception exp)
                                    {
                                        // On a parse failure the original text is kept and only
                                        // the error is logged, so the loop goes on with the next
                                        // fields.
                                        Logger.WriteLog(LogLevel.Error, LOG_FORMAT_TAG + " " + exp.Message);
                                    }
                                }
                                //金额为空，默认是0.00
                                if (string.IsNullOrEmpty(queryResponse.data[i].seHj))
                                    queryResponse.data[i].seHj = "0.00";
                                if (!string.IsNullOrEmpty(queryResponse.data[i].seHj))
                                {
                                    try
                                    {
                                        // Formatted the same way as the amount above, for example
                                        // "13" becomes "13.00".
                                        queryResponse.data[i].seHj = double.Parse(queryResponse.data[i].seHj).ToString("N2");
                                    }
                                    catch (Exception exp)
                                    {
                                        Logger.WriteLog(LogLevel.Error, LOG_FORMAT_TAG + " " + exp.Message);
                                    }
                                }

                                if (!string.IsNullOrEmpty(queryResponse.data[i].fpDate))
                                {
                                    // The date is parsed with the current culture and rewritten in
                                    // the yyyy-MM-dd pattern; unlike the amounts, this conversion
                                    // has no try/catch around it.
                                    queryResponse.data[i].fpDate =
                                        Convert.ToDateTime(queryResponse.data[i].fpDate).ToString("yyyy-MM-dd");
                                }
                            }
                            // The static list is replaced by the formatted result, so every
                            // JxfpService instance sees the latest successful query.
                            list = queryResponse.data;
                            this.QueryCompleted(this, new ServiceEventArgs<List<Jxfp>>(queryResponse.data));
                        }
                    }
                    // Raised for every query reply, including failures and empty results, with the
                    // raw response, which may be null.
                    if (this.WebRequestCompleted != null)
                    {
                        this.WebRequestCompleted(this, new ServiceEventArgs<JxfpResponse>(queryResponse));
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Handle failure response.
        /// </summary>
        /// <param name="error">Http request error.</param>
        /// <param name="tagId">Tag id.</param>
        public void HandleFailureResponse(Exception error, string tagId)
        {
            // The exception message goes only to the log; subscribers get the fixed message in
            // WEB_ERROR_INFO_TAG.
            Logger.WriteLog(LogLevel.Debug, LOG_FORMAT_TAG + tagId + error.Message);
            if (this.WebErrorOccurred != null)
            {
                // No tag-specific event such as ImportCompleted is raised here, so callers that
                // wait on those must also handle WebErrorOccurred.
                this.WebErrorOccurred(this, new ServiceEventArgs<string>(WEB_ERROR_INFO_TAG));
            }
        }

        /// <summary>
        /// Sync进项税发票
        /// </summary>
        /// <param name="customerid">Customer id.</param>
        /// <param name="taxpayerId">Customer taxpayer id.</param>
        /// <param name="jxfps">进项税发票confirm list.</param>
        public void ImportAsync(string customerid, string taxpayerId, List<Jxfp> jxfps)
        {
            // Each request gets its own manager, with this object as delegate so the reply comes
            // back to ReceiveResponse under the import tag.
            HttpClientManager httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            httpClientManager.TagId = IMPORT_JXFP_ASYNC_TAG;

            // urlParams holds the same fields as the form data below plus the serialized list, and
            // is used for the request call and the debug log.
            string urlParams = "khId=" + customerid + "&ssQj=" + AppData.TaxDate + "&cgfpList=";
            // The customer detail looked up here decides the line-item name below, from its xydj
            // value.
            CustomerDetail customerDetail = PluginManager.CustomerManager.GetCustomerDetailByTexpayerID(taxpayerId);
            //进行转换
            for (int i = 0; i < jxfps.Count; i++)
            {
                MxList mx = new MxList();
                // Null entries are skipped but still take a position, so ztZtxxId numbers follow
                // list positions, for example the third element gets "3" even if the second is
                // null.
                if (jxfps[i] != null)
                {
                    jxfps[i].ztZtxxId = (i + 1).ToString();
                    // rzZt is flipped on the caller's own objects: "0" becomes "1" and any other
                    // value, including null, becomes "0".
                    if (jxfps[i].rzZt == "0")
                    {
                        jxfps[i].rzZt = "1";
                    }
                    else
                    {
                        jxfps[i].rzZt = "0";
                    }
                    mx.je = jxfps[i].jeHj;
                    mx.se = jxfps[i].seHj;
                    // xydj "1" maps to MXLIST_NAME_TAG_1, "2" to MXLIST_NAME_TAG_2, and any other
                    // value to MXLIST_NAME_TAG_3.
                    if (customerDetail.xydj == "1")
                        mx.name = MXLIST_NAME_TAG_1;
                    else if (customerDetail.xydj == "2")
                        mx.name = MXLIST_NAME_TAG_2;
                    else
                        mx.name = MXLIST_NAME_TAG_3;
                    try
                    {
                        // The total is tax plus amount, for example seHj "13" and jeHj "100" give
                        // "113.00"; ToString("N2") uses the current culture's separators.
                        mx.jshj = (Convert.ToDecimal(jxfps[i].seHj) + Convert.ToDecimal(jxfps[i].jeHj)).ToString("N2"); 
                        // The rate text drops its percent sign and is divided by 100, for example
                        // "13%" becomes "0.13"; the invoice's own sl is overwritten with the same
                        // value.
                        mx.sl = (Convert.ToDecimal(jxfps[i].sl.Replace("%", string.Empty)) / 100).ToString();
                        jxfps[i].sl = (Convert.ToDecimal(jxfps[i].sl.Replace("%", string.Empty)) / 100).ToString();

                        // Any mxList already on the invoice is replaced by a list holding just
                        // this one item.
                        jxfps[i].mxList = new List<MxList>();
                        jxfps[i].mxList.Add(mx);
                    }
                    catch (Exception exp)
                    {
                        // When a conversion above throws, the item is still added with whatever
                        // fields were set before the error, and the error is only logged.
                        jxfps[i].mxList.Add(mx);
                        Logger.WriteLog(LogLevel.Error, LOG_FORMAT_TAG + ",ImportAsync," + exp.Message);
                    }
                }
            }
            // Serialization runs after the loop, so the flipped rzZt, the converted rates and the
            // new mxList entries are what get sent.
            urlParams += JsonSerializer.Serialize(jxfps);

            NameValueCollection postData = new NameValueCollection();
            postData.Add("khId", customerid);
            postData.Add("ssQj", AppData.TaxDate);
            postData.Add("cgfpList", JsonSerializer.Serialize(jxfps));
            // An empty list ends here with ImportCompleted reporting "未同步" and no request sent.
            if (jxfps == null || jxfps.Count == 0)
            {
                if (this.ImportCompleted != null)
                {
                    this.ImportCompleted(this, new ServiceEventArgs<string>("未同步"));
                }
                return;
            }
            Uri uri = new Uri(AppData.BaseUrl + API_IMPORT_JXFP_ASYNC_TAG);

            // The one-element list with the customer id is what ReceiveResponse later reads as
            // paramId[0] to update that customer's state.
            httpClientManager.CreateHttpClientForResponse(uri, HttpClientOperation.UploadValueAsync, urlParams, postData,new List<string>(new string[]{customerid}), true);
            // Logged after the request is started, with the full parameter string including the
            // serialized invoices.
            Logger.WriteLog(LogLevel.Debug,
                LOG_FORMAT_TAG + LOG_IMPORT_JXFP_ASYNC_TAG + " ↑ " + urlParams);
        }

        /// <summary>
        /// Sync进项税发票
        /// </summary>
        /// <param name="customerid">Customer id.</param>
        /// <param name="taxpayerId">Customer taxpayer id.</param>
        /// <param name="jxfps">进项税发票confirm list.</param>
        /// <param name="xydj">增值税一般纳税人登记标志(1是；0不是).</param>
        public void ImportAsync(string customerid, string taxpayerId, List<Jxfp> jxfps, string xydj)
        {
            // This overload does the same conversion as the one above, but takes xydj from the
            // caller instead of looking up the customer detail.
            HttpClientManager httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            httpClientManager.TagId = IMPORT_JXFP_ASYNC_TAG;

            string urlParams = "khId=" + customerid + "&ssQj=" + AppData.TaxDate + "&cgfpList=";

            //进行转换
            for (int i = 0; i < jxfps.Count; i++)
            {
                MxList mx = new MxList();
                if (jxfps[i] != null)
                {
                    jxfps[i].ztZtxxId = (i + 1).ToString();
                    if (jxfps[i].rzZt == "0")
                    {
                        jxfps[i].rzZt = "1";
                    }
                    else
                    {
                        jxfps[i].rzZt = "0";
                    }
                    mx.je = jxfps[i].jeHj;
                    mx.se = jxfps[i].seHj;
                    // Same name mapping as in the other overload: "1", "2", then the third name
                    // for any other value.
                    if (xydj == "1")
                        mx.name = MXLIST_NAME_TAG_1;
                    else if (xydj == "2")
                        mx.name = MXLIST_NAME_TAG_2;
                    else
                        mx.name = MXLIST_NAME_TAG_3;
                    try
                    {
                        // Same total and rate conversion as in the other overload, for example
                        // "13%" becomes "0.13" in both mx.sl and the invoice's sl.
                        mx.jshj = (Convert.ToDecimal(jxfps[i].seHj) + Convert.ToDecimal(jxfps[i].jeHj)).ToString("N2");
                        mx.sl = (Convert.ToDecimal(jxfps[i].sl.Replace("%", string.Empty)) / 100).ToString();
                        jxfps[i].sl = (Convert.ToDecimal(jxfps[i].sl.Replace("%", string.Empty)) / 100).ToString();

                        jxfps[i].mxList = new List<MxList>();
                        jxfps[i].mxList.Add(mx);
                    }
                    catch (Exception exp)
                    {
                        jxfps[i].mxList.Add(mx);
                        Logger.WriteLog(LogLevel.Error, LOG_FORMAT_TAG + ",ImportAsync," + exp.Message);
                    }
                }
            }
            urlParams += JsonSerializer.Serialize(jxfps);

            // In this overload the empty check comes before the form data is built, so an empty
            // list sends nothing and reports "未同步".
            if (jxfps == null || jxfps.Count == 0)
            {
                if (this.ImportCompleted != null)
                {
                    this.ImportCompleted(this, new ServiceEventArgs<string>("未同步"));
                }
                return;
            }
            NameValueCollection postData = new NameValueCollection();
            postData.Add("khId", customerid);
            postData.Add("ssQj", AppData.TaxDate);
            postData.Add("cgfpList", JsonSerializer.Serialize(jxfps));
            Uri uri = new Uri(AppData.BaseUrl + API_IMPORT_JXFP_ASYNC_TAG);

            // The customer id list again lets ReceiveResponse find the customer whose state it
            // updates.
            httpClientManager.CreateHttpClientForResponse(uri, HttpClientOperation.UploadValueAsync, urlParams, postData,
                new List<string>(new string[] {customerid}), true);
            Logger.WriteLog(LogLevel.Debug,
                LOG_FORMAT_TAG + LOG_IMPORT_JXFP_ASYNC_TAG + " ↑ " + urlParams);
        }

        /// <summary>
        /// Search进项税发票list by customer id.
        /// </summary>
        /// <param name="customerId">Customer id.</param>
        public void SearchAsync(string customerId)
        {
            // The reply comes back under the search tag, so ReceiveResponse only renumbers and
            // fills fields and raises SearchCompleted.
            HttpClientManager httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            httpClientManager.TagId = SEARCH_JXFP_ASYNC_TAG;
            // Search and query send the same two fields, the customer id and the current
            // AppData.TaxDate.
            string urlParams = "khId=" + customerId + "&ssQj=" + AppData.TaxDate;
            NameValueCollection postData = new NameValueCollection();
            postData.Add("khId", customerId);
            postData.Add("ssQj", AppData.TaxDate);
            Uri uri = new Uri(AppData.BaseUrl + API_SEARCH_JXFP_ASYNC_TAG);
            // No paramId list is passed, since the search case in ReceiveResponse does not read
            // it.
            httpClientManager.CreateHttpClientForResponse(uri, HttpClientOperation.UploadValueAsync, urlParams, postData, null, true);
            Logger.WriteLog(LogLevel.Debug,
                LOG_FORMAT_TAG + LOG_SEARCH_JXFP_ASYNC_TAG + " ↑ " + urlParams);
        }

        /// <summary>
        /// 读取进项税发票list by customer id.
        /// </summary>
        /// <param name="customerId">Customer id.</param>
        public void QueryAsync(string customerId)
        {
            // Posts to the same path as SearchAsync; only the tag differs, and that tag makes
            // ReceiveResponse also set the certification status, format amounts and dates, and
            // store the result in the static list.
            HttpClientManager httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            httpClientManager.TagId = QUERY_JXFP_ASYNC_TAG;
            string urlParams = "khId=" + customerId+ "&ssQj=" + AppData.TaxDate;
            NameValueCollection postData = new NameValueCollection();
            postData.Add("khId", customerId);
            postData.Add("ssQj", AppData.TaxDate);
            Uri uri = new Uri(AppData.BaseUrl + API_QUERY_JXFP_ASYNC_TAG);

            // As with search, no paramId list is passed because the query case does not use it.
            httpClientManager.CreateHttpClientForResponse(uri, HttpClientOperation.UploadValueAsync, urlParams, postData, null, true);
            Logger.WriteLog(LogLevel.Debug,
                LOG_FORMAT_TAG + LOG_QUERY_JXFP_ASYNC_TAG + " ↑ " + urlParams);
        }
        #endregion

        #endregion
    }
}
