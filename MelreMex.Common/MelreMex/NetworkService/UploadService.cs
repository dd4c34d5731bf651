/*
 * Uploads pending invoices from the local SQLite store and reports the client's extraction status
 * to the server. The service acts as its own response delegate. UploadInvoice reads the untreated
 * invoices and converts them to request objects; the conversion also records their invoice numbers
 * in invoiceNumbers. It then marks those numbers as uploading and posts the whole batch as one
 * form field. When the reply arrives, those same numbers are marked as a success or a failure. If
 * UploadInvoice is called again on the same instance before the first reply arrives, the list is
 * replaced, and the earlier reply flags the newer numbers instead. UploadLastExtractionTime posts
 * the taxpayer number, the current period, the version and the software type, and only logs the
 * reply.
 */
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
        /// <summary>
        /// Each API_ constant is a path appended to AppData.BaseUrl. The matching non-API constant
        /// is the TagId that routes the reply back to the right branch below.
        /// </summary>
        private const string API_INVOICE_UPLOAD_TAG = "sap/fpxx/xxfp/importfpxxfromexcel";
        private const string INVOICE_UPLOAD_TAG = "invoiceupload";
        private const string API_LASTEXTRACTIONTIME_TAG = "sap/djxx/qdtz/savekhfpcj";
        private const string LASTEXTRACTIONTIME_TAG = "savekhfpcj";
        /// <summary>
        /// Invoice numbers of the batch in flight. They are filled during conversion and read by
        /// both callbacks to flag the same rows.
        /// </summary>
        private List<string> invoiceNumbers = new List<string>();

        /// <summary>
        /// A transport failure on an invoice upload marks the whole batch as failed. A failed
        /// status report is only logged.
        /// </summary>
        public void HandleFailureResponse(Exception error, string tagId)
        {
            if (tagId == INVOICE_UPLOAD_TAG)
            {
                DALSQLiteFactory.Instance.CreateInvoiceStorageInstance().SetFailUploadFlag(invoiceNumbers);
                Util.WriteLog("上传失败：" + error.Message);
            }
            else if (tagId == LASTEXTRACTIONTIME_TAG)
            {
                Util.WriteLog("客户端提取状态更新失败：" + error.Message);
            }
        }

        /// <summary>
        /// For invoice uploads, the success flag in the reply body decides the outcome. A body that
        /// does not deserialise counts as a failure.
        /// </summary>
        public void ReceiveResponse(string receivedData, string tagId, List<string> paramId)
        {
            if (tagId == INVOICE_UPLOAD_TAG)
            {
                ResponseBase response = JsonSerializer.Deserialize<ResponseBase>(receivedData);

                if (response != null && response.success)
                {
                    DALSQLiteFactory.Instance.CreateInvoiceStorageInstance().SetSuccessUploadFlag(invoiceNumbers);
                    Util.WriteLog("上传发票数：" + invoiceNumbers.Count);
                }
                else
                {
                    DALSQLiteFactory.Instance.CreateInvoiceStorageInstance().SetFailUploadFlag(invoiceNumbers);
                    Util.WriteLog("上传失败!");
                }
                // The raw reply is logged in both cases, after the rows have been flagged.
                Util.WriteLog(receivedData);
            }
            else if (tagId == LASTEXTRACTIONTIME_TAG)
            {
                Util.WriteLog(receivedData);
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
            // With no untreated invoices, nothing is sent and no rows are flagged.
            List<InvoiceInfo> invoices = DALSQLiteFactory.Instance.CreateInvoiceStorageInstance().GetUntreatedInvoices();
            if (invoices.Count > 0) {
                List<InvoiceRequest> invoiceRequests = ConvertToInvoiceRequests(invoices);
                NameValueCollection collection = new System.Collections.Specialized.NameValueCollection();
                // All invoices travel as a single JSON array in the fpxxVOList form field, so the
                // server accepts or rejects the batch as a whole.
                collection.Add("fpxxVOList", JsonSerializer.Serialize<List<InvoiceRequest>>(invoiceRequests));
                Uri uri = new Uri(AppData.BaseUrl + API_INVOICE_UPLOAD_TAG);
                Util.WriteLog(JsonSerializer.Serialize<List<InvoiceRequest>>(invoiceRequests));
                // invoiceNumbers is filled by ConvertToInvoiceRequests, so the conversion must run before the
                // batch is flagged as uploading.
                DALSQLiteFactory.Instance.CreateInvoiceStorageInstance().SetUploadingFlag(invoiceNumbers);
                // Sent with the token header. No paramId is passed, because the callbacks rely on
                // invoiceNumbers instead.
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
            LastExtractionRequest extractionRequest = new LastExtractionRequest();
            extractionRequest.nsrsbh = sh;
            // The accounting period is the current month on the local clock, formatted as a
            // four-digit year and a two-digit month.
            extractionRequest.kjQj = DateTime.Now.ToString("yyyyMM");
            extractionRequest.locaVersion = version;
            extractionRequest.kprjLx = kprjLx;
            collection.Add("khFpcj", JsonSerializer.Serialize<LastExtractionRequest>(extractionRequest));
            Util.WriteLog(JsonSerializer.Serialize<LastExtractionRequest>(extractionRequest));
            Uri uri = new Uri(AppData.BaseUrl + API_LASTEXTRACTIONTIME_TAG);
            clientManager.CreateHttpClientForResponse(uri, HttpClientOperation.UploadValueAsync, null, collection, null, true);
        }

        private List<InvoiceRequest> ConvertToInvoiceRequests(List<InvoiceInfo> invoices) {
            List<InvoiceRequest> requests = new List<InvoiceRequest>();
            // invoiceNumbers holds this batch's numbers only, not those of a batch sent earlier.
            invoiceNumbers.Clear();
            foreach (InvoiceInfo invoice in invoices) {
                invoiceNumbers.Add(invoice.fphm);
                InvoiceRequest ir = new InvoiceRequest();
                ir.fpDm = invoice.fpdm;
                ir.fpHm = invoice.fphm;
                // fplx must parse as an integer, and that number selects the type code from
                // Util.GetInvoiceType(). Convert.ToInt32 turns a null string into 0 and throws
                // FormatException on non-numeric text.
                ir.fplxCode = Util.GetInvoiceType()[Convert.ToInt32(invoice.fplx)];
                ir.fpDate = invoice.kprq;
                ir.jeHj = invoice.kpje;
                ir.seHj = invoice.kpse;
                ir.jzjtLx = "0";
                // kprq is parsed with the current culture, and a value that cannot be parsed
                // throws FormatException. The period is the year and month of that invoice date.
                DateTime fpDate = Convert.ToDateTime(invoice.kprq);
                ir.ssQj = fpDate.ToString("yyyyMM");
                ir.gfMc = invoice.gfmc;
                ir.gfSbh = invoice.gfsh;
                ir.pageIndex = 1;
                ir.pageSize = 10;
                ir.djDjxxId = "";
                ir.ztdh = "";
                ir.pzNo = "";
                ir.xfSbh = invoice.xfsh;
                ir.xfMc = invoice.xfmc;
                ir.zfZt = invoice.zfbz;
                ir.mxList = new List<InvoiceDetailRequest>();
                int sortNo = 0;
                // invoiceList must not be null, because foreach over null throws.
                foreach (InvoiceDetailInfo detail in invoice.invoiceList)
                {
                    // Summary lines named 原价合计 or 折扣额合计 are skipped and use up no sort number. For
                    // example, lines A, 原价合计, B become sortNo 1 and 2.
                    if (detail.spmc == "原价合计" || detail.spmc == "折扣额合计") continue;
                    sortNo++;
                    InvoiceDetailRequest idl = new InvoiceDetailRequest();
                    idl.ztChxxId = "";
                    idl.name = detail.spmc;
                    idl.chMc = "";
                    idl.jldw = detail.spdw;                    
                    idl.dj = detail.spdj;
                    idl.num = detail.spsl;
                    idl.je = detail.spje;
                    idl.sl = detail.spslv;
                    idl.se = detail.spse;
                    // Sort numbers start at 1 for each invoice and are sent as text.
                    idl.sortNo = sortNo.ToString();
                    idl.ggXh = detail.spgg;
                    idl.ssflCode = detail.flbm;
                    idl.ssflVersion = "";
                    ir.mxList.Add(idl);
                }
                requests.Add(ir);
            }
            return requests;
        }
    }
}
