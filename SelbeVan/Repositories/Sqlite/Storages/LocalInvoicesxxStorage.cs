/*
 * Reads invoice headers and their detail lines from a local SQLite database, limited to the
 * current taxpayer as seller, and turns the rows into Invoicesxx or InvoicesClassStatisticxx
 * objects for display; one further method reads a flag from the users table. Each method builds
 * one parameterised SQL string, runs it through the common storage instance from DALSQLiteFactory,
 * and maps the returned DataTable by column position, so a select list and its index reads must
 * change together. The full list, the paged list and the page total share one filter block in
 * which sentinel values mean "no filter". The paged list and its total need the same Invoicesxx
 * and Pagerxx to describe the same page. The statistic methods each group matching invoices on one
 * key and count invoices separately from summing their detail lines.
 */
using System;
using System.Collections.Generic;
using System.Data;

using SelbeVan.Business;
using SelbeVan.Models;
using System.Data.SQLite;
using DalmeVel.Utilities;
using DalmeVel.Models;
using Repositories;

namespace SelbeVan.Repositories.Sqlite.Storages
{
    /// <summary>
    /// Holds no fields. Each method starts from an empty result list and depends only on its
    /// arguments and on the InitData values read when it runs, so the methods can be called in any
    /// order.
    /// </summary>
    class LocalInvoicesxxStorage : ILocalInvoicesStorage
    {
        #region public bool GetIsSuccessInvoices(string userName)
        /// <summary>
        /// Returns true only when the users table has a row for userName whose first column,
        /// IsFirstExtraction, converts to the string "0". A null table, no matching row or any
        /// other value gives false; a NULL value converts to an empty string and also gives false.
        /// With several rows for the same LoginName, only the first is read.
        /// </summary>
        public bool GetIsSuccessInvoices(string userName)
        {
            bool isSuccess = true;
            string strSql = "select IsFirstExtraction from users where LoginName = @userName ";
            SQLiteParameter[] paras = new SQLiteParameter[]{
                new SQLiteParameter("@userName", userName)
            };
            DataTable dt = DALSQLiteFactory.Instance.CreateCommonOperatingStroageInstance().ExecuteQuery(strSql, paras);
            if (dt != null && dt.Rows.Count > 0)
            {
                if (dt.Rows[0][0].ToString() == "0")
                    isSuccess = true;
                else
                    isSuccess = false;
            }
            else
            {
                isSuccess = false;
            }
            return isSuccess;
        }
        #endregion

