using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using MelreMex.Model;
using MelreMex.NetworkService;
using MelreMex.Sqlite;
using DalmeVel.Utilities;

namespace MelreMex.NetworkService
{
    /// <summary>
    /// 上传服务
    /// </summary>
    public class UploadService : IHttpClientDelegate
    {
        private const string API_INVOICE_UPLOAD_TAG = "sap/fpxx/xxfp/importfpxxfromexcel";
        private const string INVOICE_UPLOAD_TAG = "invoiceupload";
        private const string API_LASTEXTRACTIONTIME_TAG = "sap/djxx/qdtz/savekhfpcj";
        private const string LASTEXTRACTIONTIME_TAG = "savekhfpcj";
        /// <summary>
        /// Invoice numbers of the batch being sent; the same list is used to mark the batch
        /// uploading, succeeded or failed, so one UploadService must not send two batches at once.
        /// </summary>
        private List<string> fpmh = new List<string>();

        public void HandleFailureResponse(Exception error, string tagId)
        {
            if (tagId == INVOICE_UPLOAD_TAG)
            {
                // A transport failure marks the whole batch as failed so it can be picked up
                // again.
                DALSQLiteFactory.Instance.CreateInvoiceStorageInstance().SetFailUploadFlag(fpmh);
                Util.WriteLog("上传失败：" + error.Message);
            }
            else if (tagId == LASTEXTRACTIONTIME_TAG)
            {
                Util.WriteLog("客户端提取状态更新失败：" + error.Message);
            }
        }

        public void ReceiveResponse(string receivedData, string tagId, List<string> paramId)
        {
            if (tagId == INVOICE_UPLOAD_TAG)
            {
                ResponseBase response = JsonSerializer.Deserialize<ResponseBase>(receivedData.ToString());

                // Any reply that cannot be parsed or has success false marks the batch failed.
                if (response != null && response.success)
                {
                    DALSQLiteFactory.Instance.CreateInvoiceStorageInstance().SetSuccessUploadFlag(fpmh);
                    Util.WriteLog("上传发票数：" + fpmh.Count);
                }
                else
                {
                    DALSQLiteFactory.Instance.CreateInvoiceStorageInstance().SetFailUploadFlag(fpmh);
                    Util.WriteLog("上传失败!");
                }
                Util.WriteLog(receivedData.ToString());
            }
            else if (tagId == LASTEXTRACTIONTIME_TAG)
            {
                Util.WriteLog(receivedData.ToString());
            }
        }

        /// <summary>
        /// 上传发票信息
        /// </summary>
        public void UploadInvoice()
        {
            HttpClientManager clientManager = new HttpClientManager();
            clientManager.HttpClientDelegate = this;
            clientManager.TagId = INVOICE_UPLOAD_TAG;
            List<InvoiceInfo> invoices = DALSQLiteFactory.Instance.CreateInvoiceStorageInstance().GetUntreatedInvoices();
            // Nothing is sent when there are no untreated invoices.
            if (invoices.Count > 0) {
                List<InvoiceRequest> ixs = ConverterInvoiceRequest(invoices);
                NameValueCollection collection = new System.Collections.Specialized.NameValueCollection();
                collection.Add("fpxxVOList", JsonSerializer.Serialize<List<InvoiceRequest>>(ixs));
                Uri uri = new Uri(AppData.BaseUrl + API_INVOICE_UPLOAD_TAG);
                Util.WriteLog(JsonSerializer.Serialize<List<InvoiceRequest>>(ixs));
                // fpmh is filled by ConverterInvoiceRequest, so the conversion must run before the
                // batch is flagged as uploading.
                DALSQLiteFactory.Instance.CreateInvoiceStorageInstance().SetUploadingFlag(fpmh);
                clientManager.CreateHttpClientForResponse(uri, HttpClientOperation.UploadValueAsync, null, collection, null, true);
            }
        }

