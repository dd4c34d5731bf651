/*
 * Keeps a process-wide list of customers loaded from local SQLite storage and exchanges customer
 * data with a remote service over HTTP. Each public *Async method builds form fields and hands
 * them to a new HttpClientManager, with this instance as delegate and a tag, then returns. The
 * reply later arrives in ReceiveResponse, which dispatches on that tag, updates storage and the
 * static cache, and raises a completion event, or routes to FailureResponse, which raises
 * WebErrorOccurred. Create and Update write to storage first and change the cache only when the
 * write succeeds. The private builders turn a CustomerDetail into the request objects that are
 * serialized to JSON.
 */
using System;
using System.Collections.Generic;
using DalmeVel.Communication;
using DalmeVel.Models;
using Repositories;
using DalmeVel.Services.Models;
using DalmeVel.Utilities;
using System.Collections.Specialized;

namespace DalmeVel.Services
{
    public class CustomerInfoService : IHttpClientDelegate
    {
        /// <summary>
        /// Every log line starts with LOG_FORMAT_TAG, followed by one of the per-call tags that
        /// names the method and its endpoint.
        /// </summary>
        private const string LOG_FORMAT_TAG = "DalmeVel.Services,CustomerInfoService,";
        private const string LOG_SYNC_CUSTOMER_ASYNC_TAG = " SyncCustomerAsync + sdp/khxx/khgl/querlistbyzjnameorcode ";
        private const string LOG_UPLOAD_CUSTOMER_BASEINFO_ASYNC_TAG = " UpLoadCustomerBaseInfoAsync + sdp/khxx/khgl/updatebasekhxx ";
        private const string LOG_UPLOAD_TAXES_INFO_ASYNC_TAG = " UpLoadTaxesInfoAsync + sdp/khxx/khgl/importszhdxx ";

        /// <summary>
        /// These tags are set as HttpClientManager.TagId and matched in ReceiveResponse's switch;
        /// each equals the last path segment of its API_ constant.
        /// </summary>
        private const string SYNC_CUSTOMER_ASYNC_TAG = "querlistbyzjnameorcode";
        private const string UPLOAD_CUSTOMER_BASEINFO_ASYNC_TAG = "updatebasekhxx";
        private const string UPLOAD_TAXES_INFO_ASYNC_TAG = "importszhdxx";
        /// <summary>
        /// Fallback text sent through WebErrorOccurred when no mapped error code is available.
        /// </summary>
        private const string WEB_ERROR_INFO_TAG = "服务器繁忙，请稍候重试";

        /// <summary>
        /// Relative endpoints, appended to AppData.BaseUrl to form each request URI.
        /// </summary>
        private const string API_SYNC_CUSTOMER_ASYNC_TAG = "sdp/khxx/khgl/querlistbyzjnameorcode";
        private const string API_UPLOAD_CUSTOMER_BASEINFO_ASYNC_TAG = "sdp/khxx/khgl/updatebasekhxx";
        private const string API_UPLOAD_TAXES_INFO_ASYNC_TAG = "sdp/khxx/khgl/importszhdxx";

        //默认声明的客户状态
        private const string SYNC_STATE_TAG = "已同步";
        /// <summary>
        /// Create stamps these initial values on a customer when it is first stored; SYNC_STATE_TAG
        /// is set on KhxxState only after a successful tax-info upload.
        /// </summary>
        private const string NETWORK_STATE_TAG = "否";
        private const string QCYE_STATE_TAG = "未同步";
        private const string JXFP_STATE_TAG = "未同步";
        private const string XXFP_STATE_TAG = "未导入";
        private const string SB_STATE_TAG = "未审核";
        private const string KHXX_STATE_TAG = "未同步";

        /// <summary>
        /// Results are delivered only through these events; a reply whose event has no subscriber
        /// is handled as a failure and reported through WebErrorOccurred, if that has subscribers.
        /// </summary>
        public event EventHandler<ServiceEventArgs<string>> WebErrorOccurred;
        public event EventHandler<ServiceEventArgs<List<Customer>>> SyncCustomerCompleted;
        public event EventHandler<ServiceEventArgs<bool>> UpdateCustomerBaseInfoCompleted;
        public event EventHandler<ServiceEventArgs<ResponseBase>> UpdateTaxesInfoCompleted;

