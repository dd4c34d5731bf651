/*
 * Gives the UI a thin layer over local invoice storage and a customer-info sync. Each query method
 * asks SQLiteManager.CreateLocalInvoicesStorageInstance for a storage object and forwards its
 * arguments unchanged, so the results are exactly what that storage returns. SyncCustomerInfo
 * starts an asynchronous lookup for InitData.CurKhxxId and copies the reply into InitData. When
 * the caller asks for it, SyncCustomerInfoComplete is raised afterwards, so subscribers must
 * attach before calling.
 */
using SelbeVan.Models;
using SelbeVan.Repositories;
using SelbeVan.Ui;
using SelbeVan.Business;
using DalmeVel.Models;
using DalmeVel.Services;
using System;
using System.Collections.Generic;

namespace SelbeVan.Business
{
    public class InvoicesxxManager
    {
        /// <summary>
        /// A public delegate field rather than an event, so any holder can replace or invoke it. It
        /// is raised with a null sender, and its Result is null when the request failed.
        /// </summary>
        public EventHandler<ServiceEventArgs<Customer>> SyncCustomerInfoComplete;
        public bool GetIsSuccessInvoices(string userName)
        {
            // The storage is requested again on every call, so this class keeps no storage
            // reference of its own.
            return SQLiteManager.CreateLocalInvoicesStorageInstance().GetIsSuccessInvoices(userName);
        }

        /// <summary>
        /// 获取输出发票抓取信息
        /// </summary>
        /// <returns></returns>
        public List<Invoicesxx> GetInvoicesxx(Invoicesxx invoicesxx)
        {
            return SQLiteManager.CreateLocalInvoicesStorageInstance().GetAllInvoices(invoicesxx);
        }

        /// <summary>
        /// 根据条件查询输出发票抓取信息
        /// </summary>
        /// <returns></returns>
        public List<Invoicesxx> GetInvoicesByCondition(Invoicesxx invoice, Pagerxx pager)
        {
            return SQLiteManager.CreateLocalInvoicesStorageInstance().GetInvoicesByCondition(invoice, pager);
        }

        /// <summary>
        /// 根据条件查询输出发票抓取对应类型的金额合计
        /// </summary>
        /// <returns></returns>
        public List<InvoicesClassStatisticxx> GetInvoicesSumByCondition(Invoicesxx invoice, Pagerxx pager)
        {
            return SQLiteManager.CreateLocalInvoicesStorageInstance().GetInvoicesSumByCondition(invoice, pager);
        }


        /// <summary>
        /// 根据条件查询输出发票抓取明细
        /// </summary>
        /// <returns></returns>
        public List<Invoicesxx> GetInvoicesDetailByCondition(string fpdm, string fphm)
        {
            return SQLiteManager.CreateLocalInvoicesStorageInstance().GetInvoicesDetailByCondition(fpdm, fphm);
        }
        /// <summary>
        /// 根据发票类型分类统计
        /// </summary>
        /// <param name="invoice"></param>
        /// <returns></returns>
        public List<InvoicesClassStatisticxx> GetInvoicesByFplx(Invoicesxx invoice)
        {
            return SQLiteManager.CreateLocalInvoicesStorageInstance().InvoicesClassStatisticByFplx(invoice);
        }

        /// <summary>
        /// 根据商品名称分类统计
        /// </summary>
        /// <param name="invoice"></param>
        /// <returns></returns>
        public List<InvoicesClassStatisticxx> GetInvoicesBySpmc(Invoicesxx invoice)
        {
            return SQLiteManager.CreateLocalInvoicesStorageInstance().InvoicesClassStatisticBySpmc(invoice);
        }
        /// <summary>
        /// 根据购货单位名称分类统计
        /// </summary>
        /// <param name="invoice"></param>
        /// <returns></returns>
        public List<InvoicesClassStatisticxx> GetInvoicesByGhdw(Invoicesxx invoice)
        {
            return SQLiteManager.CreateLocalInvoicesStorageInstance().InvoicesClassStatisticByGhdw(invoice);
        }
        /// <summary>
        /// 根据税率分类统计
        /// </summary>
        /// <param name="invoice"></param>
        /// <returns></returns>
        public List<InvoicesClassStatisticxx> GetInvoicesBySl(Invoicesxx invoice)
        {
            return SQLiteManager.CreateLocalInvoicesStorageInstance().InvoicesClassStatisticBySl(invoice);
        }

        /// <summary>
        /// 查询客户信息
        /// </summary>
        public void SyncCustomerInfo(bool isNeedReturn = false)
        {
            // A new service is created on each sync, and its handlers below capture isNeedReturn
            // and this for the callback.
            var service = new FiscalAssistantService();
            // Both handlers are attached before AsyncKhxxInfo is called so a reply cannot arrive
            // with nobody listening.
            service.SyncCustomerInfoCompleted += (sender1, e1) =>
            {
                var result = e1.Result;
                // Null and empty are both normalised to an empty string. Later readers of InitData
                // therefore see "" rather than null for a missing identifier.
                if (!string.IsNullOrEmpty(result.gsswdjNo))
                {
                    InitData.CurKhxxNsrsbh = result.gsswdjNo;
                }
                else
                {
                    InitData.CurKhxxNsrsbh = "";
                }
                if (!string.IsNullOrEmpty(result.tyshxyDm))
                {
                    InitData.CurKhxxTyshdm = result.tyshxyDm;
                }
                else
                {
                    InitData.CurKhxxTyshdm = "";
                }

                // Unlike the two identifiers above, this is copied without normalising and may be
                // null. ChangeAreaCodeForGxrzUtil.GetWebUrl returns an empty string for a null
                // value or one shorter than two characters.
                InitData.AreaCode = result.areaCode;

                // Listeners are notified only when isNeedReturn is true. Otherwise the sync
                // silently updates InitData.
                if (isNeedReturn)
                    this.SyncCustomerInfoComplete?.Invoke(null, new ServiceEventArgs<Customer>(result));
            };
            service.WebErrorOccurred += (sender2, e2) =>
            {
                // ShowDialog blocks until the message window closes, so listeners hear of the
                // failure only after the user dismisses it. On this path InitData keeps its
                // previous values.
                new ResultMsgWindow(e2.Result).ShowDialog();
                if (isNeedReturn)
                    this.SyncCustomerInfoComplete?.Invoke(null, new ServiceEventArgs<Customer>(null));
            };
            // Uses whatever CurKhxxId holds at call time, so it must be set before syncing.
            service.AsyncKhxxInfo(InitData.CurKhxxId);
        }
    }
}