        #region public List<Invoicesxx> GetAllInvoices(Invoicesxx invoice)
        /// <summary>
        /// Returns one object per matching detail line, not one per invoice. The left join repeats
        /// the header for each detail line, so an invoice with three lines yields three objects,
        /// while an invoice with no lines yields one object whose detail columns are NULL.
        /// </summary>
        public List<Invoicesxx> GetAllInvoices(Invoicesxx invoice)
        {
            List<Invoicesxx> invoices = new List<Invoicesxx>();
            // Filter rules: kprq must lie between Kpksrq and Kpjsrq, both ends included. The text
            // filters gfdw, spmc and fphm are skipped when '', otherwise they are LIKE substring
            // matches, so a % or _ in the input acts as a wildcard. zfbz, fplx and kpsl are
            // skipped when '-1', otherwise compared exactly. bz '全部' keeps all rows, '蓝字' keeps
            // kpje+kpse > 0, and any other value keeps kpje+kpse <= 0.
            string strSql = @"select a.id,fpdm,fphm,fplx,gfmc,gfsh,gfdz,gfyh,kpje,kpsl,kpse,kprq,skr,fhr,kpr,mw,xfmc,xfsh,xfdz,xfyh,
            kpjh,(case when (kpje + kpse)>0 then '蓝字' else '红字' end) as zt,zfbz,qdbz,billcode,createddate,status,extracteddate,
            b.spbm,b.spmc,b.spgg,b.spdw,b.spsm,b.spsl,b.spslv,b.spje,b.spdj,b.hsjbj,b.zkhbj,b.flbm,(kpje+kpse) as jshj,bz,spse
            from invoices a left join invoice_details b on  a.id=b.invoice_id
            where kprq>=@kpkssj and kprq<=@kpjssj and (xfmc=@xfmc or (case when @gfsh='' and @tyxydm='' then 1=1 else xfsh in(@gfsh,@tyxydm) end)) and (case when @gfdw='' then 1=1 else gfmc like '%' || @gfdw || '%' end) 
            and (case when @zfbz='-1' then 1=1 else zfbz=@zfbz end) and (case when @spmc='' then 1=1 else b.spmc like '%' || @spmc || '%' end)
            and (case when @fphm='' then 1=1 else fphm like '%' || @fphm || '%' end) and (case when @fplx='-1' then 1=1 else fplx=@fplx end) 
            and (case when @kpsl='-1' then 1=1 else kpsl=@kpsl end)
            and (case when @bz='全部' then 1=1 when @bz='蓝字' then (kpje + kpse)>0 else (kpje + kpse)<=0 end)
            order by fphm desc";
            // The seller parameters come from InitData, not from the invoice argument. A row
            // passes if xfmc equals the current name, or if xfsh equals either current identifier.
            // When both identifiers are '', the case yields 1=1 and every seller passes whatever
            // its name.
            SQLiteParameter[] paras = new SQLiteParameter[]{
                new SQLiteParameter("@kpkssj",invoice.Kpksrq),
                new SQLiteParameter("@kpjssj",invoice.Kpjsrq),
                new SQLiteParameter("@gfsh",InitData.CurKhxxNsrsbh),
                new SQLiteParameter("@tyxydm",InitData.CurKhxxTyshdm),
                new SQLiteParameter("@xfmc",InitData.CurKhxxName),
                new SQLiteParameter("@gfdw",invoice.Gfmc),
                new SQLiteParameter("@zfbz",invoice.Zfbz),
                new SQLiteParameter("@fphm",invoice.Fphm),
                new SQLiteParameter("@fplx",invoice.Fplx),
                new SQLiteParameter("@spmc",invoice.Spmc),
                new SQLiteParameter("@bz",invoice.Bz),
                new SQLiteParameter("@kpsl",invoice.Kpsl)
            };
            DataTable dt = DALSQLiteFactory.Instance.CreateCommonOperatingStroageInstance().ExecuteQuery(strSql, paras);
            // Id is a running 1-based position in this result, not the database id in column 0,
            // which is never read; the third returned row gets Id 3.
            int rowIndex = 1;
            foreach (DataRow dr in dt.Rows)
            {
                Invoicesxx inv = new Invoicesxx();
                inv.Id = rowIndex;
                // Reads follow the select list order, where column 21 is the computed zt label and
                // column 41 the stored bz. Adding or removing a select column shifts every later
                // index.
                inv.Fpdm = dr[1].GetDefaultString().Trim();
                inv.Fphm = dr[2].GetDefaultString().Trim();
                inv.Fplx = dr[3].GetDefaultString().Trim();
                // The trimmed codes "1" to "4" are replaced by display names. Any other code stays
                // as the raw value.
                if (inv.Fplx == "1")
                {
                    inv.Fplx = "增值税专用发票";
                }
                else if (inv.Fplx == "2")
                {
                    inv.Fplx = "增值税普通发票";
                }
                else if (inv.Fplx == "3")
                {
                    inv.Fplx = "机动车销售统一发票";
                }
                else if (inv.Fplx == "4")
                {
                    inv.Fplx = "电子增值税普通发票";
                }
                inv.Gfmc = dr[4].GetDefaultString().Trim();
                inv.Gfsh = dr[5].GetDefaultString().Trim();
                inv.Gfdz = dr[6].GetDefaultString().Trim();
                inv.Gfyh = dr[7].GetDefaultString().Trim();
                inv.Kpje = dr[8].GetDefaultString().Trim();
                inv.Kpsl = dr[9].GetDefaultString();
                inv.Kpse = dr[10].GetDefaultString();
                inv.Kprq = dr[11].GetDefaultString();
                inv.Skr = dr[12].GetDefaultString().Trim();
                inv.Fhr = dr[13].GetDefaultString().Trim();
                inv.Kpr = dr[14].GetDefaultString().Trim();
                inv.Mw = dr[15].GetDefaultString().Trim();
                inv.Xfmc = dr[16].GetDefaultString().Trim();
                inv.Xfsh = dr[17].GetDefaultString().Trim();
                inv.Xfdz = dr[18].GetDefaultString().Trim();
                inv.Xfyh = dr[19].GetDefaultString().Trim();
                inv.Kpjh = dr[20].GetDefaultString().Trim();
                // Bz receives column 21, the '蓝字' or '红字' label computed from kpje+kpse, while the
                // stored bz column goes to Mark below. For kpje 100 and kpse 13 the label is '蓝字';
                // for -100 and -13 it is '红字'.
                inv.Bz = dr[21].GetDefaultString();
                inv.Zfbz = dr[22].GetDefaultString();
                // Only "0" maps to "正常"; every other value maps to "作废".
                if (inv.Zfbz == "0")
                {
                    inv.Zfbz = "正常";
                }
                else
                {
                    inv.Zfbz = "作废";
                }
                inv.Qdbz = dr[23].GetDefaultString();
                inv.Billcode = dr[24].GetDefaultString().Trim();
                inv.Createddate = dr[25].GetDefaultString().Trim();
                inv.Status = dr[26].GetDefaultString().Trim();
                inv.Extracteddate = dr[27].GetDefaultString().Trim();
                inv.Spbm = dr[28].GetDefaultString();
                inv.Spmc = dr[29].GetDefaultString().Trim();
                inv.Spgg = dr[30].GetDefaultString().Trim();
                inv.Spdw = dr[31].GetDefaultString().Trim();
                inv.Spsm = dr[32].GetDefaultString().Trim();
                inv.Spsl = dr[33].GetDefaultString();
                inv.Spslv = dr[34].GetDefaultString().Trim();
                inv.Spje = dr[35].GetDefaultString().Trim();
                inv.Spdj = dr[36].GetDefaultString().Trim();
                inv.Hsjbj = dr[37].GetDefaultString().Trim();
                inv.Zkhbj = dr[38].GetDefaultString();
                inv.Flbm = dr[39].GetDefaultString().Trim();
                // Jshj here is the header total kpje+kpse, repeated on every detail line of the
                // same invoice.
                inv.Jshj = dr[40].GetDefaultString().Trim();
                inv.Mark = dr[41].GetDefaultString().Trim();
                // Spse comes from column 42, the last column of this select list.
                inv.Spse = dr[42].GetDefaultString().Trim();

                invoices.Add(inv);
                rowIndex++;
            }
            return invoices;
        }
        #endregion