        /// <summary>
        /// Shared by all instances, so the throwaway instance that ReceiveResponse creates to call
        /// Update still changes this same cache.
        /// </summary>
        private static List<Customer> customers;
        public static List<Customer> Customers
        {
            get
            {
                // Before the field is assigned, or if storage returned null, callers get a fresh
                // empty list rather than null.
                if (customers == null)
                    return new List<Customer>();
                return customers;
            }
        }
        /// <summary>
        /// Runs once, before the class is first used, and loads every stored customer into the
        /// cache.
        /// </summary>
        static CustomerInfoService()
        {
            customers = DALSQLiteFactory.Instance.CreateCustomerStorageInstance().GetAllCustomers();
        }
        /// <summary>
        /// Callback for each HTTP reply started by this class; tagId identifies which request it
        /// answers and receivedData is the raw JSON body. Unknown tags are ignored.
        /// </summary>
        public void ReceiveResponse(string receivedData, string tagId, List<string> paramId)
        {
            switch (tagId)
            {
                case SYNC_CUSTOMER_ASYNC_TAG:
                    {
                        Logger.WriteLog(LogLevel.Force, LOG_FORMAT_TAG + LOG_SYNC_CUSTOMER_ASYNC_TAG + receivedData);
                        var res = JsonSerializer.Deserialize<SyncCustomerResponse>(receivedData);
                        // Proceeds only for a successful reply with at least one customer and a
                        // subscriber; anything else, including a successful but empty page, goes
                        // to FailureResponse.
                        if (res != null && res.success && res.data != null && res.data.list != null && res.data.list.Count > 0 && SyncCustomerCompleted != null)
                        {
                            // Taxpayer ids known to the optional CustomerManager plugin; with no
                            // plugin the list stays empty, so every customer gets ExistInLocal
                            // false.
                            List<string> localTaxpayerIds = new List<string>();
                            if (PluginManager.CustomerManager != null)
                            {
                                localTaxpayerIds = PluginManager.CustomerManager.GetLocalTaxpayerIDs();
                            }

                            foreach (Customer customer in res.data.list)
                            {
                                var storedCustomer = DALSQLiteFactory.Instance.CreateCustomerStorageInstance().GetCustomerByID(customer.id);
                                // New ids are stored with default states via Create, which also
                                // appends them to the cache.
                                if (storedCustomer == null)
                                {
                                    Create(customer);
                                }
                                else
                                {
                                    // Local workflow states override the server copy and are
                                    // copied onto the incoming object; only the name flows the
                                    // other way, into the stored record, before it is saved.
                                    customer.IsApplyByNetwork = storedCustomer.IsApplyByNetwork;
                                    customer.KhxxState = storedCustomer.KhxxState;
                                    customer.QcyeState = storedCustomer.QcyeState;
                                    customer.JxfpState = storedCustomer.JxfpState;
                                    customer.XxfpState = storedCustomer.XxfpState;
                                    customer.SbState = storedCustomer.SbState;
                                    storedCustomer.name = customer.name;
                                    Update(storedCustomer);
                                }
                                // Matching is on gsswdjNo, e.g. a customer whose gsswdjNo appears
                                // in the plugin's list gets ExistInLocal true.
                                if (localTaxpayerIds != null && localTaxpayerIds.Count > 0 && localTaxpayerIds.Contains(customer.gsswdjNo))
                                {
                                    customer.ExistInLocal = true;
                                }
                                else
                                {
                                    customer.ExistInLocal = false;
                                }
                            }
                            // The returned page, now carrying local states, replaces the whole
                            // cache, so Customers exposes exactly this list afterwards.
                            CustomerInfoService.customers = res.data.list;
                            SyncCustomerCompleted(this, new ServiceEventArgs<List<Customer>>(res.data.list));
                        }
                        else
                            FailureResponse(res, tagId);
                    }
                    break;
                case UPLOAD_CUSTOMER_BASEINFO_ASYNC_TAG:
                    {
                        Logger.WriteLog(LogLevel.Force, LOG_FORMAT_TAG + LOG_UPLOAD_CUSTOMER_BASEINFO_ASYNC_TAG + receivedData);
                        var res = JsonSerializer.Deserialize<SyncCustomerResponse>(receivedData);
                        // Completion fires only when the reply has a non-empty message, and the
                        // event carries res.success, so a reply with success false and a message
                        // still counts as completed.
                        if (res != null && !string.IsNullOrEmpty(res.message) && UpdateCustomerBaseInfoCompleted != null)
                            UpdateCustomerBaseInfoCompleted(this, new ServiceEventArgs<bool>(res.success));
                        else
                            FailureResponse(res, tagId);
                    }
                    break;
                case UPLOAD_TAXES_INFO_ASYNC_TAG:
                    {
                        Logger.WriteLog(LogLevel.Force, LOG_FORMAT_TAG + LOG_UPLOAD_TAXES_INFO_ASYNC_TAG + receivedData);
                        var res = JsonSerializer.Deserialize<ResponseBase>(receivedData);
                        if (res != null && UpdateTaxesInfoCompleted != null)
                        {
                            // paramId[0] is read as the customer id; UpLoadTaxesInfoAsync gives
                            // the HTTP manager a one-element list holding customerDetail.id. With
                            // an empty list, no event is raised.
                            if (paramId.Count > 0)
                            {
                                string id = paramId[0];
                                Customer customer = DALSQLiteFactory.Instance.CreateCustomerStorageInstance().GetCustomerByID(id);
                                // KhxxState becomes SYNC_STATE_TAG only on success and only if the
                                // id is still in storage; the event fires either way with the
                                // parsed response.
                                if (customer != null && res.success)
                                {
                                    customer.KhxxState = CustomerInfoService.SYNC_STATE_TAG;
                                    new CustomerInfoService().Update(customer);
                                }
                                UpdateTaxesInfoCompleted(this, new ServiceEventArgs<ResponseBase>(res));
                            }
                        }
                        else
                            FailureResponse(res, tagId);
                    }
                    break;
                default:
                    return;
            }
        }
        /// <summary>
        /// The message is the text that AppData.ErrorCodes maps from res.errCode when such a code
        /// is present, else WEB_ERROR_INFO_TAG. res may be null. With no subscribers, nothing is
        /// logged or raised.
        /// </summary>
        private void FailureResponse(ResponseBase res, string tagId)
        {
            if (WebErrorOccurred != null)
            {
                string msg = CustomerInfoService.WEB_ERROR_INFO_TAG;
                if (res != null && !string.IsNullOrEmpty(res.errCode) && AppData.ErrorCodes.ContainsKey(res.errCode))
                {
                    msg = AppData.ErrorCodes[res.errCode];
                }
                Logger.WriteLog(LogLevel.Force, CustomerInfoService.LOG_FORMAT_TAG + tagId + msg);
                WebErrorOccurred(this, new ServiceEventArgs<string>(msg));
            }
        }
        /// <summary>
        /// Called for transport errors; the exception message is always logged, but subscribers
        /// receive only the generic fallback text.
        /// </summary>
        public void HandleFailureResponse(Exception error, string tagId)
        {
            Logger.WriteLog(LogLevel.Force, LOG_FORMAT_TAG + tagId + error.Message);
            if (WebErrorOccurred != null)
            {
                WebErrorOccurred(this, new ServiceEventArgs<string>(CustomerInfoService.WEB_ERROR_INFO_TAG));
            }

        }
        #region 同步客户信息

