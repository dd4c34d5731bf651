using SelbeVan.Models;
using System.Collections.Generic;

namespace SelbeVan.Repositories
{
    /// <summary>
    /// Contract for the local invoice store that InvoicesxxManager reaches through SQLiteManager.
    /// ByFplx, BySpmc, ByGhdw and BySl group captured invoices by invoice type, product name, buyer
    /// and tax rate, as their summaries state. They return InvoicesClassStatisticxx rows. Paged
    /// queries take a Pagerxx alongside the Invoicesxx filter.
    /// </summary>
    public interface ILocalInvoicesStorage
    {
        /// <summary>
        /// 是否有抓取成功的发票记录
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        bool GetIsSuccessInvoices(string userName);

        /// <summary>
        /// 获取输出发票抓取信息
        /// </summary>
        /// <returns></returns>
        List<Invoicesxx> GetAllInvoices(Invoicesxx invoicesxx);

        /// <summary>
        /// 根据条件查询输出发票抓取信息
        /// </summary>
        /// <returns></returns>
        List<Invoicesxx> GetInvoicesByCondition(Invoicesxx invoice, Pagerxx pager);

        /// <summary>
        /// 根据条件查询输出发票抓取信息汇总
        /// </summary>
        /// <returns></returns>
        List<InvoicesClassStatisticxx> GetInvoicesSumByCondition(Invoicesxx invoice, Pagerxx pager);

        /// <summary>
        /// 根据条件查询输出发票抓取明细信息
        /// </summary>
        /// <returns></returns>
        List<Invoicesxx> GetInvoicesDetailByCondition(string fpdm, string fphm);
        /// <summary>
        /// 根据发票类型分类统计
        /// </summary>
        /// <param name="invoice"></param>
        /// <returns></returns>
        List<InvoicesClassStatisticxx> InvoicesClassStatisticByFplx(Invoicesxx invoice);
        /// <summary>
        /// 根据商品名称分类统计
        /// </summary>
        /// <param name="invoice"></param>
        /// <returns></returns>
        List<InvoicesClassStatisticxx> InvoicesClassStatisticBySpmc(Invoicesxx invoice);
        /// <summary>
        /// 根据购货单位名称分类统计
        /// </summary>
        /// <param name="invoice"></param>
        /// <returns></returns>
        List<InvoicesClassStatisticxx> InvoicesClassStatisticByGhdw(Invoicesxx invoice);
        /// <summary>
        /// 根据税率分类统计
        /// </summary>
        /// <param name="invoice"></param>
        /// <returns></returns>
        List<InvoicesClassStatisticxx> InvoicesClassStatisticBySl(Invoicesxx invoice);
    }
}
