/*
 * Reads and writes extracted invoices in the local SQLite database. GetUntreatedInvoices loads
 * pending invoices together with their line items. Create stores a newly extracted invoice, the
 * Set...Flag methods move invoices through the upload status codes, and InvoiceCancellation zeroes
 * a voided invoice. Duplicate checks and cancellation identify an invoice by its code plus number,
 * but status updates match by number only. The column lists are shared constants: selects read
 * columns by position in that order, and inserts derive their parameter names from the same list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using MelreMex.Model;

namespace MelreMex.Sqlite
{
    /// <summary>
    /// SQLite发票仓储类（invoices、invoice_details 两张表，由客户端的 SelbeVan 插件建表）
    /// </summary>
    class InvoiceStorage : IInvoiceStorage
    {
        /// <summary>
        /// Column order matters. GetUntreatedInvoices reads dr[0] to dr[27] by position, and Create
        /// builds parameter names from this list. A column added here therefore needs a field read
        /// at the matching index and a parameter named @ followed by the column name.
        /// </summary>
        private const string INVOICE_COLUMNS = "id,fpdm,fphm,fplx,gfmc,gfsh,gfdz,gfyh,kpje,kpsl,kpse,kprq,skr,fhr,kpr,mw,xfmc,xfsh,xfdz,xfyh,kpjh,bz,zfbz,qdbz,billcode,createddate,status,extracteddate";
        /// <summary>
        /// The same positional rule applies to invoice_details: d[0] to d[14] and the detail insert
        /// parameters all follow this list.
        /// </summary>
        private const string DETAIL_COLUMNS = "id,invoice_id,spbm,spmc,spgg,spdw,spsm,spsl,spslv,spje,spse,spdj,hsjbj,zkhbj,flbm";

        /// <summary>
        /// 获取未上传的增值税发票：新提取(-1)、未处理(0)、上传失败(3)
        /// </summary>
        public List<InvoiceInfo> GetUntreatedInvoices()
        {
            List<InvoiceInfo> invoices = new List<InvoiceInfo>();
            // Status is stored as text, so the codes are quoted. Rows come back sorted by kprq as
            // stored.
            DataTable dt = SQLiteHelper.ExecuteQuery("select " + INVOICE_COLUMNS + " from invoices where status in ('-1','0','3') order by kprq", new SQLiteParameter[0]);
            foreach (DataRow dr in dt.Rows)
            {
                InvoiceInfo invoice = new InvoiceInfo
                {
                    Id = dr[0].ToString(),
                    fpdm = dr[1].ToString(),
                    fphm = dr[2].ToString(),
                    fplx = dr[3].ToString(),
                    gfmc = dr[4].ToString(),
                    gfsh = dr[5].ToString(),
                    gfdz = dr[6].ToString(),
                    gfyh = dr[7].ToString(),
                    kpje = dr[8].ToString(),
                    kpsl = dr[9].ToString(),
                    kpse = dr[10].ToString(),
                    kprq = dr[11].ToString(),
                    skr = dr[12].ToString(),
                    fhr = dr[13].ToString(),
                    kpr = dr[14].ToString(),
                    mw = dr[15].ToString(),
                    xfmc = dr[16].ToString(),
                    xfsh = dr[17].ToString(),
                    xfdz = dr[18].ToString(),
                    xfyh = dr[19].ToString(),
                    kpjh = dr[20].ToString(),
                    bz = dr[21].ToString(),
                    zfbz = dr[22].ToString(),
                    qdbz = dr[23].ToString(),
                    billCode = dr[24].ToString(),
                    createdDate = dr[25].ToString(),
                    status = dr[26].ToString(),
                    extractedDate = dr[27].ToString(),
                    invoiceList = new List<InvoiceDetailInfo>(),
                };
                // One extra query per invoice fetches its lines by id. An invoice without lines
                // keeps the empty list created above.
                DataTable details = SQLiteHelper.ExecuteQuery("select " + DETAIL_COLUMNS + " from invoice_details where invoice_id = @invoiceId", new[] { new SQLiteParameter("@invoiceId", invoice.Id) });
                foreach (DataRow d in details.Rows)
                {
                    invoice.invoiceList.Add(new InvoiceDetailInfo
                    {
                        id = d[0].ToString(),
                        invoiceId = d[1].ToString(),
                        spbm = d[2].ToString(),
                        spmc = d[3].ToString(),
                        spgg = d[4].ToString(),
                        spdw = d[5].ToString(),
                        spsm = d[6].ToString(),
                        spsl = d[7].ToString(),
                        spslv = d[8].ToString(),
                        spje = d[9].ToString(),
                        spse = d[10].ToString(),
                        spdj = d[11].ToString(),
                        hsjbj = d[12].ToString(),
                        zkhbj = d[13].ToString(),
                        flbm = d[14].ToString(),
                    });
                }
                invoices.Add(invoice);
            }
            return invoices;
        }

        /// <summary>
        /// 创建发票及其明细。已有同一发票代码、号码的发票时：覆盖则先删除原有发票及明细，不覆盖则不保存
        /// </summary>
        public bool Create(InvoiceInfo invoice, bool isOverwriteLocalData)
        {
            // The duplicate check uses code plus number only. The invoice's own id plays no part,
            // so a re-extracted invoice that has a new id is still found.
            DataTable dt = SQLiteHelper.ExecuteQuery("select id from invoices where fpdm = @fpdm and fphm = @fphm", InvoiceKey(invoice));
            if (dt.Rows.Count > 0)
            {
                if (!isOverwriteLocalData)
                {
                    return false;
                }
                // Lines are deleted before their invoices because the subquery reaches them
                // through the invoice rows. Reversing the two statements would leave the old lines
                // behind.
                SQLiteHelper.ExecuteNonQuery("delete from invoice_details where invoice_id in (select id from invoices where fpdm = @fpdm and fphm = @fphm)", InvoiceKey(invoice));
                SQLiteHelper.ExecuteNonQuery("delete from invoices where fpdm = @fpdm and fphm = @fphm", InvoiceKey(invoice));
            }

            // The extracted date is stamped with the current local time, whatever the incoming
            // object holds.
            SQLiteParameter[] paras =
            {
                new SQLiteParameter("@id", invoice.Id),
                new SQLiteParameter("@fpdm", invoice.fpdm),
                new SQLiteParameter("@fphm", invoice.fphm),
                // The invoicing program's 专票 is 0; the client's invoice list names it 1.
                new SQLiteParameter("@fplx", invoice.fplx == "0" ? "1" : invoice.fplx),
                new SQLiteParameter("@gfmc", invoice.gfmc),
                new SQLiteParameter("@gfsh", invoice.gfsh),
                new SQLiteParameter("@gfdz", invoice.gfdz),
                new SQLiteParameter("@gfyh", invoice.gfyh),
                new SQLiteParameter("@kpje", invoice.kpje),
                new SQLiteParameter("@kpsl", invoice.kpsl),
                new SQLiteParameter("@kpse", invoice.kpse),
                new SQLiteParameter("@kprq", invoice.kprq),
                new SQLiteParameter("@skr", invoice.skr),
                new SQLiteParameter("@fhr", invoice.fhr),
                new SQLiteParameter("@kpr", invoice.kpr),
                new SQLiteParameter("@mw", invoice.mw),
                new SQLiteParameter("@xfmc", invoice.xfmc),
                new SQLiteParameter("@xfsh", invoice.xfsh),
                new SQLiteParameter("@xfdz", invoice.xfdz),
                new SQLiteParameter("@xfyh", invoice.xfyh),
                new SQLiteParameter("@kpjh", invoice.kpjh),
                new SQLiteParameter("@bz", invoice.bz),
                new SQLiteParameter("@zfbz", invoice.zfbz),
                new SQLiteParameter("@qdbz", invoice.qdbz),
                new SQLiteParameter("@billcode", invoice.billCode),
                new SQLiteParameter("@createddate", invoice.createdDate),
                new SQLiteParameter("@status", invoice.status),
                new SQLiteParameter("@extracteddate", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")),
            };
            // The values list is derived from INVOICE_COLUMNS. Replace turns id,fpdm,... into
            // id,@fpdm,..., and the leading @ completes the first name, giving @id,@fpdm,.... If
            // no row is inserted, the method returns false before any line is written.
            if (SQLiteHelper.ExecuteNonQuery("insert into invoices (" + INVOICE_COLUMNS + ") values (@" + INVOICE_COLUMNS.Replace(",", ",@") + ")", paras) <= 0)
            {
                return false;
            }

            // Each line is linked to invoice.Id rather than to detail.invoiceId, so the lines
            // always follow the header just inserted.
            foreach (InvoiceDetailInfo detail in invoice.invoiceList)
            {
                SQLiteParameter[] detailParas =
                {
                    new SQLiteParameter("@id", detail.id),
                    new SQLiteParameter("@invoice_id", invoice.Id),
                    new SQLiteParameter("@spbm", detail.spbm),
                    new SQLiteParameter("@spmc", detail.spmc),
                    new SQLiteParameter("@spgg", detail.spgg),
                    new SQLiteParameter("@spdw", detail.spdw),
                    new SQLiteParameter("@spsm", detail.spsm),
                    new SQLiteParameter("@spsl", detail.spsl),
                    new SQLiteParameter("@spslv", detail.spslv),
                    new SQLiteParameter("@spje", detail.spje),
                    new SQLiteParameter("@spse", detail.spse),
                    new SQLiteParameter("@spdj", detail.spdj),
                    new SQLiteParameter("@hsjbj", detail.hsjbj),
                    new SQLiteParameter("@zkhbj", detail.zkhbj),
                    new SQLiteParameter("@flbm", detail.flbm),
                };
                // The results of the line inserts are not checked. Create returns true once the
                // header row is in.
                SQLiteHelper.ExecuteNonQuery("insert into invoice_details (" + DETAIL_COLUMNS + ") values (@" + DETAIL_COLUMNS.Replace(",", ",@") + ")", detailParas);
            }
            return true;
        }

        /// <summary>
        /// 设置发票已上传成功（2）
        /// </summary>
        public bool SetSuccessUploadFlag(List<string> fphm)
        {
            // Stored status codes are -1 newly extracted, 0 untreated, 1 uploading, 2 uploaded and
            // 3 failed. GetUntreatedInvoices picks up -1, 0 and 3, so a failed upload is picked up
            // again but one marked uploading is not.
            return SetStatus(fphm, "2");
        }

        /// <summary>
        /// 设置发票上传中（1）
        /// </summary>
        public bool SetUploadingFlag(List<string> fphm)
        {
            return SetStatus(fphm, "1");
        }

        /// <summary>
        /// 设置发票上传失败（3）
        /// </summary>
        public bool SetFailUploadFlag(List<string> fphm)
        {
            return SetStatus(fphm, "3");
        }

        /// <summary>
        /// 发票作废：标记作废，发票及其明细的金额、税额置零
        /// </summary>
        public bool InvoiceCancellation(InvoiceInfo invoice)
        {
            // Lines are zeroed first. The return value reflects only the header update, so it is
            // false when no invoice has that code and number.
            SQLiteHelper.ExecuteNonQuery("update invoice_details set spje = '0', spse = '0' where invoice_id in (select id from invoices where fpdm = @fpdm and fphm = @fphm)", InvoiceKey(invoice));
            return SQLiteHelper.ExecuteNonQuery("update invoices set kpje = '0', kpse = '0', zfbz = '1' where fpdm = @fpdm and fphm = @fphm", InvoiceKey(invoice)) > 0;
        }

        /// <summary>
        /// 提取的开始、结束日期（yyyyMMdd）：从本税号已保存发票的最后开票日期（没有时为上月1日）到今天
        /// </summary>
        public Tuple<string, string> GetStartDateAndEndDate(string sh)
        {
            DateTime start;
            DataTable dt = SQLiteHelper.ExecuteQuery("select max(kprq) from invoices where xfsh = @xfsh", new[] { new SQLiteParameter("@xfsh", sh) });
            // Taking max over no rows yields one row holding NULL, which fails to parse and falls
            // back. Any kprq value that TryParse cannot read falls back the same way.
            if (dt.Rows.Count == 0 || !DateTime.TryParse(dt.Rows[0][0].ToString(), out start))
            {
                // The fallback is the first day of the current month moved back one month; in
                // January, AddMonths gives 1 December of the previous year.
                start = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-1);
            }
            // Both bounds are formatted as yyyyMMdd, dropping the time of day. The start is the
            // last saved date itself, so that day is covered again and Create's duplicate check
            // decides what is kept.
            return Tuple.Create(start.ToString("yyyyMMdd"), DateTime.Now.ToString("yyyyMMdd"));
        }

        /// <summary>
        /// Builds a fresh pair of parameter objects on each call, so each statement gets its own.
        /// </summary>
        private static SQLiteParameter[] InvoiceKey(InvoiceInfo invoice)
        {
            return new[] { new SQLiteParameter("@fpdm", invoice.fpdm), new SQLiteParameter("@fphm", invoice.fphm) };
        }

        private static bool SetStatus(List<string> fphm, string status)
        {
            // An empty list returns false without running any statement.
            if (fphm.Count == 0)
            {
                return false;
            }
            List<SQLiteParameter> paras = new List<SQLiteParameter> { new SQLiteParameter("@status", status) };
            paras.AddRange(fphm.Select((number, i) => new SQLiteParameter("@fphm" + i, number)));
            // Each number gets its own numbered parameter. For example, [A, B] produces fphm in
            // (@fphm0,@fphm1) with @fphm0 = A and @fphm1 = B. The method returns true when at
            // least one row changed.
            string numbers = string.Join(",", fphm.Select((number, i) => "@fphm" + i));
            return SQLiteHelper.ExecuteNonQuery("update invoices set status = @status where fphm in (" + numbers + ")", paras.ToArray()) > 0;
        }
    }
}