        /// <summary>
        /// Requests one page of customers; the reply is handled in ReceiveResponse under
        /// SYNC_CUSTOMER_ASYNC_TAG. The cache is cleared first, so Customers stays empty until that
        /// reply is processed.
        /// </summary>
        public void SyncCustomerAsync(int pageIndex, int pageSize)
        {
            Customers.Clear();

            HttpClientManager httpManager = new HttpClientManager();
            httpManager.HttpClientDelegate = this;
            httpManager.TagId = SYNC_CUSTOMER_ASYNC_TAG;

            // The same fields are sent twice, as a query-style string and as a
            // NameValueCollection; e.g. pageIndex 1 and pageSize 20 give
            // "&pageIndex=1&pageSize=20&nsrlx=2".
            var param = "&pageIndex=" + pageIndex + "&pageSize=" + pageSize + "&nsrlx=2";

            NameValueCollection nc = new NameValueCollection();
            nc.Add("pageIndex", pageIndex.ToString());
            nc.Add("pageSize", pageSize.ToString());
            nc.Add("nsrlx", "2");

            Uri baseURL = new Uri(AppData.BaseUrl + API_SYNC_CUSTOMER_ASYNC_TAG);
            httpManager.CreateHttpClientForResponse(baseURL, HttpClientOperation.UploadValueAsync, param, nc, null, true);
        }
        #endregion