        #region public List<Invoicesxx> GetInvoicesByCondition(Invoicesxx invoice,Pagerxx pager)
        /// <summary>
        /// Returns one page of invoices, one row per invoice (code and number), matching the same
        /// filters as GetAllInvoices. The details join is collapsed by "group by a.fpdm,a.fphm":
        /// distinct tax rates (as percentages) and goods names are concatenated with group_concat,
        /// while the other b.* columns come from an arbitrary detail row of the group.
        /// Pager.Pagenum is the page size (LIMIT) and Pager.Rownum the number of rows skipped
        /// (OFFSET); with Pagenum 20 and Rownum 40 the third page of 20 is returned.
        /// </summary>
        public List<Invoicesxx> GetInvoicesByCondition(Invoicesxx invoice, Pagerxx pager)
        {
            // The spmc filter runs on detail rows before the group by. With a name filter set, the
            // concatenated spmc and the single b.* fields only come from lines that matched, and
            // an invoice with no matching line drops out.
            List<Invoicesxx> invoices = new List<Invoicesxx>();
            // Column positions stay the same as in GetAllInvoices up to jshj, so the same
            // index-based mapping can be used. This query selects no bz or spse columns after
            // jshj.
            string strSql = @"select a.id,a.fpdm,a.fphm,a.fplx,a.gfmc,a.gfsh,a.gfdz,a.gfyh, a.kpje,group_concat(distinct printf('%g%%',a.kpsl*100)) as kpsl, a.kpse,a.kprq,a.skr,a.fhr,a.kpr,a.mw,a.xfmc,a.xfsh,a.xfdz,a.xfyh,
            a.kpjh,(case when (a.kpje + a.kpse)>0 then '蓝字' else '红字' end) as zt,a.zfbz,a.qdbz,a.billcode,a.createddate,a.status,a.extracteddate,
            b.spbm,group_concat(distinct b.spmc) as spmc,b.spgg,b.spdw,b.spsm,b.spsl,b.spslv,b.spje,b.spdj,b.hsjbj,b.zkhbj,b.flbm,(kpje+kpse) as jshj
            from invoices a left join invoice_details b on  a.id=b.invoice_id
            where a.kprq>=@kpkssj and a.kprq<=@kpjssj and (a.xfmc=@xfmc or (case when @gfsh='' and @tyxydm='' then 1=1 else a.xfsh in(@gfsh,@tyxydm) end)) and (case when @gfdw='' then 1=1 else a.gfmc like '%' || @gfdw || '%' end) 
            and (case when @zfbz='-1' then 1=1 else a.zfbz=@zfbz end) and (case when @spmc='' then 1=1 else b.spmc like '%' || @spmc || '%' end)
            and (case when @fphm='' then 1=1 else a.fphm like '%' || @fphm || '%' end) and (case when @fplx='-1' then 1=1 else a.fplx=@fplx end) 
            and (case when @kpsl='-1' then 1=1 else a.kpsl=@kpsl end)
            and (case when @bz='全部' then 1=1 when @bz='蓝字' then (a.kpje + a.kpse)>0 else (a.kpje + a.kpse)<=0 end)
            group by a.fpdm,a.fphm
            order by a.fphm desc,a.fpdm
            limit @pagenum offset @rownum";
            // Parameters are matched by name, so the order differing from the other methods does
            // not change the binding.
            SQLiteParameter[] paras = new SQLiteParameter[]{
                new SQLiteParameter("@kpkssj",invoice.Kpksrq),
                new SQLiteParameter("@kpjssj",invoice.Kpjsrq),
                new SQLiteParameter("@gfdw",invoice.Gfmc),
                new SQLiteParameter("@gfsh",InitData.CurKhxxNsrsbh),
                new SQLiteParameter("@tyxydm",InitData.CurKhxxTyshdm),
                new SQLiteParameter("@xfmc",InitData.CurKhxxName),
                new SQLiteParameter("@zfbz",invoice.Zfbz),
                new SQLiteParameter("@fphm",invoice.Fphm),
                new SQLiteParameter("@fplx",invoice.Fplx),
                new SQLiteParameter("@spmc",invoice.Spmc),
                new SQLiteParameter("@bz",invoice.Bz),
                new SQLiteParameter("@kpsl",invoice.Kpsl),
                new SQLiteParameter("@rownum",pager.Rownum),
                new SQLiteParameter("@pagenum",pager.Pagenum)
            };
            DataTable dt = DALSQLiteFactory.Instance.CreateCommonOperatingStroageInstance().ExecuteQuery(strSql, paras);
            // Id restarts at 1 on every page, so with Rownum 40 the first row of the page still
            // gets Id 1, not 41.
            int rowIndex = 1;
            foreach (DataRow dr in dt.Rows)
            {
                Invoicesxx inv = new Invoicesxx();
                inv.Id = rowIndex;
                inv.Fpdm = dr[1].GetDefaultString().Trim();
                inv.Fphm = dr[2].GetDefaultString().Trim();
                inv.Fplx = dr[3].GetDefaultString().Trim();
                if (inv.Fplx == "1")
                {
                    inv.Fplx = "增值税专用发票";
                }
                else if (inv.Fplx == "2")
                {
                    inv.Fplx = "增值税普通发票";
                }
                else if (inv.Fplx == "3")
                {
                    inv.Fplx = "机动车销售统一发票";
                }
                else if (inv.Fplx == "4")
                {
                    inv.Fplx = "电子增值税普通发票";
                }
                inv.Gfmc = dr[4].GetDefaultString().Trim();
                inv.Gfsh = dr[5].GetDefaultString().Trim();
                inv.Gfdz = dr[6].GetDefaultString().Trim();
                inv.Gfyh = dr[7].GetDefaultString().Trim();
                inv.Kpje = dr[8].GetDefaultString().Trim();
                // Kpsl is the group_concat text built in SQL, such as "13%", not the raw rate that
                // GetAllInvoices reads.
                inv.Kpsl = dr[9].GetDefaultString();
                inv.Kpse = dr[10].GetDefaultString();
                inv.Kprq = dr[11].GetDefaultString();
                inv.Skr = dr[12].GetDefaultString().Trim();
                inv.Fhr = dr[13].GetDefaultString().Trim();
                inv.Kpr = dr[14].GetDefaultString().Trim();
                inv.Mw = dr[15].GetDefaultString().Trim();
                inv.Xfmc = dr[16].GetDefaultString().Trim();
                inv.Xfsh = dr[17].GetDefaultString().Trim();
                inv.Xfdz = dr[18].GetDefaultString().Trim();
                inv.Xfyh = dr[19].GetDefaultString().Trim();
                inv.Kpjh = dr[20].GetDefaultString().Trim();
                // As in GetAllInvoices, Bz gets the computed '蓝字' or '红字' label from column 21.
                inv.Bz = dr[21].GetDefaultString();
                inv.Zfbz = dr[22].GetDefaultString();
                if (inv.Zfbz == "0")
                {
                    inv.Zfbz = "正常";
                }
                else
                {
                    inv.Zfbz = "作废";
                }
                inv.Qdbz = dr[23].GetDefaultString();
                inv.Billcode = dr[24].GetDefaultString().Trim();
                inv.Createddate = dr[25].GetDefaultString().Trim();
                inv.Status = dr[26].GetDefaultString().Trim();
                inv.Extracteddate = dr[27].GetDefaultString().Trim();
                inv.Spbm = dr[28].GetDefaultString();
                inv.Spmc = dr[29].GetDefaultString().Trim();
                inv.Spgg = dr[30].GetDefaultString().Trim();
                inv.Spdw = dr[31].GetDefaultString().Trim();
                inv.Spsm = dr[32].GetDefaultString().Trim();
                inv.Spsl = dr[33].GetDefaultString();
                inv.Spslv = dr[34].GetDefaultString().Trim();
                inv.Spje = dr[35].GetDefaultString().Trim();
                inv.Spdj = dr[36].GetDefaultString().Trim();
                inv.Hsjbj = dr[37].GetDefaultString().Trim();
                inv.Zkhbj = dr[38].GetDefaultString();
                inv.Flbm = dr[39].GetDefaultString().Trim();
                // Jshj is the header kpje+kpse of the group. Mark and Spse stay at whatever
                // Invoicesxx initialises them to.
                inv.Jshj = dr[40].GetDefaultString().Trim();
                invoices.Add(inv);
                rowIndex++;
            }
            return invoices;
        }
        #endregion