        /// <summary>
        /// 上传客户端提取时间
        /// </summary>
        public void UploadLastExtractionTime(string sh, string version, string kprjLx)
        {
            HttpClientManager clientManager = new HttpClientManager();
            clientManager.HttpClientDelegate = this;
            clientManager.TagId = LASTEXTRACTIONTIME_TAG;
            NameValueCollection collection = new System.Collections.Specialized.NameValueCollection();
            LastExtractionRequest lextRequest = new LastExtractionRequest();
            lextRequest.nsrsbh = sh;
            // The accounting period is the current month, e.g. a run on 15 March 2024 sends
            // "202403".
            lextRequest.kjQj = DateTime.Now.ToString("yyyyMM");
            lextRequest.locaVersion = version;
            lextRequest.kprjLx = kprjLx;
            collection.Add("khFpcj", JsonSerializer.Serialize<LastExtractionRequest>(lextRequest));
            Util.WriteLog(JsonSerializer.Serialize<LastExtractionRequest>(lextRequest));
            Uri uri = new Uri(AppData.BaseUrl + API_LASTEXTRACTIONTIME_TAG);
            clientManager.CreateHttpClientForResponse(uri, HttpClientOperation.UploadValueAsync, null, collection, null, true);
        }

        private List<InvoiceRequest> ConverterInvoiceRequest(List<InvoiceInfo> invoices) {
            List<InvoiceRequest> iRequests = new List<InvoiceRequest>();
            // fpmh holds this batch's numbers only, not those of a batch sent earlier.
            fpmh.Clear();
            foreach (InvoiceInfo i in invoices) {
                fpmh.Add(i.fphm);
                InvoiceRequest ir = new InvoiceRequest();
                ir.fpDm = i.fpdm;
                ir.fpHm = i.fphm;
                // fplx is used as an index into the type list, so a value outside that list or
                // non-numeric throws.
                ir.fplxCode = Util.GetInvoiceType()[Convert.ToInt32(i.fplx)];
                ir.fpDate = i.kprq;
                ir.jeHj = i.kpje;
                ir.seHj = i.kpse;
                ir.jzjtLx = "0";
                // kprq must parse as a date under the current culture, or the whole batch throws
                // before anything is sent; e.g. "2024-03-15" gives ssQj "202403".
                DateTime fpDate = Convert.ToDateTime(i.kprq);
                ir.ssQj = fpDate.ToString("yyyyMM");
                ir.gfMc = i.gfmc;
                ir.gfSbh = i.gfsh;
                ir.pageIndex = 1;
                ir.pageSize = 10;
                ir.djDjxxId = "";
                ir.ztdh = "";
                ir.pzNo = "";
                ir.xfSbh = i.xfsh;
                ir.xfMc = i.xfmc;
                ir.zfZt = i.zfbz;
                ir.mxList = new List<InvoiceDetailRequest>();
                int sortNo = 0;
                foreach (InvoiceDetailInfo ii in i.invoiceList)
                {
                    // Summary rows for original price and discount totals are dropped and do not
                    // take a sort number, so sortNo stays 1, 2, 3 over the remaining lines.
                    if (ii.spmc == "原价合计" || ii.spmc == "折扣额合计") continue;
                    sortNo++;
                    InvoiceDetailRequest idl = new InvoiceDetailRequest();
                    idl.ztChxxId = "";
                    idl.name = ii.spmc;
                    idl.chMc = "";
                    idl.jldw = ii.spdw;                    
                    idl.dj = ii.spdj;
                    idl.num = ii.spsl;
                    idl.je = ii.spje;
                    idl.sl = ii.spslv;
                    idl.se = ii.spse;
                    idl.sortNo = sortNo.ToString();
                    idl.ggXh = ii.spgg;
                    idl.ssflCode = ii.flbm;
                    idl.ssflVersion = "";
                    ir.mxList.Add(idl);
                }
                iRequests.Add(ir);
            }
            return iRequests;
        }
    }
}