        #region 上传客户基础信息
        /// <summary>
        /// Sends the base info as one JSON-encoded form field named customer; ReceiveResponse
        /// handles the reply and raises UpdateCustomerBaseInfoCompleted. The request is logged
        /// after the call has been started.
        /// </summary>
        public void UpLoadCustomerBaseInfoAsync(CustomerDetail customerDetail)
        {
            var request = GetCustomerBaseInfoRequest(customerDetail);

            HttpClientManager httpManager = new HttpClientManager();
            httpManager.HttpClientDelegate = this;
            httpManager.TagId = UPLOAD_CUSTOMER_BASEINFO_ASYNC_TAG;
            var param = "customer=" + JsonSerializer.Serialize(request);

            NameValueCollection nc = new NameValueCollection();
            nc.Add("customer", JsonSerializer.Serialize(request));

            Uri baseURL = new Uri(AppData.BaseUrl + API_UPLOAD_CUSTOMER_BASEINFO_ASYNC_TAG);
            httpManager.CreateHttpClientForResponse(baseURL, HttpClientOperation.UploadValueAsync, param, nc, null, true);

            Logger.WriteLog(LogLevel.Force, LOG_FORMAT_TAG + LOG_UPLOAD_CUSTOMER_BASEINFO_ASYNC_TAG + "↑ " + "customer=" + JsonSerializer.Serialize(request));
        }
        #endregion

        #region 上传征收信息
        /// <summary>
        /// Uploads tax collection info for one customer; areaCode and swjglx are fixed values, and
        /// the id list lets ReceiveResponse find the customer to mark as synced.
        /// </summary>
        public void UpLoadTaxesInfoAsync(CustomerDetail customerDetail)
        {
            var request = GetSzxxInfoRequest(customerDetail);

            HttpClientManager httpManager = new HttpClientManager();
            httpManager.HttpClientDelegate = this;
            httpManager.TagId = UPLOAD_TAXES_INFO_ASYNC_TAG;
            var param = "khId=" + customerDetail.id + "&szhdList=" + JsonSerializer.Serialize(request) + "&areaCode=500000" + "&swjglx=1";

            NameValueCollection nc = new NameValueCollection();
            nc.Add("khId", customerDetail.id);
            nc.Add("szhdList", JsonSerializer.Serialize(request));
            nc.Add("areaCode", "500000");
            nc.Add("swjglx", "1");
            List<string> ids = new List<string> { customerDetail.id };
            Uri baseURL = new Uri(AppData.BaseUrl + API_UPLOAD_TAXES_INFO_ASYNC_TAG);
            httpManager.CreateHttpClientForResponse(baseURL, HttpClientOperation.UploadValueAsync, param, nc, ids, true);

            Logger.WriteLog(LogLevel.Force, LOG_FORMAT_TAG + LOG_UPLOAD_TAXES_INFO_ASYNC_TAG + "↑ " + "khId=" + customerDetail.id + "&szhd=" + JsonSerializer.Serialize(request) + "&areaCode=500000" + "&swjglx=1");
        }
        #endregion

        /// <summary>
        /// Searches only the in-memory cache, not storage; returns null when no cached customer has
        /// that id, and the first match if ids repeat.
        /// </summary>
        public Customer GetCustomerByID(string id)
        {
            return CustomerInfoService.Customers.Find(t => t.id == id);
        }

