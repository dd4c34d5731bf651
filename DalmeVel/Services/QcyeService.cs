/*
 * Calls four server endpoints for balance data. Each public Async method builds its own
 * HttpClientManager, sets itself as the delegate and a tag, and starts the request. The reply
 * comes back through ReceiveResponse, which switches on that tag, deserializes the JSON into the
 * matching response type and raises the matching Completed event. Bad replies go through
 * FailureResponse and transport errors through HandleFailureResponse, and both surface as
 * WebErrorOccurred. The Szlb list is cached in a static field shared by every instance, while the
 * Swlb list is cached per instance, and an import also writes the sync outcome onto the stored
 * customer.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Windows;
using System.Collections.Specialized;
using DalmeVel.Models;
using DalmeVel.Services.Models;
using DalmeVel.Communication;
using DalmeVel.Utilities;
using DalmeVel.Services;

namespace DalmeVel.Services
{
    public class QcyeService : IHttpClientDelegate
    {
        #region Private Fields

        /// <summary>
        /// Every log line starts with this prefix, followed by a per-call tag and then the raw
        /// payload or message.
        /// </summary>
        private const string LOG_FORMAT_TAG = "DalmeVel.Services,QcyeService,";
        private const string LOG_IMPORT_ASYNC_CSYE_TAG = " ImportAsync + stp/sbxx/csye/importsbcsye ";
        private const string LOG_GET_CSYE_SBXM_ASYNC_TAG = " GetSbcsyeXmAsync + stp/sbxx/csye/listsbcsyexm ";
        private const string LOG_GET_CSYE_SBLB_YE_ASYNC_TAG = " GetSbcsyeswLbAsync + stp/sbxx/csye/listsbcsyeswlb ";
        private const string LOG_GET_CSYE_SWLB_YE_ASYNC_TAG = " GetSbcsyeswLbYeAsync + stp/sbxx/csye/listsbcsyeswlbye ";

        /// <summary>
        /// These values serve both as TagId on the manager and as the switch keys in
        /// ReceiveResponse, so a request and its reply branch must use the same constant.
        /// </summary>
        private const string IMPORT_ASYNC_CSYE_TAG = "ImportAsync";
        private const string GET_CSYE_SBXM_ASYNC_TAG = "GetSbcsyeXmAsync";
        private const string GET_CSYE_SBLB_YE_ASYNC_TAG = "GetSbcsyeswLbAsync";
        private const string GET_CSYE_SWLB_YE_ASYNC_TAG = "GetSbcsyeswLbYeAsync";

        /// <summary>
        /// Generic user-facing message, used whenever no errCode maps to a text in
        /// AppData.ErrorCodes.
        /// </summary>
        private const string WEB_ERROR_INFO_TAG = "服务器繁忙，请稍候重试";

        /// <summary>
        /// Paths are appended to AppData.BaseUrl by plain string concatenation, so the base must
        /// end with a slash for the joined URI to be right.
        /// </summary>
        private const string API_IMPORT_ASYNC_CSYE_TAG = "stp/sbxx/csye/importsbcsye";
        private const string API_GET_CSYE_SBXM_ASYNC_TAG = "stp/sbxx/csye/listsbcsyexm";
        private const string API_GET_CSYE_SBLB_YE_ASYNC_TAG = "stp/sbxx/csye/listsbcsyeswlb";
        private const string API_GET_CSYE_SWLB_YE_ASYNC_TAG = "stp/sbxx/csye/listsbcsyeswlbye";

        #endregion Private Fields

        #region Events

        /// <summary>
        /// Carries a display message for a failed reply or a transport error; with no subscriber,
        /// transport errors are still logged but bad replies are not.
        /// </summary>
        public event EventHandler<ServiceEventArgs<string>> WebErrorOccurred = null;
        /// <summary>
        /// Each Completed event is raised only if it has a subscriber when the reply arrives;
        /// otherwise ReceiveResponse sends even a successful reply down the failure path.
        /// </summary>
        public event EventHandler<ServiceEventArgs<bool>> ImportCompleted = null;
        public event EventHandler<ServiceEventArgs<List<Szlb>>> GetSbcsyeXmCompleted = null;
        public event EventHandler<ServiceEventArgs<List<Swlb>>> GetSbcsyeswLbCompleted = null;
        public event EventHandler<ServiceEventArgs<List<Swlbye>>> GetSbcsyeswLbYeCompleted = null;

        #endregion Events

        #region Fields

        /// <summary>
        /// Static, so it is shared by every QcyeService instance; it is filled by a successful item
        /// reply and never cleared in this class.
        /// </summary>
        private static List<Szlb> szlb;
        /// <summary>
        /// Per instance, and replaced by each successful GetSbcsyeswLbAsync reply.
        /// </summary>
        private List<Swlb> swlb;
        /// <summary>
        /// Compares hc as integers, so "2" sorts before "10", which string order would reverse; a
        /// null hc counts as 0 and non-numeric text throws.
        /// </summary>
        private static Comparison<Swlbye> swlbyeComparison = delegate(Swlbye x, Swlbye y)
        {
            return Convert.ToInt32(x.hc) - Convert.ToInt32(y.hc);
        };
        #endregion Fields

        #region Properties

        public static List<Szlb> Szlb { get { return szlb; } }
        public List<Swlb> Swlb { get { return swlb; } }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Reply callback. The import branch reads paramId[0] as the customer ID, the other
        /// branches ignore paramId, and unknown tags fall through to default and do nothing.
        /// </summary>
        public void ReceiveResponse(string receivedData, string tagId, List<string> paramId)
        {
            switch (tagId)
            {
                case IMPORT_ASYNC_CSYE_TAG:
                    Logger.WriteLog(LogLevel.INFO, LOG_FORMAT_TAG + LOG_IMPORT_ASYNC_CSYE_TAG + receivedData);
                    // Import replies are read as JxfpResponse, but only the base fields success
                    // and message are used.
                    JxfpResponse resImport = JsonSerializer.Deserialize<JxfpResponse>(receivedData);
                    // A reply is taken when it succeeded or carries a message; success picks the
                    // stored state and the event argument.
                    if (resImport != null && (resImport.success || !String.IsNullOrEmpty(resImport.message)) && ImportCompleted != null)
                    {
                        // With an empty paramId, both the state update and the event are skipped,
                        // so the caller gets neither a result nor an error.
                        if (paramId.Count > 0)
                        {
                            String customerID = paramId[0];
                            //先获取客户基本信息
                            Customer customer = Repositories.DALSQLiteFactory.Instance.CreateCustomerStorageInstance().GetCustomerByID(customerID);
                            // An unknown ID leaves storage untouched, but ImportCompleted still
                            // fires below.
                            if (customer != null)
                            {
                                // Both branches write a state string onto the customer and save it
                                // through a new CustomerInfoService before the event fires.
                                if (resImport.success)
                                {
                                    customer.QcyeState = "已同步";
                                    new CustomerInfoService().Update(customer);
                                }
                                else
                                {
                                    customer.QcyeState = "同步失败";
                                    new CustomerInfoService().Update(customer);
                                }
                            }

                            ImportCompleted(this, new ServiceEventArgs<bool>(resImport.success));
                        }
                    }
                    else
                    {
                        FailureResponse(resImport, tagId);
                    }
                    break;
                case GET_CSYE_SBXM_ASYNC_TAG:
                    Logger.WriteLog(LogLevel.INFO, LOG_FORMAT_TAG + LOG_GET_CSYE_SBXM_ASYNC_TAG + receivedData);
                    SzlbResponse resSbxm = JsonSerializer.Deserialize<SzlbResponse>(receivedData);
                    // An empty list passes this test and is cached, but GetSbcsyeXmAsync only
                    // serves the cache when it is non-empty, so the next call goes to the server
                    // again.
                    if (resSbxm != null && resSbxm.success && resSbxm.data != null && resSbxm.data.Count >= 0 && GetSbcsyeXmCompleted != null)
                    {
                        // Stored before the event fires, so handlers and other instances already
                        // see the new list through Szlb.
                        szlb = resSbxm.data;
                        
                        GetSbcsyeXmCompleted(this, new ServiceEventArgs<List<Szlb>>(resSbxm.data));
                    }
                    else
                    {
                        FailureResponse(resSbxm, tagId);
                    }
                    break;
                case GET_CSYE_SBLB_YE_ASYNC_TAG:
                    Logger.WriteLog(LogLevel.INFO, LOG_FORMAT_TAG + LOG_GET_CSYE_SBLB_YE_ASYNC_TAG + receivedData);
                    SwlbResponse resSbcsye = JsonSerializer.Deserialize<SwlbResponse>(receivedData);
                    // As with the item list, an empty list passes and replaces swlb.
                    if (resSbcsye != null && resSbcsye.success && resSbcsye.data != null && resSbcsye.data.Count >= 0 && GetSbcsyeswLbCompleted != null)
                    {
                        swlb = resSbcsye.data;
                        GetSbcsyeswLbCompleted(this, new ServiceEventArgs<List<Swlb>>(resSbcsye.data));
                    }
                    else
                    {
                        FailureResponse(resSbcsye, tagId);
                    }
                    break;
                case GET_CSYE_SWLB_YE_ASYNC_TAG:
                    Logger.WriteLog(LogLevel.INFO, LOG_FORMAT_TAG + LOG_GET_CSYE_SWLB_YE_ASYNC_TAG + receivedData);
                    SwlbyeResponse resSbcsyeye = JsonSerializer.Deserialize<SwlbyeResponse>(receivedData);
                    // Here Count must be above zero, so an empty balance list is reported as a
                    // failure rather than as an empty result.
                    if (resSbcsyeye != null && resSbcsyeye.success && resSbcsyeye.data != null && resSbcsyeye.data.Count > 0 && GetSbcsyeswLbYeCompleted != null)
                    {
                        for (int i = 0;i<resSbcsyeye.data.Count;i++)
                        {
                            if (resSbcsyeye.data[i] != null)
                            {
                                // je is normalized to text with two decimals and group separators
                                // in the current culture, e.g. under en-US "1234.5" becomes
                                // "1,234.50"; missing or unparsable values become "0.00".
                                if (String.IsNullOrEmpty(resSbcsyeye.data[i].je))
                                {
                                    resSbcsyeye.data[i].je = "0.00";
                                }
                                else
                                {
                                    try
                                    {
                                        resSbcsyeye.data[i].je = String.Format("{0:N2}", Convert.ToDouble(resSbcsyeye.data[i].je));
                                    }
                                    catch (Exception ex)
                                    {
                                        resSbcsyeye.data[i].je = "0.00";
                                        Logger.WriteLog(LogLevel.WARN, "DalmeVel.Services,QcyeService,,ReceiveResponse,"+ex.Message);
                                    }   
                                }
                            }
                        }
                        List<Swlbye> swlbyeList = resSbcsyeye.data;
                        // Sorts the deserialized list in place by hc, and the event carries that
                        // same reordered list.
                        swlbyeList.Sort(swlbyeComparison);
                        GetSbcsyeswLbYeCompleted(this, new ServiceEventArgs<List<Swlbye>>(swlbyeList));
                    }
                    else
                    {
                        FailureResponse(resSbcsyeye, tagId);
                    }
                    break; default: break;
            }
        }

        /// <summary>
        /// Maps res.errCode to a message through AppData.ErrorCodes and falls back to the generic
        /// text; res is null when deserialization yields nothing. Without a subscriber it neither
        /// logs nor raises anything.
        /// </summary>
        private void FailureResponse(ResponseBase res, string tagId)
        {
            if (WebErrorOccurred != null)
            {
                String message = WEB_ERROR_INFO_TAG;

                if (res != null && !String.IsNullOrEmpty(res.errCode) && AppData.ErrorCodes.ContainsKey(res.errCode))
                {
                    message = AppData.ErrorCodes[res.errCode];
                }
                Logger.WriteLog(LogLevel.INFO, LOG_FORMAT_TAG + tagId + message);

                WebErrorOccurred(this, new ServiceEventArgs<String>(message));
            }
        }

        /// <summary>
        /// Transport-level failure: the exception text goes only to the log, and the event always
        /// carries the generic message.
        /// </summary>
        public void HandleFailureResponse(Exception error, string tagId)
        {
            Logger.WriteLog(LogLevel.INFO, LOG_FORMAT_TAG + tagId + error.Message);

            if (WebErrorOccurred != null)
            {
                WebErrorOccurred(this, new ServiceEventArgs<String>(WEB_ERROR_INFO_TAG));
            }
        }

        /// <summary>
        /// 导入年初余额
        /// </summary>
        /// <param name="customerID">客户id</param>
        /// <param name="qcyes">年初余额</param>
        public void ImportAsync(String customerID,List<Qcye> qcyes)
        {
            HttpClientManager manager = new HttpClientManager();
            manager.HttpClientDelegate = this;
            manager.TagId = IMPORT_ASYNC_CSYE_TAG;
            // The same data goes to the manager twice, as the raw string param and as the values
            // collection; neither customerID nor the JSON is URL-escaped in param.
            String param = "khId=" + customerID + "&csyeList=";
            // A null or empty list never reaches the network: ImportCompleted fires false
            // synchronously and the customer's state is left unchanged.
            if (qcyes==null || qcyes.Count<=0)
            {
                if (ImportCompleted != null)
                {
                    ImportCompleted(this, new ServiceEventArgs<bool>(false));
                }

                return;
            }
            param += JsonSerializer.Serialize(qcyes);
            NameValueCollection values = new NameValueCollection();
            values.Add("khId", customerID);
            values.Add("csyeList", JsonSerializer.Serialize(qcyes));
            Uri uri = new Uri(AppData.BaseUrl + API_IMPORT_ASYNC_CSYE_TAG);
            // The one-item list holds customerID, which the reply branch reads back as paramId[0]
            // to find the customer.
            manager.CreateHttpClientForResponse(uri, HttpClientOperation.UploadValueAsync, param, values, new List<string>(new String[] { customerID }), true);


            // Logged after the request has been started, with the arrow marking outgoing data.
            Logger.WriteLog(LogLevel.INFO, LOG_FORMAT_TAG + LOG_IMPORT_ASYNC_CSYE_TAG + "↑ " + param);
        }

        /// <summary>
        /// 获取税种年初余额基础数据项目
        /// </summary>
        public void GetSbcsyeXmAsync()
        {
            // When the static cache is non-empty, the event fires synchronously before this
            // returns, and with no subscriber nothing happens at all.
            if (Szlb != null && Szlb.Count > 0)
            {
                if (GetSbcsyeXmCompleted != null)
                {
                    GetSbcsyeXmCompleted(this, new ServiceEventArgs<List<Szlb>>(Szlb));
                }
                return;
            }
            HttpClientManager manager = new HttpClientManager();
            manager.HttpClientDelegate = this;
            manager.TagId = GET_CSYE_SBXM_ASYNC_TAG;
            Uri uri = new Uri(AppData.BaseUrl + API_GET_CSYE_SBXM_ASYNC_TAG);
            // Sends no parameters or paramId, so every caller gets the same list.
            manager.CreateHttpClientForResponse(uri, HttpClientOperation.DownloadStringAsync, null, null, null, true);
        }

        /// <summary>
        /// 计算申报年初余额
        /// </summary>
        public void GetSbcsyeswLbAsync(String szdm)
        {
            HttpClientManager manager = new HttpClientManager();
            manager.HttpClientDelegate = this;
            manager.TagId = GET_CSYE_SBLB_YE_ASYNC_TAG;
            // szdm is sent unescaped in uriParameters and also as a form value.
            String uriParameters = "szdm=" + szdm;
            NameValueCollection param = new NameValueCollection();
            param.Add("szdm", szdm);
            Uri uri = new Uri(AppData.BaseUrl + API_GET_CSYE_SBLB_YE_ASYNC_TAG);
            manager.CreateHttpClientForResponse(uri, HttpClientOperation.UploadValueAsync, uriParameters, param, null, true);
        }

        /// <summary>
        /// 计算申报年初余额(税费)
        /// </summary>
        /// <param name="customerID">客户id</param>
        /// <param name="swlbId">税务类别id</param>
        public void GetSbcsyeswLbYeAsync(String customerID,String swlbId)
        {
            HttpClientManager manager = new HttpClientManager();
            manager.HttpClientDelegate = this;
            manager.TagId = GET_CSYE_SWLB_YE_ASYNC_TAG;
            // kjQj comes from AppData.TaxDate when the call is made, not from a parameter, so
            // changing it between calls changes what is requested.
            String uriParameters = "khId=" + customerID+ "&swlbId=" + swlbId+"&kjQj="+AppData.TaxDate;
            NameValueCollection param = new NameValueCollection();
            param.Add("khId", customerID);
            param.Add("swlbId", swlbId);
            param.Add("kjQj", AppData.TaxDate);
            Uri uri = new Uri(AppData.BaseUrl + API_GET_CSYE_SWLB_YE_ASYNC_TAG);
            manager.CreateHttpClientForResponse(uri, HttpClientOperation.UploadValueAsync, uriParameters, param, null, true);
        }


        #endregion Methods
    }
}