        #region public List<InvoicesClassStatisticxx> GetInvoicesSumByCondition(Invoicesxx invoice,Pagerxx pager)
        /// <summary>
        /// Returns a single row of totals for kpje, kpse and their sum over the rows selected by
        /// the inner query. The inner query groups and orders as GetInvoicesByCondition does and
        /// holds the LIMIT/OFFSET, so it totals the same page of invoices that the list shows,
        /// each invoice's header amounts once. With no matching rows, SQLite sum() yields NULL and
        /// the strings come back as GetDefaultString's default.
        /// </summary>
        public List<InvoicesClassStatisticxx> GetInvoicesSumByCondition(Invoicesxx invoice, Pagerxx pager)
        {
            List<InvoicesClassStatisticxx> ics = new List<InvoicesClassStatisticxx>();
            // The inner query reads only header amounts, but still joins invoice_details so that
            // the spmc filter can apply. Grouping keeps one row per invoice: an invoice with kpje
            // 100 and three detail lines adds 100 to the total, not 300.
            string strSql = @"select sum(kpje) as kpje,sum(kpse) as kpse,sum(jshj) as jshj from (
                            select a.kpje,a.kpse,(a.kpje+a.kpse) as jshj
                            from invoices a 
                            left join invoice_details b on a.id = b.invoice_id
                            where kprq>=@kpkssj and kprq<=@kpjssj and (xfmc=@xfmc or (case when @gfsh='' and @tyxydm='' then 1=1 else xfsh in(@gfsh,@tyxydm) end)) and (case when @gfdw='' then 1=1 else gfmc like '%' || @gfdw || '%' end) 
                            and (case when @zfbz='-1' then 1=1 else zfbz=@zfbz end) and (case when @spmc='' then 1=1 else b.spmc like '%' || @spmc || '%' end)
                            and (case when @fphm='' then 1=1 else fphm like '%' || @fphm || '%' end) and (case when @fplx='-1' then 1=1 else fplx=@fplx end) 
                            and (case when @kpsl='-1' then 1=1 else kpsl=@kpsl end)
                            and (case when @bz='全部' then 1=1 when @bz='蓝字' then (kpje + kpse)>0 else (kpje + kpse)<=0 end)
                            group by a.fpdm,a.fphm
                            order by a.fphm desc,a.fpdm
                            limit @pagenum offset @rownum) t";
            // To get totals for the page the list shows, pass the same invoice and pager objects
            // that were given to GetInvoicesByCondition. The sentinel rules are the same as there.
            SQLiteParameter[] paras = new SQLiteParameter[]{
                new SQLiteParameter("@kpkssj",invoice.Kpksrq),
                new SQLiteParameter("@kpjssj",invoice.Kpjsrq),
                new SQLiteParameter("@gfsh",InitData.CurKhxxNsrsbh),
                new SQLiteParameter("@tyxydm",InitData.CurKhxxTyshdm),
                new SQLiteParameter("@xfmc",InitData.CurKhxxName),
                new SQLiteParameter("@gfdw",invoice.Gfmc),
                new SQLiteParameter("@zfbz",invoice.Zfbz),
                new SQLiteParameter("@fphm",invoice.Fphm),
                new SQLiteParameter("@fplx",invoice.Fplx),
                new SQLiteParameter("@spmc",invoice.Spmc),
                new SQLiteParameter("@bz",invoice.Bz),
                new SQLiteParameter("@kpsl",invoice.Kpsl),
                new SQLiteParameter("@rownum",pager.Rownum),
                new SQLiteParameter("@pagenum",pager.Pagenum)
            };
            DataTable dt = DALSQLiteFactory.Instance.CreateCommonOperatingStroageInstance().ExecuteQuery(strSql, paras);
            // The loop runs once, since an aggregate with no group by returns exactly one row.
            foreach (DataRow dr in dt.Rows)
            {
                InvoicesClassStatisticxx inv = new InvoicesClassStatisticxx();

                // Hzje receives sum(kpje), Hzse receives sum(kpse), and Jjhj receives their
                // combined sum.
                inv.Hzje = dr[0].GetDefaultString().Trim();
                inv.Hzse = dr[1].GetDefaultString().Trim();
                inv.Jjhj = dr[2].GetDefaultString().Trim();
                ics.Add(inv);
            }
            return ics;
        }
        #endregion