        /// <summary>
        /// Overwrites any state values already on the customer with the defaults before storing;
        /// the cache gains the object only if the storage insert succeeds.
        /// </summary>
        public bool Create(Customer customer)
        {
            //初始化客户状态
            customer.IsApplyByNetwork = NETWORK_STATE_TAG;
            customer.QcyeState = QCYE_STATE_TAG;
            customer.JxfpState = JXFP_STATE_TAG;
            customer.XxfpState = XXFP_STATE_TAG;
            customer.SbState = SB_STATE_TAG;
            customer.KhxxState = KHXX_STATE_TAG;

            var result = false;
            if (DALSQLiteFactory.Instance.CreateCustomerStorageInstance().Create(customer))
            {
                CustomerInfoService.Customers.Add(customer);
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Persists the whole customer, then copies only the six state fields onto the cached
        /// object with the same id, leaving other cached fields such as name unchanged. A customer
        /// missing from the cache is still saved, and the method returns true.
        /// </summary>
        public bool Update(Customer customer)
        {
            var result = false;
            if (DALSQLiteFactory.Instance.CreateCustomerStorageInstance().Update(customer))
            {
                var cachedCustomer = CustomerInfoService.Customers.Find(t => t.id == customer.id);
                if (cachedCustomer != null)
                {
                    cachedCustomer.IsApplyByNetwork = customer.IsApplyByNetwork;
                    cachedCustomer.JxfpState = customer.JxfpState;
                    cachedCustomer.QcyeState = customer.QcyeState;
                    cachedCustomer.SbState = customer.SbState;
                    cachedCustomer.XxfpState = customer.XxfpState;
                    cachedCustomer.KhxxState = customer.KhxxState;
                }
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Maps the detail field by field through GetDefaultString with an empty-string default;
        /// several names differ, e.g. nameShort comes from name and qylxCode from DJZCLXMC.
        /// </summary>
        private CustomerBaseInfoRequest GetCustomerBaseInfoRequest(CustomerDetail detail)
        {
            return new CustomerBaseInfoRequest()
            {
                id = detail.id.GetDefaultString(string.Empty),
                faxNo = detail.faxNo.GetDefaultString(string.Empty),
                phoneNo = detail.phoneNo.GetDefaultString(string.Empty),
                address = detail.address.GetDefaultString(string.Empty),
                contact = detail.contact.GetDefaultString(string.Empty),
                fwzysx = detail.fwzysx.GetDefaultString(string.Empty),
                industry = detail.industry.GetDefaultString(string.Empty),
                legalPerson = detail.legalPerson.GetDefaultString(string.Empty),
                mobilePhone = detail.mobilePhone.GetDefaultString(string.Empty),
                nameShort = detail.name.GetDefaultString(string.Empty),
                qq = detail.qq.GetDefaultString(string.Empty),
                qylxCode = detail.DJZCLXMC.GetDefaultString(string.Empty),
                registerDate = detail.registerDate.GetDefaultString(string.Empty),
                startAccountDate = detail.startAccountDate.GetDefaultString(string.Empty),
                weixinNo = detail.weixinNo.GetDefaultString(string.Empty),
                yyzzNo = detail.yyzzNo.GetDefaultString(string.Empty),
                zzjgDm = detail.zzjgDm.GetDefaultString(string.Empty),
                gszgSwfj = detail.zgswjgmc.GetDefaultString(string.Empty),
                gszgswj = detail.zgswjg.GetDefaultString(string.Empty),
                gsSgy = detail.zdsyzdm.GetDefaultString(string.Empty)
            };
        }

        /// <summary>
        /// Flags stored as "Y" become "1" and any other value becomes "2". One ZsxmList entry is
        /// appended for each tax kind flagged "Y", and all entries share sbzqCode as bsfs.
        /// </summary>
        private SzxxRequest GetSzxxInfoRequest(CustomerDetail detail)
        {
            var request = new SzxxRequest();
            request.ywfw_code = detail.sydlqyCode == "Y" ? "1" : "2";
            request.zzsnsrrdlx_code = "ZZSYBNSR";
            request.nblb_code = "1";
            request.jwsdyjnskdkff_code = "1";
            // other_4 picks cwbblx_code: "1" gives "3", "3" to "6" give "1", and "2" or "7" give
            // "2"; any other value leaves it unset.
            if (detail.other_4 == "1")
            {
                request.cwbblx_code = "3";
            }
            else if (detail.other_4 == "3" || detail.other_4 == "4" || detail.other_4 == "5" || detail.other_4 == "6")
            {
                request.cwbblx_code = "1";
            }
            else if (detail.other_4 == "2" || detail.other_4 == "7")
            {
                request.cwbblx_code = "2";
            }
            request.zfjglx_code = "1";
            request.yylx_code = detail.xydj;
            request.zsxmList = new List<ZsxmList>();

            // The order of these checks fixes the order of entries in zsxmList, e.g. zzs and xfs
            // both "Y" yield zsxm "01" then "03".
            if (detail.zzs == "Y")
            {
                //增值税
                GetZzsxx(request, detail);
            }
            if (detail.sds == "Y")
            {
                //所得税
                GetSdsxx(request, detail);
            }
            if (detail.xfs == "Y")
            {
                //消费税
                var consumptionTaxModel = new ZsxmList();
                consumptionTaxModel.bsfs = detail.sbzqCode;
                consumptionTaxModel.zsxm = "03";
                consumptionTaxModel.zspm = string.Empty;
                request.zsxmList.Add(consumptionTaxModel);
            }
            return request;
        }
        /// <summary>
        /// Fills the flags with the same "Y" to "1", else "2" rule and appends the entry with zsxm
        /// "01"; syysfwce_code comes from wz_gxkg.
        /// </summary>
        private void GetZzsxx(SzxxRequest request, CustomerDetail detail)
        {
            request.fscpyhxcqk_code = detail.fscpyhxcqkCode == "Y" ? "1" : "2";
            request.sydlqy_code = detail.sydlqyCode == "Y" ? "1" : "2";
            request.bszzsyxfp_code = detail.bszzsyxfpCode == "Y" ? "1" : "2";
            request.qyyytrqzzs_code = detail.qyyytrqzzsCode == "Y" ? "1" : "2";
            request.qyjdclbb_code = detail.qyjdclbbCode == "Y" ? "1" : "2";
            request.fsncphd_code = detail.fsncphdCode == "Y" ? "1" : "2";
            request.sysqldse_code = detail.sysqldseCode == "Y" ? "1" : "2";
            request.syysfwce_code = detail.wz_gxkg == "Y" ? "1" : "2";
            request.ygzsdks_time = detail.ygzsdksTime;
            var vatModel = new ZsxmList();
            vatModel.bsfs = detail.sbzqCode;
            vatModel.zsxm = "01";
            vatModel.zspm = string.Empty;
            request.zsxmList.Add(vatModel);
        }
        /// <summary>
        /// Fills income-tax fields according to nsrsflbCode and appends the entry with zsxm "04".
        /// </summary>
        private void GetSdsxx(SzxxRequest request, CustomerDetail detail)
        {
            request.nsrsflb_code = Convert.ToString(detail.nsrsflbCode);
            if (detail.nsrsflbCode == 1)
            {
                request.zsfs_code = detail.zsfsCode;
                if (detail.zsfsCode == "1")
                {
                    request.yjfs_code = detail.yjfsCode;
                    // The value is inverted: "0" sends "1", "1" sends "0", and any other value
                    // leaves sfhzjnqy_code unset.
                    if (detail.sfhzjnqyCode == "0")
                    {
                        request.sfhzjnqy_code = "1";
                    }
                    else if (detail.sfhzjnqyCode == "1")
                    {
                        request.sfhzjnqy_code = "0";
                    }
                    request.hdzsff_code = string.Empty;
                    request.ynssdejsfs_code = string.Empty;
                }
                else
                {
                    request.yjfs_code = string.Empty;
                    request.sfhzjnqy_code = string.Empty;
                    request.hdzsff_code = detail.other_5;
                    // "1" and "2" pass through unchanged; any other value, including null, becomes
                    // "3".
                    if (detail.sdl_hdfs_yj == "1")
                    {
                        request.ynssdejsfs_code = "1";
                    }
                    else if (detail.sdl_hdfs_yj == "2")
                    {
                        request.ynssdejsfs_code = "2";
                    }
                    else
                    {
                        request.ynssdejsfs_code = "3";
                    }
                }
            }
            else if (detail.nsrsflbCode == 2)
            {
                // wz_taxmanage "1" gives zsfs_code "3" and "2" gives "4"; other values leave these
                // fields unset, as does any nsrsflbCode other than 1 or 2.
                if (detail.wz_taxmanage == "1")
                {
                    request.zsfs_code = "3";
                    request.yjfs_code = string.Empty;
                    request.sfhzjnqy_code = string.Empty;
                    request.hdzsff_code = string.Empty;
                    request.ynssdejsfs_code = string.Empty;
                }
                else if (detail.wz_taxmanage == "2")
                {
                    request.zsfs_code = "4";
                    request.yjfs_code = string.Empty;
                    request.sfhzjnqy_code = string.Empty;
                    request.hdzsff_code = detail.other_5;
                    if (detail.sdl_hdfs_yj == "1")
                    {
                        request.ynssdejsfs_code = "1";
                    }
                    else if (detail.sdl_hdfs_yj == "2")
                    {
                        request.ynssdejsfs_code = "2";
                    }
                    else
                    {
                        request.ynssdejsfs_code = "3";
                    }
                }
            }

            // Set, and the entry appended, whichever branch ran above.
            request.hzjnqylx_code = detail.hzjnqylxCode;
            var sdsModel = new ZsxmList();
            sdsModel.bsfs = detail.sbzqCode;
            sdsModel.zsxm = "04";
            sdsModel.zspm = string.Empty;
            request.zsxmList.Add(sdsModel);
        }
    }
}
