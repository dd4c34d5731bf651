/*
 * Sends accounting requests to a remote service and turns each reply into a typed .NET event. Each
 * public request method builds form values, creates its own HttpClientManager with this instance
 * as delegate and a routing TagId, and returns at once. The reply comes back later through
 * ReceiveResponse, which switches on that tag, deserializes the JSON and raises the matching
 * completion event. Failed replies go through FailureResponse, and transport errors go through
 * HandleFailureResponse; both report on WebErrorOccurred. Three static fields hold account and
 * customer results that every instance shares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalmeVel.Communication;
using DalmeVel.Models;
using DalmeVel.Services.Models;
using DalmeVel.Utilities;
using Repositories;
using System.Collections.Specialized;

namespace DalmeVel.Services
{
    /// <summary>
    /// Implements IHttpClientDelegate so that replies come back to the same object that issued the
    /// request. The request methods do not wait for a reply, and results reach callers only through
    /// the events below. A caller must therefore subscribe before calling, or the reply is treated
    /// as a failure or dropped.
    /// </summary>
    public class InitializationService : ContextBoundObject, IHttpClientDelegate
    {
        #region TAGS

        //Log Tags 
        private const string LOG_GET_KMYE_ASYNC_TAG = "GetKmyeAsync";
        /// <summary>
        /// Routing tag for the balance check. GetKmyeAsync sets it as TagId, and ReceiveResponse
        /// uses the same constant as a case label to find the handler for the reply.
        /// </summary>
        private const string GET_KMYE_ASYNC_TAG = "checkkmye";
        /// <summary>
        /// Relative path that is concatenated onto AppData.BaseUrl to form the endpoint Uri.
        /// </summary>
        private const string API_GET_KMYE_ASYNC_TAG = "sap/ztkm/kjkm/checkkmye";

        //Log Tags 
        private const string LOG_GET_CURRENCYACCOUNTS_ASYNC_TAG = "SyncCurrencyAccountsAsync";
        /// <summary>
        /// Routing tag for the currency-account request. It is matched by the
        /// GET_CURRENCYACCOUNTS_ASYNC_TAG case in ReceiveResponse.
        /// </summary>
        private const string GET_CURRENCYACCOUNTS_ASYNC_TAG = "listbblbbyztztxxid";
        private const string API_GET_CURRENCYACCOUNTS_ASYNC_TAG = "sap/ztjc/bbhl/listbblbbyztztxxid";

        /// <summary>
        /// Prefix on every log line written by this class. A method tag follows it, then either the
        /// request parameters or the raw reply text.
        /// </summary>
        private const string LOG_FORMAT_TAG = "DalmeVel.Services,InitializationService,";
        private const string LOG_SYNC_CUSTOMER_ASYNC_TAG = " SyncCustomerAsync sdp/khxx/khgl/querlistbyztzjnameorcode ";
        private const string LOG_SEARCH_ACCT_ASYNC_TAG = " SearchAcctAync + sap/ztkm/kjkm/export ";
        private const string LOG_EXPORT_GLCUST_ASYNC_TAG = " SearchGLCustAnyc + sap/ztjc/wldw/exportwldw ";
        private const string LOG_IMPORT_GLCUST_ASYNC_TAG = " ImportGLCustAnyc +  sap/ztjc/wldw/importwldw ";
        private const string LOG_SEARCH_GLCUST_ASYNC_TAG = " SearchGetZTInfo + sap/ztxx/ztgl/findbykhid ";
        private const string LOG_TYYWCZ_INITIAL_ASYNC_TAG = "GetYwczInfo + /tyywcz";
        private const string LOG_IMPORT_KMYE_ASYNC_TAG = " ImportKmyeAnyc + sap/ztye/kmye/importkmye ";
        private const string LOG_IMPORT_WLDWYE_ASYNC_TAG = " ImportWldwyeAnyc +  sap/ztye/kmye/importwldwye ";
        private const string LOG_IMPORT_PZXX_ASYNC_TAG = " ImportPzxxAnyc +  sap/pzxx/pzgl/import ";
        private const string LOG_INSERT_GLCUST_ASYNC_TAG = " InsertKjkm +  sap/ztkm/kjkm/insert ";
        private const string LOG_MULTI_INSERT_GLCUST_ASYNC_TAG = " MultiInsertKjkms +  sap/ztkm/kjkm/import ";
        private const string LOG_CHECK_PZXX_ASYNC_TAG = " Checkout sap/pzxx/qmcl/jzcl ";
        private const string LOG_IMPORT_PJXX_ASYNC_TAG = " AsyncImportPjxx sap/pjxx/pjgl/import ";

        /// <summary>
        /// These routing tags are the case labels of the switch in ReceiveResponse, so each must be
        /// distinct from the others. Each request method sets one of them as its TagId so that its
        /// reply reaches the matching case. A tag with no case falls through to default and is
        /// silently ignored.
        /// </summary>
        private const string SYNC_CUSTOMER_ASYNC_TAG = "querlistbyztzjnameorcode";
        private const string EXPORT_ACCT_ASYNC_TAG = "export";
        private const string EXPORT_GLCUST_ASYNC_TAG = "exportwldw";
        private const string IMPORT_GLCUST_ASYNC_TAG = "ImportWldw";
        private const string SEARCH_GLCUST_ASYNC_TAG = "SearchGetZTInfo";
        private const string TYYWCZ_INITIAL_ASYNC_TAG = "GetYwczInfo";
        private const string IMPORT_KMYE_ASYNC_TAG = "ImportKmyeAsnyc";
        private const string IMPORT_WLDWYE_ASYNC_TAG = "ImportWldwyeAsnyc";
        private const string IMPORT_PZXX_ASYNC_TAG = "ImportPzxxAnyc";
        private const string INSERT_GLCUST_ASYNC_TAG = "InsertKjkm";
        private const string MULTI_INSERT_GLCUST_ASYNC_TAG = "MultiInsertKjkms";
        private const string CHECK_PZXX_ASYNC_TAG = "Checkout";
        private const string IMPORT_PJXX_ASYNC_TAG = "ImportPjxx";

        /// <summary>
        /// Fallback message for users. It is raised on WebErrorOccurred for every transport
        /// exception, and for reply failures whose errCode has no entry in AppData.ErrorCodes.
        /// </summary>
        private const string WEB_ERROR_INFO_TAG = "服务器繁忙，请稍候重试";

        //API Tags
        private const string API_SYNC_CUSTOMER_ASYNC_TAG = "sdp/khxx/khgl/querlistbyztzjnameorcode";
        /// <summary>
        /// The API paths are appended to AppData.BaseUrl with plain string concatenation and have
        /// no leading separator. BaseUrl must therefore end with one for the combined Uri to reach
        /// the intended path.
        /// </summary>
        private const string API_SEARCH_KJKM_ASYNC_TAG = "sap/ztkm/kjkm/export";
        private const string API_EXPORT_WLDWXX_ASYNC_TAG = "sap/ztjc/wldw/exportwldw";
        private const string API_IMPORT_WLDWXX_ASYNC_TAG = "sap/ztjc/wldw/importwldw";
        private const string API_SEARCH_GLCUST_ASYNC_TAG = "sap/ztxx/ztgl/findbykhid";
        /// <summary>
        /// Batch endpoint used by GetYwczInfo. ReceiveResponse digs into its reply for entries
        /// whose keys contain the API_SEARCH_GLCUST_ASYNC_TAG path.
        /// </summary>
        private const string API_TYYWCZ_INITIAL_ASYNC_TAG = "tyywcz";
        private const string API_IMPORT_KMYE_ASYNC_TAG = "sap/ztye/kmye/importkmye";
        private const string API_IMPORT_WLDWYE_ASYNC_TAG = "sap/ztye/kmye/importwldwye";
        private const string API_IMPORT_PZXX_ASYNC_TAG = "sap/pzxx/pzgl/import";
        private const string API_INSERT_GLCUST_ASYNC_TAG = "sap/ztkm/kjkm/insert";
        private const string API_MULTI_INSERT_GLCUST_ASYNC_TAG = "sap/ztkm/kjkm/import";
        private const string API_CHECK_PZXX_ASYNC_TAG = "sap/pzxx/qmcl/jzcl";
        private const string API_IMPORT_PJXX_ASYNC_TAG = "sap/pjxx/pjgl/import";

        #endregion

        /// <summary>
        /// Static account list shared by every instance. A successful account export reply replaces
        /// it wholesale, with yeFx already rewritten to 借 or 贷.
        /// </summary>
        public static List<SAPKmxx> SapGlaccts = new List<SAPKmxx>();

        /// <summary>
        /// Static cache of the last customer page. It is cleared at the start of customer sync,
        /// balance check and currency-account requests. It is refilled only when a sync reply
        /// succeeds and a SyncCustomerCompleted handler is attached.
        /// </summary>
        public static List<Customer> Customers = new List<Customer>();

        /// <summary>
        /// Holds data.total from the last successful sync reply, not the length of Customers.
        /// Clearing Customers does not reset it, so the two can disagree while a request is
        /// pending.
        /// </summary>
        public static int CustomersCount = 0;

        /// <summary>
        /// Carries true only when the reply's data.Msg equals the exact text checked in the
        /// GET_KMYE_ASYNC_TAG case. Any other non-empty Msg gives false.
        /// </summary>
        public event EventHandler<ServiceEventArgs<bool>> GetKmyeAsyncCompeleted;
        /// <summary>
        /// 查询科目余额判断是否大于0
        /// </summary>
        /// <param name="ztZtxxId"></param>
        /// <param name="kmId"></param>
        public void GetKmyeAsync(string ztZtxxId, string kmId)
        {

            // Empties the shared customer cache before the request is sent, so any reader of
            // Customers sees an empty list from this point on.
            Customers.Clear();

            // Each call gets its own manager, so separate calls share nothing except this service
            // object. When replies arrive, they are told apart only by TagId.
            var httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            httpClientManager.TagId = GET_KMYE_ASYNC_TAG;

            // Query-style mirror of the form values, passed to the manager and written to the log.
            // For example, ztZtxxId "A" with kmId "B" gives "&ztId=A&kmId=B". Values are inserted
            // as-is, with no encoding.
            string urlParams = "&ztId=" + ztZtxxId + "&kmId=" + kmId;

            var values = new NameValueCollection();
            values.Add("ztId", ztZtxxId);
            values.Add("kmId", kmId);

            Uri serverUrl = new Uri(AppData.BaseUrl + API_GET_KMYE_ASYNC_TAG);

            // The call returns immediately. The reply later reaches ReceiveResponse under the
            // checkkmye tag, or reaches HandleFailureResponse if the transfer itself fails.
            httpClientManager.CreateHttpClientForResponse(serverUrl, HttpClientOperation.UploadValueAsync, urlParams, values, null, true);

            Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_GET_KMYE_ASYNC_TAG + urlParams);

        }

        /// <summary>
        /// Asks for the currency accounts of an account set, filtered by isNative and keyWord. The
        /// result is delivered through GetCurrencyAccountsCompeleted. Like GetKmyeAsync, it also
        /// clears the shared customer cache first.
        /// </summary>
        public void GetCurrencyAccountsAsync(string ztZtxxId, string isNative, string keyWord)
        {

            Customers.Clear();

            var httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            httpClientManager.TagId = GET_CURRENCYACCOUNTS_ASYNC_TAG;

            // A null or empty keyWord still adds the key with an empty value. For example,
            // ztZtxxId "Z", isNative "1" and keyWord null give "&ztZtxxId=Z&isNative=1&keyWord=".
            string urlParams = "&ztZtxxId=" + ztZtxxId + "&isNative=" + isNative + "&keyWord=" + keyWord;

            var values = new NameValueCollection();
            values.Add("ztZtxxId", ztZtxxId);
            values.Add("isNative", isNative);
            values.Add("keyWord", keyWord);

            Uri serverUrl = new Uri(AppData.BaseUrl + API_GET_CURRENCYACCOUNTS_ASYNC_TAG);

            httpClientManager.CreateHttpClientForResponse(serverUrl, HttpClientOperation.UploadValueAsync, urlParams, values, null, true);

            Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_GET_CURRENCYACCOUNTS_ASYNC_TAG + urlParams);

        }

        /// <summary>
        /// Shared failure channel for every request type, carrying a message ready for display. The
        /// completion events below are raised only from ReceiveResponse.
        /// </summary>
        public event EventHandler<ServiceEventArgs<string>> WebErrorOccurred;
        public event EventHandler<ServiceEventArgs<List<Customer>>> SyncCustomerCompleted;
        public event EventHandler<ServiceEventArgs<List<SAPKmxx>>> SearchGLAcctComplete;
        public event EventHandler<ServiceEventArgs<List<SAPWldw>>> SearchGLCustComplete;
        public event EventHandler<ServiceEventArgs<bool>> ImportGLCustComplete;
        public event EventHandler<ServiceEventArgs<Tuple<bool, string>>> ImportKmyeComplete;
        public event EventHandler<ServiceEventArgs<bool>> ImportWldwyeComplete;
        public event EventHandler<ServiceEventArgs<PzImportResponse>> ImportPzxxComplete;
        public event EventHandler<ServiceEventArgs<ResponseBase>> InsertKjkmComplete;
        public event EventHandler<ServiceEventArgs<ResponseBase>> MultiInsertKjkmComplete;
        public event EventHandler<ServiceEventArgs<Ztinfo>> SearchGetZtInfoComplete;
        public event EventHandler<ServiceEventArgs<List<Ztinfo>>> GetYwczInfoCompltete;
        public event EventHandler<ServiceEventArgs<CheckOutResponse>> CheckOutCompeleted;
        public event EventHandler<ServiceEventArgs<WlhsBbResponse>> GetCurrencyAccountsCompeleted;
        public event EventHandler<ServiceEventArgs<ResponseBase>> ImportPjxxCompeleted;
        /// <summary>
        /// Handles every reply that comes back through IHttpClientDelegate. It picks a case by
        /// tagId, deserializes receivedData into that case's response type and checks it. It then
        /// raises the completion event or calls FailureResponse. The first group of cases requires
        /// success == true. The import, insert, checkout, currency and balance cases only require a
        /// non-empty message and leave the success flag for the handler to judge. paramId is never
        /// read.
        /// </summary>
        public void ReceiveResponse(string receivedData, string tagId, List<string> paramId)
        {
            switch (tagId)
            {
                case SYNC_CUSTOMER_ASYNC_TAG:
                    var getCustomerResponse = JsonSerializer.Deserialize<SyncCustomerResponse>(receivedData);

                    // Having a subscriber is part of the success condition. With no
                    // SyncCustomerCompleted handler attached, local storage is not touched and the
                    // reply goes to FailureResponse even when the server reported success.
                    if (getCustomerResponse != null && getCustomerResponse.success == true && getCustomerResponse.data != null && getCustomerResponse.data.list != null && SyncCustomerCompleted != null)
                    {
                        foreach (var customer in getCustomerResponse.data.list)
                        {
                            // Looks up each server customer by id in local SQLite storage to
                            // choose between insert and update. A new storage instance is created
                            // for every customer in the list.
                            var cust = Repositories.DALSQLiteFactory.Instance.CreateCustomerStorageInstance().GetCustomerByID(customer.id);
                            if (cust == null)
                            {
                                // A customer not yet stored locally is saved exactly as the server
                                // sent it, so its local state flags start with whatever values the
                                // server object carries.
                                new CustomerInfoService().Create(customer);
                            }
                            else
                            {
                                //更新本地客户状态
                                customer.IsApplyByNetwork = cust.IsApplyByNetwork;
                                // For customers already stored, the locally tracked flags override
                                // the server copy. Copying them into the server object means the
                                // list cached in Customers and passed to subscribers shows the
                                // local states, not the server's.
                                customer.KhxxState = cust.KhxxState;
                                customer.QcyeState = cust.QcyeState;
                                customer.JxfpState = cust.JxfpState;
                                customer.XxfpState = cust.XxfpState;
                                customer.SbState = cust.SbState;

                                // Only the name travels from server to local record. All other
                                // stored fields of the local customer stay as they were when
                                // Update writes it back.
                                cust.name = customer.name;
                                //更新本地客户状态
                                new CustomerInfoService().Update(cust);
                            }
                        }

                        // Customers now points at the very list object that is passed to
                        // subscribers. A handler that changes that list therefore also changes the
                        // static cache.
                        Customers = getCustomerResponse.data.list;
                        CustomersCount = getCustomerResponse.data.total;
                        SyncCustomerCompleted(this, new ServiceEventArgs<List<Customer>>(getCustomerResponse.data.list));
                    }
                    else
                    {
                        Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_SYNC_CUSTOMER_ASYNC_TAG + receivedData);
                        FailureResponse(getCustomerResponse, tagId);
                    }

                    break;

                // For example, an item with yeFx "1" arrives at subscribers as 借, and an item with
                // yeFx "0" arrives as 贷.
                case EXPORT_ACCT_ASYNC_TAG: //查找回来的科目List
                    var getSearchResponse = JsonSerializer.Deserialize<KmxxResponse>(receivedData);

                    // An empty data list counts as failure here. Callers then receive
                    // WebErrorOccurred instead of SearchGLAcctComplete with zero items.
                    if (getSearchResponse != null && getSearchResponse.success == true && getSearchResponse.data != null && getSearchResponse.data.Count > 0)
                    {
                        foreach (SAPKmxx kmxx in getSearchResponse.data)
                        {
                            // Only "1" maps to 借; every other value, including null, maps to 贷.
                            // InsertKjkm and MultiInsertKjkms apply the reverse mapping: 借 becomes
                            // "1" and anything else becomes "0".
                            if (kmxx.yeFx == "1")
                            {
                                kmxx.yeFx = "借";
                            }
                            else
                            {
                                kmxx.yeFx = "贷";
                            }
                        }

                        // The static cache is replaced before the event is raised, so handlers can
                        // read SapGlaccts directly. Unlike most cases, having no subscriber is not
                        // a failure here: the cache is still updated.
                        SapGlaccts = getSearchResponse.data;
                        if (SearchGLAcctComplete != null)
                        {
                            SearchGLAcctComplete(this, new ServiceEventArgs<List<SAPKmxx>>(SapGlaccts));
                        }

                    }
                    else
                    {
                        Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_SEARCH_ACCT_ASYNC_TAG + receivedData);
                        FailureResponse(getSearchResponse, tagId);
                    }


                    break;
                case EXPORT_GLCUST_ASYNC_TAG:
                    var getWldwResponse = JsonSerializer.Deserialize<WldwResponse>(receivedData);
                    // Success requires server success, non-null data, an attached handler and at
                    // least one item. If any of these is missing, the reply is logged and passed
                    // to FailureResponse.
                    if (getWldwResponse != null && getWldwResponse.success == true && getWldwResponse.data != null && SearchGLCustComplete != null && getWldwResponse.data.Count > 0)
                    {
                        SearchGLCustComplete(this, new ServiceEventArgs<List<SAPWldw>>(getWldwResponse.data));

                    }
                    else
                    {
                        Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_EXPORT_GLCUST_ASYNC_TAG + receivedData);
                        FailureResponse(getWldwResponse, tagId);
                    }

                    break;

                case IMPORT_GLCUST_ASYNC_TAG:
                    // Logs the raw reply before parsing, so both successful and failed imports
                    // show up in the debug log.
                    Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_IMPORT_GLCUST_ASYNC_TAG + receivedData);
                    var importWldwResponse = JsonSerializer.Deserialize<ResponseBase>(receivedData);
                    if (importWldwResponse != null && importWldwResponse.success == true && ImportGLCustComplete != null)
                    {
                        // The payload is the success flag, which is always true at this point
                        // because the condition above already required it.
                        ImportGLCustComplete(this, new ServiceEventArgs<bool>(importWldwResponse.success));
                    }
                    else
                    {
                        FailureResponse(importWldwResponse, tagId);
                    }

                    break;

                case SEARCH_GLCUST_ASYNC_TAG:
                    var getZtInfoResponse = JsonSerializer.Deserialize<ZtInfoResponse>(receivedData);
                    // Success needs the success flag and data. The subscriber check also controls
                    // whether anything is raised at all.
                    if (getZtInfoResponse != null && getZtInfoResponse.success == true && getZtInfoResponse.data != null && SearchGetZtInfoComplete != null)
                    {
                        // ToZtinfo rewrites fields of the response object in place before it is
                        // passed on.
                        var ztInfo = ToZtinfo(getZtInfoResponse);
                        SearchGetZtInfoComplete(this, new ServiceEventArgs<Ztinfo>(ztInfo));
                    }
                    else
                    {
                        Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_SEARCH_GLCUST_ASYNC_TAG + receivedData);
                        // Failures in this case are not reported through WebErrorOccurred.
                        // Instead, subscribers receive a null Ztinfo and must check for it.
                        if (SearchGetZtInfoComplete != null)
                        {
                            SearchGetZtInfoComplete(this, new ServiceEventArgs<Ztinfo>(null));
                        }
                    }

                    break;

                case TYYWCZ_INITIAL_ASYNC_TAG:
                    List<Ztinfo> ztInfoList = new List<Ztinfo>();
                    // ToDictionary yields nested dictionaries. The value under each top-level key
                    // containing "data" is cast to Dictionary<string, object>. If that value is
                    // anything else, the cast throws InvalidCastException, which this method does
                    // not catch.
                    var dictionary = JsonSerializer.ToDictionary(receivedData);
                    if (dictionary != null && GetYwczInfoCompltete != null)
                    {
                        foreach (KeyValuePair<string, object> topEntry in dictionary)
                        {
                            // Uses Contains rather than equality, so every top-level key that
                            // includes "data" as a substring is searched.
                            if (topEntry.Key.Contains("data"))
                            {
                                //第二层
                                var dataDictionary = (Dictionary<string, object>)topEntry.Value;
                                foreach (KeyValuePair<string, object> dataEntry in dataDictionary)
                                {
                                    // Matches inner keys that contain the
                                    // API_SEARCH_GLCUST_ASYNC_TAG path, which is the url
                                    // GetYwczInfo stamps on each item. Each match is serialized
                                    // again and parsed as a ZtInfoResponse, the same shape as a
                                    // single SearchGetZTInfo reply.
                                    if (dataEntry.Key.Contains(API_SEARCH_GLCUST_ASYNC_TAG))
                                    {
                                        //获取公司列表
                                        var subResult = (Dictionary<string, object>)dataEntry.Value;
                                        var getZtInfoResp = JsonSerializer.Deserialize<ZtInfoResponse>(JsonSerializer.SerializeDic(subResult));
                                        // Sub-results that fail are skipped without logging. The
                                        // list holds only the successful ones, in dictionary
                                        // iteration order.
                                        if (getZtInfoResp != null && getZtInfoResp.success == true && getZtInfoResp.data != null)
                                        {
                                            var ztInfo = ToZtinfo(getZtInfoResp);
                                            ztInfoList.Add(ztInfo);
                                        }
                                    }
                                }
                            }
                        }

                        // Raised whenever the outer parse succeeded and a handler is attached,
                        // even if every sub-result failed and the list is empty.
                        GetYwczInfoCompltete(this, new ServiceEventArgs<List<Ztinfo>>(ztInfoList));
                    }
                    else
                    {
                        Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_TYYWCZ_INITIAL_ASYNC_TAG + receivedData);
                        
                        // This failure path skips FailureResponse, so there is no error-code
                        // lookup and the fixed busy message is always sent.
                        if (WebErrorOccurred != null)
                        {
                            Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + tagId + WEB_ERROR_INFO_TAG);
                            WebErrorOccurred(this, new ServiceEventArgs<string>(WEB_ERROR_INFO_TAG));
                        }

                    }

                    break;

                case IMPORT_KMYE_ASYNC_TAG:
                    Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_IMPORT_KMYE_ASYNC_TAG + receivedData);

                    var kmyeResponse = JsonSerializer.Deserialize<ResponseBase>(receivedData);
                    // Here success means a non-empty message. The server's success flag and
                    // message are passed on together as a Tuple. For example, success false with
                    // message "x" raises ImportKmyeComplete with (false, "x"), not
                    // WebErrorOccurred.
                    if (kmyeResponse != null && !string.IsNullOrEmpty(kmyeResponse.message) && ImportKmyeComplete != null)
                    {
                        ImportKmyeComplete(this, new ServiceEventArgs<Tuple<bool, string>>(Tuple.Create<bool, string>(kmyeResponse.success, kmyeResponse.message)));
                    }
                    else
                    {
                        FailureResponse(kmyeResponse, tagId);
                    }

                    break;

                case IMPORT_WLDWYE_ASYNC_TAG:
                    Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_IMPORT_WLDWYE_ASYNC_TAG + receivedData);
                    var wldwyeResponse = JsonSerializer.Deserialize<ResponseBase>(receivedData);
                    if (wldwyeResponse != null && !string.IsNullOrEmpty(wldwyeResponse.message) && ImportWldwyeComplete != null)
                    {
                        // Only the success flag reaches the handler; the message checked above is
                        // not passed on.
                        ImportWldwyeComplete(this, new ServiceEventArgs<bool>(wldwyeResponse.success));
                    }
                    else
                    {
                        FailureResponse(wldwyeResponse, tagId);
                    }

                    break;

                case IMPORT_PZXX_ASYNC_TAG:
                    Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_IMPORT_PZXX_ASYNC_TAG + receivedData);
                    var pzxxResponse = JsonSerializer.Deserialize<PzImportResponse>(receivedData);
                    if (pzxxResponse != null && !string.IsNullOrEmpty(pzxxResponse.message) && ImportPzxxComplete != null)
                    {
                        // The whole PzImportResponse is passed on, so the handler reads success,
                        // message and any further fields itself.
                        ImportPzxxComplete(this, new ServiceEventArgs<PzImportResponse>(pzxxResponse));
                    }
                    else
                    {
                        FailureResponse(pzxxResponse, tagId);
                    }

                    break;

                case INSERT_GLCUST_ASYNC_TAG:
                    var insertKjkmResponse = JsonSerializer.Deserialize<ResponseBase>(receivedData);
                    if (insertKjkmResponse != null && !string.IsNullOrEmpty(insertKjkmResponse.message) && InsertKjkmComplete != null)
                    {
                        // The handler gets the full ResponseBase and decides from its success flag
                        // whether the insert worked.
                        InsertKjkmComplete(this, new ServiceEventArgs<ResponseBase>(insertKjkmResponse));
                    }
                    else
                    {
                        Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_INSERT_GLCUST_ASYNC_TAG + receivedData);
                        FailureResponse(insertKjkmResponse, tagId);
                    }

                    break;

                case MULTI_INSERT_GLCUST_ASYNC_TAG:
                    var multiInsertKjkmResponse = JsonSerializer.Deserialize<ResponseBase>(receivedData);
                    if (multiInsertKjkmResponse != null && !string.IsNullOrEmpty(multiInsertKjkmResponse.message) && MultiInsertKjkmComplete != null)
                    {
                        // As with the single insert, the full response goes to the handler
                        // whatever its success flag says.
                        MultiInsertKjkmComplete(this, new ServiceEventArgs<ResponseBase>(multiInsertKjkmResponse));
                    }
                    else
                    {
                        Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_INSERT_GLCUST_ASYNC_TAG + receivedData);
                        FailureResponse(multiInsertKjkmResponse, tagId);
                    }

                    break;

                case CHECK_PZXX_ASYNC_TAG:
                    var checkOutResponse = JsonSerializer.Deserialize<CheckOutResponse>(receivedData);
                    // CheckOutResponse is passed on whole whenever message is non-empty and a
                    // handler is attached.
                    if (checkOutResponse != null && !string.IsNullOrEmpty(checkOutResponse.message) && CheckOutCompeleted != null)
                    {
                        CheckOutCompeleted(this, new ServiceEventArgs<CheckOutResponse>(checkOutResponse));
                    }
                    else
                    {
                        Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_CHECK_PZXX_ASYNC_TAG + receivedData);
                        FailureResponse(checkOutResponse, tagId);
                    }

                    break;
                case IMPORT_PJXX_ASYNC_TAG:

                    var importPjxxResponse = JsonSerializer.Deserialize<ResponseBase>(receivedData);
                    if (importPjxxResponse != null && !string.IsNullOrEmpty(importPjxxResponse.message) && ImportPjxxCompeleted != null)
                    {
                        ImportPjxxCompeleted(this, new ServiceEventArgs<ResponseBase>(importPjxxResponse));
                    }
                    else
                    {
                        Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_IMPORT_PJXX_ASYNC_TAG + receivedData);
                        FailureResponse(importPjxxResponse, tagId);
                    }

                    break;
                case GET_CURRENCYACCOUNTS_ASYNC_TAG:
                    var currencyAccountsResponse = JsonSerializer.Deserialize<WlhsBbResponse>(receivedData);
                    // A non-empty message is enough here; the handler must inspect the
                    // WlhsBbResponse contents itself.
                    if (currencyAccountsResponse != null && !string.IsNullOrEmpty(currencyAccountsResponse.message) && GetCurrencyAccountsCompeleted != null)
                    {
                        GetCurrencyAccountsCompeleted(this, new ServiceEventArgs<WlhsBbResponse>(currencyAccountsResponse));
                    }
                    else
                    {
                        Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_GET_CURRENCYACCOUNTS_ASYNC_TAG + receivedData);
                        FailureResponse(currencyAccountsResponse, tagId);
                    }

                    break;

                case GET_KMYE_ASYNC_TAG:

                    var kmyeBalanceResponse = JsonSerializer.Deserialize<KmCsYeResponse>(receivedData);

                    // All five conditions must hold: a parsed reply, a non-empty message, an
                    // attached handler, non-null data and a non-empty data.Msg. Otherwise the
                    // reply is logged and sent to FailureResponse.
                    if (kmyeBalanceResponse != null && !string.IsNullOrEmpty(kmyeBalanceResponse.message) && GetKmyeAsyncCompeleted != null && kmyeBalanceResponse.data != null && !string.IsNullOrEmpty(kmyeBalanceResponse.data.Msg))
                    {
                        // Exact ordinal string comparison. Any other wording, including the same
                        // text with extra spaces, yields false.
                        if (kmyeBalanceResponse.data.Msg == "科目有余额")
                        {
                            GetKmyeAsyncCompeleted(this, new ServiceEventArgs<bool>(true));
                        }
                        else
                        {
                            GetKmyeAsyncCompeleted(this, new ServiceEventArgs<bool>(false));
                        }
                    }
                    else
                    {
                        Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_GET_KMYE_ASYNC_TAG + receivedData);
                        FailureResponse(kmyeBalanceResponse, tagId);
                    }

                    break;

                // A reply with an unrecognised tag is dropped with no log entry and no event.
                default:
                    break;
            }
        }
        #region Initialization & Synchronization Interface
        /// <summary>
        /// Turns a failed reply into a display message on WebErrorOccurred. If no one is subscribed
        /// to that event, nothing at all happens, not even logging.
        /// </summary>
        private void FailureResponse(ResponseBase res, string tagId)
        {
            if (WebErrorOccurred != null)
            {
                string errInfo = WEB_ERROR_INFO_TAG;

                // ContainsKey guards the indexer lookup. A null response, an empty errCode, or an
                // errCode missing from AppData.ErrorCodes all keep the default busy message. Only
                // a code present in that table replaces it with the table's text.
                if (res != null && !string.IsNullOrEmpty(res.errCode) && AppData.ErrorCodes.ContainsKey(res.errCode))
                {
                    errInfo = AppData.ErrorCodes[res.errCode];
                }

                Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + tagId + errInfo);
                WebErrorOccurred(this, new ServiceEventArgs<string>(errInfo));
            }
        }

        /// <summary>
        /// Called through IHttpClientDelegate when a request fails outright. It logs error.Message
        /// first, so error must not be null, and then raises the fixed busy message whatever the
        /// cause.
        /// </summary>
        public void HandleFailureResponse(Exception error, string tagId)
        {
            Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + tagId + error.Message);

            if (WebErrorOccurred != null)
            {
                WebErrorOccurred(this, new ServiceEventArgs<string>(WEB_ERROR_INFO_TAG));
            }
        }

        /// <summary>
        /// Requests one page of customers. The reply is merged into local storage and stored in the
        /// static Customers and CustomersCount fields by the SYNC_CUSTOMER_ASYNC_TAG case.
        /// </summary>
        public void SyncCustomerAsync(int pageIndex, int pageSize)
        {
            Customers.Clear();

            var httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            httpClientManager.TagId = SYNC_CUSTOMER_ASYNC_TAG;

            // For example, pageIndex 1 and pageSize 20 give "&pageIndex=1&pageSize=20", and the
            // same numbers are added as strings to values.
            string urlParams = "&pageIndex=" + pageIndex + "&pageSize=" + pageSize;

            var values = new NameValueCollection();
            values.Add("pageIndex", pageIndex.ToString());
            values.Add("pageSize", pageSize.ToString());

            Uri serverUrl = new Uri(AppData.BaseUrl + API_SYNC_CUSTOMER_ASYNC_TAG);

            httpClientManager.CreateHttpClientForResponse(serverUrl, HttpClientOperation.UploadValueAsync, urlParams, values, null, true);

            Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_SYNC_CUSTOMER_ASYNC_TAG + urlParams);
        }

        /// <summary>
        /// Same request with an added nameOrCode filter. Both overloads use the same tag, so their
        /// replies go through the same merge and overwrite the same static cache. A null nameOrCode
        /// concatenates as an empty string in urlParams.
        /// </summary>
        public void SyncCustomerAsync(int pageIndex, int pageSize, string nameOrCode)
        {
            Customers.Clear();
            var httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            httpClientManager.TagId = SYNC_CUSTOMER_ASYNC_TAG;

            string urlParams = "&pageIndex=" + pageIndex + "&pageSize=" + pageSize + "&nameOrCode=" + nameOrCode;
            var values = new NameValueCollection();
            values.Add("pageIndex", pageIndex.ToString());
            values.Add("pageSize", pageSize.ToString());
            values.Add("nameOrCode",nameOrCode);

            Uri serverUrl = new Uri(AppData.BaseUrl + API_SYNC_CUSTOMER_ASYNC_TAG);

            httpClientManager.CreateHttpClientForResponse(serverUrl, HttpClientOperation.UploadValueAsync, urlParams, values, null, true);

            Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_SYNC_CUSTOMER_ASYNC_TAG + urlParams);
        }

        /// <summary>
        /// Requests the account list for a customer id. A successful reply replaces SapGlaccts and
        /// raises SearchGLAcctComplete.
        /// </summary>
        public void SearchAcctAync(string customerId)
        {
            var httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            httpClientManager.TagId = EXPORT_ACCT_ASYNC_TAG;

            //拼接URL地址的请求字符串
            string urlParams = "khId=" + customerId;
            var values = new NameValueCollection();
            values.Add("khId", customerId);

            Uri serverUrl = new Uri(AppData.BaseUrl + API_SEARCH_KJKM_ASYNC_TAG);

            httpClientManager.CreateHttpClientForResponse(serverUrl, HttpClientOperation.UploadValueAsync, urlParams, values, null, true);

            Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_SEARCH_ACCT_ASYNC_TAG + urlParams);

        }

        /// <summary>
        /// Requests the list of related units for a customer id. An empty result is reported as a
        /// failure, not as an empty list.
        /// </summary>
        public void SearchGLCustAnyc(string customerId)
        {
            var httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            httpClientManager.TagId = EXPORT_GLCUST_ASYNC_TAG;

            //拼接URL地址的请求字符串
            string urlParams = "khId=" + customerId;
            var values = new NameValueCollection();
            values.Add("khId", customerId);

            Uri serverUrl = new Uri(AppData.BaseUrl + API_EXPORT_WLDWXX_ASYNC_TAG);
            httpClientManager.CreateHttpClientForResponse(serverUrl, HttpClientOperation.UploadValueAsync, urlParams, values, null, true);

            Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_EXPORT_GLCUST_ASYNC_TAG + urlParams);

        }

        /// <summary>
        /// Sends a list of related units for a customer. czdm is sent unchanged as an operation
        /// code, and the reply goes to ImportGLCustComplete.
        /// </summary>
        public void ImportGLCustAnyc(string customerId, List<SAPWldw> wldw, int czdm)
        {
            var httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            httpClientManager.TagId = IMPORT_GLCUST_ASYNC_TAG; //ImportWldw

            //拼接URL地址的请求字符串
            string urlParams = "khId=" + customerId + "&czdm=" + czdm + "&wldwList=";

            // The logged urlParams leaves wldwList empty when the list is null or has no items.
            // The value actually sent is always JsonSerializer.Serialize(wldw), so for such input
            // the log and the request can differ.
            if (wldw != null && wldw.Count > 0)
            {
                urlParams += JsonSerializer.Serialize(wldw);
            }

            var values = new NameValueCollection();
            values.Add("khId", customerId);
            values.Add("czdm", czdm.ToString());
            values.Add("wldwList", JsonSerializer.Serialize(wldw));


            Uri serverUrl = new Uri(AppData.BaseUrl + API_IMPORT_WLDWXX_ASYNC_TAG);
            httpClientManager.CreateHttpClientForResponse(serverUrl, HttpClientOperation.UploadValueAsync, urlParams, values, null, true);

            Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_IMPORT_GLCUST_ASYNC_TAG + urlParams);

        }

        /// <summary>
        /// Fetches the account-set info for one customer. ToZtinfo converts the reply before
        /// SearchGetZtInfoComplete is raised.
        /// </summary>
        public void SearchGetZTInfo(string customerId)
        {
            var httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            httpClientManager.TagId = SEARCH_GLCUST_ASYNC_TAG;

            //拼接URL地址的请求字符串
            string urlParams = "khId=" + customerId;
            var values = new NameValueCollection();
            values.Add("khId", customerId);

            Uri serverUrl = new Uri(AppData.BaseUrl + API_SEARCH_GLCUST_ASYNC_TAG);
            httpClientManager.CreateHttpClientForResponse(serverUrl, HttpClientOperation.UploadValueAsync, urlParams, values, null, true);

            Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_SEARCH_GLCUST_ASYNC_TAG + urlParams);

        }

        /// <summary>
        /// Sends several calls as one batch to the tyywcz endpoint. ReceiveResponse collects every
        /// successful sub-result into a List&lt;Ztinfo&gt;.
        /// </summary>
        public void GetYwczInfo(List<Ywcz> ywczs)
        {
            var httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            httpClientManager.TagId = TYYWCZ_INITIAL_ASYNC_TAG;

            //拼接URL地址的请求字符串
            string urlParams = "list=";

            if (ywczs != null && ywczs.Count > 0)
            {
                // Changes the caller's own Ywcz objects: any url they held is replaced with the
                // API_SEARCH_GLCUST_ASYNC_TAG path. ReceiveResponse relies on that path when it
                // picks out results from the batch reply.
                foreach (var ywcz in ywczs)
                {
                    ywcz.url = API_SEARCH_GLCUST_ASYNC_TAG;
                }

                urlParams += JsonSerializer.Serialize(ywczs);
            }

            var values = new NameValueCollection();
            values.Add("list", JsonSerializer.Serialize(ywczs));

            Uri serverUrl = new Uri(AppData.BaseUrl + API_TYYWCZ_INITIAL_ASYNC_TAG);
            httpClientManager.CreateHttpClientForResponse(serverUrl, HttpClientOperation.UploadValueAsync, urlParams, values, null, true);

            Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_TYYWCZ_INITIAL_ASYNC_TAG + urlParams);
        }

        /// <summary>
        /// Uploads opening balances for an account set. The reply raises ImportKmyeComplete with
        /// the server's success flag and message.
        /// </summary>
        public void ImportKmyeAsnyc(string ztId, List<Kmye> kmye)
        {
            var httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            httpClientManager.TagId = IMPORT_KMYE_ASYNC_TAG;

            //拼接URL地址的请求字符串
            string urlParams = "ztZtxxId=" + ztId + "&kmyeList=";

            if (kmye != null && kmye.Count > 0)
            {
                //kmyeList=[{}]
                urlParams += JsonSerializer.Serialize(kmye);
            }
            else
            {
                // Only the logged string shows "[]" for a null or empty list. The value sent still
                // comes from serializing kmye directly.
                urlParams += "[]";
            }

            var values = new NameValueCollection();
            values.Add("ztZtxxId", ztId);
            values.Add("kmyeList", JsonSerializer.Serialize(kmye));


            Uri serverUrl = new Uri(AppData.BaseUrl + API_IMPORT_KMYE_ASYNC_TAG);

            httpClientManager.CreateHttpClientForResponse(serverUrl, HttpClientOperation.UploadValueAsync, urlParams, values, null, true);

            Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_IMPORT_KMYE_ASYNC_TAG + urlParams);
        }

        /// <summary>
        /// Uploads balances of related units for an account set. Handlers receive just the success
        /// flag.
        /// </summary>
        public void ImportWldwyeAsnyc(string ztId, List<Wldwye> wldwye)
        {
            var httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            httpClientManager.TagId = IMPORT_WLDWYE_ASYNC_TAG;

            //拼接URL地址的请求字符串
            string urlParams = "ztZtxxId=" + ztId + "&wldwyeList=";
            // As with the other list uploads, the logged list is empty for null or empty input,
            // while the sent value is always the serialized list.
            if (wldwye != null && wldwye.Count > 0)
            {
                urlParams += JsonSerializer.Serialize(wldwye);
            }

            var values = new NameValueCollection();
            values.Add("ztZtxxId", ztId);
            values.Add("wldwyeList", JsonSerializer.Serialize(wldwye));


            Uri serverUrl = new Uri(AppData.BaseUrl + API_IMPORT_WLDWYE_ASYNC_TAG);
            httpClientManager.CreateHttpClientForResponse(serverUrl, HttpClientOperation.UploadValueAsync, urlParams, values, null, true);

            Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_IMPORT_WLDWYE_ASYNC_TAG + urlParams);
        }

        /// <summary>
        /// Uploads vouchers for a customer. listPzxx must not be null, because Max and Min are
        /// evaluated on it directly. Max and Min are each computed twice, once for the log string
        /// and once for the values.
        /// </summary>
        public void ImportPzxxAnyc(string customerId, List<Pzxx> listPzxx, bool isFirstImport, string financeVersion, string initVersion)
        {
            var httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            httpClientManager.TagId = IMPORT_PZXX_ASYNC_TAG;

            //拼接URL地址的请求字符串
            string urlParams = string.Empty;
            NameValueCollection values = new NameValueCollection();
            // czdm is 1 when isFirstImport is true and 2 otherwise; no other value is ever sent.
            if (isFirstImport)
            {
                urlParams += "czdm=" + 1 + "&";
                values.Add("czdm", "1");
            }
            else
            {
                urlParams += "czdm=" + 2 + "&";
                values.Add("czdm", "2");
            }

            // kjQj values are strings, since NameValueCollection.Add takes strings, so Max and Min
            // compare them as text. For example, "3" beats "11". Values of equal width order the
            // same as their numbers.
            urlParams += "khId=" + customerId
                        + "&maxKjQj=" + listPzxx.Max(s => s.kjQj)
                        + "&minKjQj=" + listPzxx.Min(s => s.kjQj)
                        + "&financeVersion=" + financeVersion
                        + "&initVersion=" + initVersion
                        + "&pzxxList="
                        ;
            urlParams += JsonSerializer.Serialize(listPzxx);

            values.Add("khId", customerId);
            values.Add("maxKjQj", listPzxx.Max(s => s.kjQj));
            values.Add("minKjQj", listPzxx.Min(s => s.kjQj));
            values.Add("financeVersion", financeVersion);
            values.Add("initVersion", initVersion);
            values.Add("pzxxList", JsonSerializer.Serialize(listPzxx));

            Uri serverUrl = new Uri(AppData.BaseUrl + API_IMPORT_PZXX_ASYNC_TAG);
            httpClientManager.CreateHttpClientForResponse(serverUrl, HttpClientOperation.UploadValueAsync, urlParams, values, null, true);
            Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_IMPORT_PZXX_ASYNC_TAG + urlParams);

        }

        /// <summary>
        /// Builds a KjkmRequest for one new account under kmxx. The selected account's id becomes
        /// parentId, and the request carries ztxxId itself. The reply goes to InsertKjkmComplete.
        /// </summary>
        public void InsertKjkm(string ztxxId, SAPKmxx kmxx)
        {
            var request = new KjkmRequest();
            request.parentId = kmxx.id;
            request.kmMc = kmxx.kmMc;



            // Reverses the 借/贷 mapping applied when accounts are exported: 借 becomes "1", and
            // anything else, including null, becomes "0".
            if (kmxx.yeFx == "借")
            {
                request.yeFx = "1";
            }
            else
            {
                request.yeFx = "0";
            }

            request.wldwLx = kmxx.wldwKind;

            request.ztZtxxId = ztxxId;

            var httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            httpClientManager.TagId = INSERT_GLCUST_ASYNC_TAG;

            //拼接URL地址的请求字符串
            string urlParams = "kjkm=";

            // request was created above, so this test is always true and the JSON is always added
            // to urlParams.
            if (request != null)
            {
                urlParams += JsonSerializer.Serialize(request);
            }
            Uri serverUrl = new Uri(AppData.BaseUrl + API_INSERT_GLCUST_ASYNC_TAG);
            var values = new NameValueCollection();
            values.Add("kjkm", JsonSerializer.Serialize(request));
            httpClientManager.CreateHttpClientForResponse(serverUrl, HttpClientOperation.UploadValueAsync, urlParams, values, null, true);

            Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_INSERT_GLCUST_ASYNC_TAG + urlParams);
        }

        /// <summary>
        /// Builds one KjkmRequest per item using the same field mapping as InsertKjkm. kmxxs must
        /// not be null, since foreach dereferences it. ztxxId is not set on each request; it is
        /// sent once as the separate ztZtxxId value. An empty input sends an empty kjkmList.
        /// </summary>
        public void MultiInsertKjkms(string ztxxId, List<SAPKmxx> kmxxs)
        {
            var listRequest = new List<KjkmRequest>();

            KjkmRequest request;
            foreach (SAPKmxx kmxx in kmxxs)
            {
                request = new KjkmRequest();
                request.parentId = kmxx.id;
                request.kmMc = kmxx.kmMc;

                if (kmxx.yeFx == "借")
                {
                    request.yeFx = "1";
                }
                else
                {
                    request.yeFx = "0";
                }

                request.wldwLx = kmxx.wldwKind;

                listRequest.Add(request);
            }

            var httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            httpClientManager.TagId = MULTI_INSERT_GLCUST_ASYNC_TAG;

            //拼接URL地址的请求字符串
            string urlParams = "ztZtxxId=" + ztxxId + "&kjkmList=";

            if (listRequest != null)
            {
                urlParams += JsonSerializer.Serialize(listRequest);
            }
            Uri serverUrl = new Uri(AppData.BaseUrl + API_MULTI_INSERT_GLCUST_ASYNC_TAG);
            var values = new NameValueCollection();
            values.Add("ztZtxxId", ztxxId);
            values.Add("kjkmList", JsonSerializer.Serialize(listRequest));
            httpClientManager.CreateHttpClientForResponse(serverUrl, HttpClientOperation.UploadValueAsync, urlParams, values, null, true);

            Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_MULTI_INSERT_GLCUST_ASYNC_TAG + urlParams);
        }

        /// <summary>
        /// Sends the close request for one period. zt and kjqj are passed unchanged, the form key
        /// is spelled kjQj, and the reply goes to CheckOutCompeleted whenever its message is
        /// non-empty.
        /// </summary>
        public void Checkout(string ztZtxxId, string zt, string kjqj)
        {
            var httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            httpClientManager.TagId = CHECK_PZXX_ASYNC_TAG;

            //拼接URL地址的请求字符串
            string urlParams = "ztZtxxId=" + ztZtxxId + "&zt=" + zt + "&kjQj=" + kjqj;

            Uri serverUrl = new Uri(AppData.BaseUrl + API_CHECK_PZXX_ASYNC_TAG);
            var values = new NameValueCollection();
            values.Add("ztZtxxId", ztZtxxId);
            values.Add("zt", zt);
            values.Add("kjQj", kjqj);
            httpClientManager.CreateHttpClientForResponse(serverUrl, HttpClientOperation.UploadValueAsync, urlParams, values, null, true);

            Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_CHECK_PZXX_ASYNC_TAG + urlParams);
        }

        /// <summary>
        /// Uploads a pjxx list with no account-set or customer id. The handler receives the full
        /// ResponseBase.
        /// </summary>
        public void AsyncImportPjxx(List<Pjxxye> pjxxyes)
        {
            var httpClientManager = new HttpClientManager();
            httpClientManager.HttpClientDelegate = this;
            httpClientManager.TagId = IMPORT_PJXX_ASYNC_TAG;

            //拼接URL地址的请求字符串
            string urlParams = "pjxxList=";

            if (pjxxyes != null)
            {
                urlParams += JsonSerializer.Serialize(pjxxyes);
            }
            Uri serverUrl = new Uri(AppData.BaseUrl + API_IMPORT_PJXX_ASYNC_TAG);
            var values = new NameValueCollection();
            values.Add("pjxxList", JsonSerializer.Serialize(pjxxyes));
            httpClientManager.CreateHttpClientForResponse(serverUrl, HttpClientOperation.UploadValueAsync, urlParams, values, null, true);

            Logger.WriteLog(LogLevel.DEBUG, LOG_FORMAT_TAG + LOG_IMPORT_PJXX_ASYNC_TAG + urlParams);
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Rewrites fields of ztInfoResponse.data in place and returns that same object, not a
        /// copy. Call it only once per response: on a second pass the already translated kjzdCode
        /// would match neither code and would fall to 企业会计准则.
        /// </summary>
        private Ztinfo ToZtinfo(ZtInfoResponse ztInfoResponse)
        {
            //xqykjzz:小企业会计准则，qykjzd:企业会计制度，其他:企业会计准则
            if (ztInfoResponse.data.kjzdCode == "xqykjzz")
            {
                ztInfoResponse.data.kjzdCode = "小企业会计准则";
            }
            else
                if (ztInfoResponse.data.kjzdCode == "qykjzd")
                {
                    ztInfoResponse.data.kjzdCode = "企业会计制度";
                }
                else
                {
                    // Any other code lands here, including null and an already translated label.
                    ztInfoResponse.data.kjzdCode = "企业会计准则";
                }

            //是否同步.tbZt=0表示未同步，非0表示同步
            if (ztInfoResponse.data.tbZt == 0)
            {
                // Only tbZt 0 means not synced and IsIncrement false. Every other value, such as 1
                // or -1, gives 已同步 and IsIncrement true.
                ztInfoResponse.data.isSync = "未同步";
                ztInfoResponse.data.IsIncrement = false;
            }
            else
            {
                ztInfoResponse.data.isSync = "已同步";
                ztInfoResponse.data.IsIncrement = true;
            }
            //判断是否可以期初建账
            //当会计账套开始年月和当前年月一致时可以进行期初建账操作。
            if (ztInfoResponse.data.startYear == ztInfoResponse.data.currYear && ztInfoResponse.data.startMonth == ztInfoResponse.data.currMonth)
            {
                // Both year and month must match. For example, equal years with startMonth 3 and
                // currMonth 3 give true, while currMonth 4 gives false.
                ztInfoResponse.data.IsCheckout = true;
            }
            else
            {
                ztInfoResponse.data.IsCheckout = false;
            }
            // Returns the object still referenced by ztInfoResponse.data, so later changes to
            // either one are visible through the other.
            return ztInfoResponse.data;
        }

        #endregion

        
    }
}