        #region public List<Invoicesxx> GetInvoicesDetailByCondition(string fpdm, string fphm)
        /// <summary>
        /// Returns the detail lines of one invoice, filtered only by fpdm, fphm and the seller
        /// match; there is no date, void or type filter. An invoice with no detail lines still
        /// yields one object, with its detail fields set from the defaults passed below. Id is
        /// again a 1-based position in the result.
        /// </summary>
        public List<Invoicesxx> GetInvoicesDetailByCondition(string fpdm, string fphm)
        {
            List<Invoicesxx> invoices = new List<Invoicesxx>();
            // Lists every detail line of the given invoice (code and number), limited to the current taxpayer
            // as seller. The tax rate spslv is multiplied by 100 so that 0.13 is shown as 13. Here
            // jshj is the per-line amount plus tax (spje + spse), not the header total used
            // elsewhere. Numeric fields fall back to "0" so that callers can parse them.
            string strSql = @"select a.id,fpdm,fphm,fplx,gfmc,gfsh,gfdz,gfyh,kpje,kpsl,kpse,kprq,skr,fhr,kpr,mw,xfmc,xfsh,xfdz,xfyh,
            kpjh,bz,zfbz,qdbz,billcode,createddate,status,extracteddate,
            b.spbm,b.spmc,b.spgg,b.spdw,b.spsm,b.spsl,b.spslv*100 as spslv,b.spje,b.spdj,b.hsjbj,b.zkhbj,b.flbm,(spje + spse) as jshj,spse
            from invoices a left join invoice_details b on  a.id=b.invoice_id
            where fpdm=@fpdm and fphm=@fphm and (xfmc=@xfmc or (case when @gfsh='' and @tyxydm='' then 1=1 else xfsh in(@gfsh,@tyxydm) end))";
            // Every parameter name used in the SQL needs a value here. The three seller values
            // come from InitData as in the other methods.
            SQLiteParameter[] paras = new SQLiteParameter[]{
                new SQLiteParameter("@fpdm",fpdm),
                new SQLiteParameter("@fphm",fphm),
                new SQLiteParameter("@xfmc",InitData.CurKhxxName),
                new SQLiteParameter("@tyxydm",InitData.CurKhxxTyshdm),
                new SQLiteParameter("@gfsh",InitData.CurKhxxNsrsbh)
            };
            DataTable dt = DALSQLiteFactory.Instance.CreateCommonOperatingStroageInstance().ExecuteQuery(strSql, paras);
            int rowIndex = 1;
            foreach (DataRow dr in dt.Rows)
            {
                Invoicesxx inv = new Invoicesxx();
                inv.Id = rowIndex;
                inv.Fpdm = dr[1].GetDefaultString().Trim();
                inv.Fphm = dr[2].GetDefaultString().Trim();
                inv.Fplx = dr[3].GetDefaultString().Trim();
                if (inv.Fplx == "1")
                {
                    inv.Fplx = "增值税专用发票";
                }
                else if (inv.Fplx == "2")
                {
                    inv.Fplx = "增值税普通发票";
                }
                else if (inv.Fplx == "3")
                {
                    inv.Fplx = "机动车销售统一发票";
                }
                else if (inv.Fplx == "4")
                {
                    inv.Fplx = "电子增值税普通发票";
                }
                inv.Gfmc = dr[4].GetDefaultString().Trim();
                inv.Gfsh = dr[5].GetDefaultString().Trim();
                inv.Gfdz = dr[6].GetDefaultString().Trim();
                inv.Gfyh = dr[7].GetDefaultString().Trim();
                // Amounts and rates pass "0" as the GetDefaultString default, unlike the list
                // methods, which pass none.
                inv.Kpje = dr[8].GetDefaultString("0").Trim();
                inv.Kpsl = dr[9].GetDefaultString("0");
                inv.Kpse = dr[10].GetDefaultString("0");
                inv.Kprq = dr[11].GetDefaultString();
                inv.Skr = dr[12].GetDefaultString().Trim();
                inv.Fhr = dr[13].GetDefaultString().Trim();
                inv.Kpr = dr[14].GetDefaultString().Trim();
                inv.Mw = dr[15].GetDefaultString().Trim();
                inv.Xfmc = dr[16].GetDefaultString().Trim();
                inv.Xfsh = dr[17].GetDefaultString().Trim();
                inv.Xfdz = dr[18].GetDefaultString().Trim();
                inv.Xfyh = dr[19].GetDefaultString().Trim();
                inv.Kpjh = dr[20].GetDefaultString().Trim();
                // Here column 21 is the stored bz column, not the '蓝字' or '红字' label, so Bz holds
                // different content than in the list methods.
                inv.Bz = dr[21].GetDefaultString();
                inv.Zfbz = dr[22].GetDefaultString();
                if (inv.Zfbz == "0")
                {
                    inv.Zfbz = "正常";
                }
                else
                {
                    inv.Zfbz = "作废";
                }
                inv.Qdbz = dr[23].GetDefaultString();
                inv.Billcode = dr[24].GetDefaultString().Trim();
                inv.Createddate = dr[25].GetDefaultString().Trim();
                inv.Status = dr[26].GetDefaultString().Trim();
                inv.Extracteddate = dr[27].GetDefaultString().Trim();
                inv.Spbm = dr[28].GetDefaultString();
                inv.Spmc = dr[29].GetDefaultString().Trim();
                inv.Spgg = dr[30].GetDefaultString().Trim();
                inv.Spdw = dr[31].GetDefaultString().Trim();
                inv.Spsm = dr[32].GetDefaultString().Trim();
                inv.Spsl = dr[33].GetDefaultString("0");
                // Spslv arrives already multiplied by 100 in SQL, so a stored 0.09 is read as 9.
                inv.Spslv = dr[34].GetDefaultString("0").Trim();
                inv.Spje = dr[35].GetDefaultString("0").Trim();
                inv.Spdj = dr[36].GetDefaultString("0").Trim();
                inv.Hsjbj = dr[37].GetDefaultString().Trim();
                inv.Zkhbj = dr[38].GetDefaultString();
                inv.Flbm = dr[39].GetDefaultString().Trim();
                // Jshj is this line's spje + spse; for spje 200 and spse 26 it is 226.
                inv.Jshj = dr[40].GetDefaultString("0").Trim();
                // Spse is read from column 41, one position earlier than in GetAllInvoices,
                // because this select list has no extra column between jshj and spse.
                inv.Spse = dr[41].GetDefaultString("0").Trim();
                invoices.Add(inv);
                rowIndex++;
            }
            return invoices;
        }
        #endregion

        #region public List<InvoicesClassStatisticxx> InvoicesClassStatisticByFplx(Invoicesxx invoice)
        /// <summary>
        /// Groups matching invoices by fplx and returns one object per type, with the largest
        /// invoice count first. Counts use count(distinct a.id) because the join repeats an invoice
        /// once per detail line: an invoice with three lines counts once in zfs. The amount sums
        /// run over detail lines (spje, spse), so an invoice without lines adds nothing to hzje.
        /// hzfs counts kpje+kpse &lt;= 0, lzfs counts &gt; 0, and zffs counts invoices with zfbz 1.
        /// </summary>
        public List<InvoicesClassStatisticxx> InvoicesClassStatisticByFplx(Invoicesxx invoice)
        {
            List<InvoicesClassStatisticxx> ics = new List<InvoicesClassStatisticxx>();
            // The void filter uses '2' as its "no filter" value, not the '-1' of the list queries;
            // any other Zfbz is compared directly with zfbz. This query has no buyer, goods or
            // type filter.
            string strSql = @"select fplx,
                            count(distinct a.id) as zfs,
                            count(distinct case when (kpje + kpse)<=0 then a.id end) as hzfs,
                            count(distinct case when (kpje + kpse)>0 then a.id end) as lzfs,
                            count(distinct case when zfbz=1 then a.id end) as zffs,
                            sum(spje) as hzje,
                            sum(spse) as hzse,sum(spje+spse) as jjhj
                            from invoices a left join invoice_details b on  a.id=b.invoice_id
                            where kprq>=@kpkssj and kprq<=@kpjssj and (xfmc=@xfmc or (case when @gfsh='' and @tyxydm='' then 1=1 else xfsh in(@gfsh,@tyxydm) end)) and (case when @zfbz='2' then 1=1 else  zfbz=@zfbz end)
                            group by fplx
                            order by zfs desc";
            SQLiteParameter[] paras = new SQLiteParameter[]{
                new SQLiteParameter("@kpkssj",invoice.Kpksrq),
                new SQLiteParameter("@kpjssj",invoice.Kpjsrq),
                new SQLiteParameter("@gfsh",InitData.CurKhxxNsrsbh),
                new SQLiteParameter("@tyxydm",InitData.CurKhxxTyshdm),
                new SQLiteParameter("@xfmc",InitData.CurKhxxName),
                new SQLiteParameter("@zfbz",invoice.Zfbz)
            };
            DataTable dt = DALSQLiteFactory.Instance.CreateCommonOperatingStroageInstance().ExecuteQuery(strSql, paras);
            foreach (DataRow dr in dt.Rows)
            {
                InvoicesClassStatisticxx inv = new InvoicesClassStatisticxx();
                inv.Fplx = dr[0].GetDefaultString().Trim();
                // Uses the same code-to-name mapping as the list methods; unknown codes stay
                // unchanged.
                if (inv.Fplx == "1")
                {
                    inv.Fplx = "增值税专用发票";
                }
                else if (inv.Fplx == "2")
                {
                    inv.Fplx = "增值税普通发票";
                }
                else if (inv.Fplx == "3")
                {
                    inv.Fplx = "机动车销售统一发票";
                }
                else if (inv.Fplx == "4")
                {
                    inv.Fplx = "电子增值税普通发票";
                }
                // The counts and sums pass "0" as the default. A sum over a group whose invoices
                // have no detail lines is NULL in SQLite.
                inv.Zfs = dr[1].GetDefaultString("0");
                inv.Hzfs = dr[2].GetDefaultString("0").Trim();
                inv.Lzfs = dr[3].GetDefaultString("0").Trim();
                inv.Zffs = dr[4].GetDefaultString("0").Trim();
                inv.Hzje = dr[5].GetDefaultString("0").Trim();
                inv.Hzse = dr[6].GetDefaultString("0");
                inv.Jjhj = dr[7].GetDefaultString("0").Trim();
                ics.Add(inv);
            }
            return ics;
        }
        #endregion

        #region public List<InvoicesClassStatisticxx> InvoicesClassStatisticByGhdw(Invoicesxx invoice)
        /// <summary>
        /// Returns the same statistics grouped by buyer name gfmc, with an extra buyer filter: ''
        /// keeps all buyers, otherwise it is a LIKE substring match on gfmc. Groups form on the
        /// exact stored gfmc, so names that differ in spacing fall into separate groups.
        /// </summary>
        public List<InvoicesClassStatisticxx> InvoicesClassStatisticByGhdw(Invoicesxx invoice)
        {
            List<InvoicesClassStatisticxx> ics = new List<InvoicesClassStatisticxx>();
            string strSql = @"select gfmc,
                            count(distinct a.id) as zfs,
                            count(distinct case when (kpje + kpse)<=0 then a.id end) as hzfs,
                            count(distinct case when (kpje + kpse)>0 then a.id end) as lzfs,
                            count(distinct case when zfbz=1 then a.id end) as zffs,
                            sum(spje) as hzje,
                            sum(spse) as hzse,sum(spje+spse) as jjhj
                            from invoices a left join invoice_details b on  a.id=b.invoice_id
                            where kprq>=@kpkssj and kprq<=@kpjssj and (xfmc=@xfmc or (case when @gfsh='' and @tyxydm='' then 1=1 else xfsh in(@gfsh,@tyxydm) end))
                            and (case when @gfdw='' then 1=1 else gfmc like '%' || @gfdw || '%' end)   and (case when @zfbz='2' then 1=1 else  zfbz=@zfbz end) 
                            group by gfmc
                            order by zfs desc";
            SQLiteParameter[] paras = new SQLiteParameter[]{
                new SQLiteParameter("@kpkssj",invoice.Kpksrq),
                new SQLiteParameter("@kpjssj",invoice.Kpjsrq),
                new SQLiteParameter("@gfsh",InitData.CurKhxxNsrsbh),
                new SQLiteParameter("@tyxydm",InitData.CurKhxxTyshdm),
                new SQLiteParameter("@xfmc",InitData.CurKhxxName),
                new SQLiteParameter("@gfdw",invoice.Gfmc),
                new SQLiteParameter("@zfbz",invoice.Zfbz)
            };
            DataTable dt = DALSQLiteFactory.Instance.CreateCommonOperatingStroageInstance().ExecuteQuery(strSql, paras);
            foreach (DataRow dr in dt.Rows)
            {
                InvoicesClassStatisticxx inv = new InvoicesClassStatisticxx();
                // The buyer name goes into Fplx, the field that carries the grouping key in every
                // statistic result.
                inv.Fplx = dr[0].GetDefaultString().Trim();
                inv.Zfs = dr[1].GetDefaultString("0");
                inv.Hzfs = dr[2].GetDefaultString("0").Trim();
                inv.Lzfs = dr[3].GetDefaultString("0").Trim();
                inv.Zffs = dr[4].GetDefaultString("0").Trim();
                inv.Hzje = dr[5].GetDefaultString("0").Trim();
                inv.Hzse = dr[6].GetDefaultString("0");
                inv.Jjhj = dr[7].GetDefaultString("0").Trim();
                ics.Add(inv);
            }
            return ics;
        }
        #endregion

        #region public List<InvoicesClassStatisticxx> InvoicesClassStatisticBySl(Invoicesxx invoice)
        /// <summary>
        /// Returns the same statistics grouped by the header rate kpsl, with the same '2' sentinel
        /// for the void filter. The key is grouped as stored but reported as kpsl*100, so a stored
        /// 0.13 is scaled to 13.
        /// </summary>
        public List<InvoicesClassStatisticxx> InvoicesClassStatisticBySl(Invoicesxx invoice)
        {
            List<InvoicesClassStatisticxx> ics = new List<InvoicesClassStatisticxx>();
            string strSql = @"select kpsl*100 as kpsl ,
                            count(distinct a.id) as zfs,
                            count(distinct case when (kpje + kpse)<=0 then a.id end) as hzfs,
                            count(distinct case when (kpje + kpse)>0 then a.id end) as lzfs,
                            count(distinct case when zfbz=1 then a.id end) as zffs,
                            sum(spje) as hzje,
                            sum(spse) as hzse,sum(spje+spse) as jjhj
                            from invoices a left join invoice_details b on  a.id=b.invoice_id
                            where kprq>=@kpkssj and kprq<=@kpjssj and (xfmc=@xfmc or (case when @gfsh='' and @tyxydm='' then 1=1 else xfsh in(@gfsh,@tyxydm) end)) and (case when @zfbz='2' then 1=1 else  zfbz=@zfbz end)
                            group by kpsl
                            order by zfs desc";
            SQLiteParameter[] paras = new SQLiteParameter[]{
                new SQLiteParameter("@kpkssj",invoice.Kpksrq),
                new SQLiteParameter("@kpjssj",invoice.Kpjsrq),
                new SQLiteParameter("@gfsh",InitData.CurKhxxNsrsbh),
                new SQLiteParameter("@tyxydm",InitData.CurKhxxTyshdm),
                new SQLiteParameter("@xfmc",InitData.CurKhxxName),
                new SQLiteParameter("@zfbz",invoice.Zfbz)
            };
            DataTable dt = DALSQLiteFactory.Instance.CreateCommonOperatingStroageInstance().ExecuteQuery(strSql, paras);
            foreach (DataRow dr in dt.Rows)
            {
                InvoicesClassStatisticxx inv = new InvoicesClassStatisticxx();
                // The scaled rate goes into Fplx, the field used for the grouping key.
                inv.Fplx = dr[0].GetDefaultString().Trim();
                inv.Zfs = dr[1].GetDefaultString("0");
                inv.Hzfs = dr[2].GetDefaultString("0").Trim();
                inv.Lzfs = dr[3].GetDefaultString("0").Trim();
                inv.Zffs = dr[4].GetDefaultString("0").Trim();
                inv.Hzje = dr[5].GetDefaultString("0").Trim();
                inv.Hzse = dr[6].GetDefaultString("0");
                inv.Jjhj = dr[7].GetDefaultString("0").Trim();
                ics.Add(inv);
            }
            return ics;
        }
        #endregion

        #region public List<InvoicesClassStatisticxx> InvoicesClassStatisticBySpmc(Invoicesxx invoice)
        /// <summary>
        /// Returns the same statistics grouped by the goods name spmc of the detail lines. An
        /// invoice with lines under two names counts in both groups, so zfs summed over all groups
        /// can exceed the number of invoices. Invoices with no lines form one group with NULL spmc,
        /// which drops out once a spmc filter is set, because LIKE on NULL is not true.
        /// </summary>
        public List<InvoicesClassStatisticxx> InvoicesClassStatisticBySpmc(Invoicesxx invoice)
        {
            List<InvoicesClassStatisticxx> ics = new List<InvoicesClassStatisticxx>();
            // The spmc filter is '' for all names, otherwise a LIKE substring match on b.spmc; the
            // void filter again treats '2' as "no filter".
            string strSql = @"select spmc, count(distinct a.id) as zfs,
                            count(distinct case when (kpje + kpse)<=0 then a.id end) as hzfs,
                            count(distinct case when (kpje + kpse)>0 then a.id end) as lzfs,
                            count(distinct case when zfbz=1 then a.id end) as zffs,
                            sum(spje) as hzje,
                            sum(spse) as hzse,sum(spje+spse) as jjhj
                            from invoices a left join invoice_details b on  a.id=b.invoice_id
                            where kprq>=@kpkssj and kprq<=@kpjssj and (xfmc=@xfmc or (case when @gfsh='' and @tyxydm='' then 1=1 else xfsh in(@gfsh,@tyxydm) end)) 
                            and (case when @spmc='' then 1=1 else b.spmc like '%' || @spmc || '%' end)   and (case when @zfbz='2' then 1=1 else  zfbz=@zfbz end)
                            group by spmc
                            order by zfs desc";
            SQLiteParameter[] paras = new SQLiteParameter[]{
                new SQLiteParameter("@kpkssj",invoice.Kpksrq),
                new SQLiteParameter("@kpjssj",invoice.Kpjsrq),
                new SQLiteParameter("@gfsh",InitData.CurKhxxNsrsbh),
                new SQLiteParameter("@tyxydm",InitData.CurKhxxTyshdm),
                new SQLiteParameter("@xfmc",InitData.CurKhxxName),
                new SQLiteParameter("@spmc",invoice.Spmc),
                new SQLiteParameter("@zfbz",invoice.Zfbz)
            };
            DataTable dt = DALSQLiteFactory.Instance.CreateCommonOperatingStroageInstance().ExecuteQuery(strSql, paras);
            foreach (DataRow dr in dt.Rows)
            {
                InvoicesClassStatisticxx inv = new InvoicesClassStatisticxx();
                // The goods name goes into Fplx, as the grouping key does in the other statistic
                // methods.
                inv.Fplx = dr[0].GetDefaultString().Trim();
                inv.Zfs = dr[1].GetDefaultString("0");
                inv.Hzfs = dr[2].GetDefaultString("0").Trim();
                inv.Lzfs = dr[3].GetDefaultString("0").Trim();
                inv.Zffs = dr[4].GetDefaultString("0").Trim();
                inv.Hzje = dr[5].GetDefaultString("0").Trim();
                inv.Hzse = dr[6].GetDefaultString("0");
                inv.Jjhj = dr[7].GetDefaultString("0").Trim();
                ics.Add(inv);
            }
            return ics;
        }
        #endregion
    }
}
