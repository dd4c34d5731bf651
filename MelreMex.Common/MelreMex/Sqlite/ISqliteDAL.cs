using System;
using System.Collections.Generic;
using System.Xml.Schema;
using MelreMex.Model;

namespace MelreMex.Sqlite
{
    public interface ISoftwarePathStorage
    {
        bool Create(List<SoftwarePathInfo> paths);

        List<SoftwarePathInfo> GetSoftwarePaths();

    }

    public interface IUserStorage
    {
        /// <summary>
        /// 获取用户
        /// </summary>
        /// <returns></returns>
        UserInfo GetLastUser();

        /// <summary>
        /// 更新首次提取标记
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        bool UpdateFirstExtractionFlag(string userName);

        /// <summary>
        /// 更新安装成功标记
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        bool UpdateInstallationFlag(string userName);

    }

    public interface IInvoiceStorage
    {
        /// <summary>
        /// 获取未上传的增值税发票
        /// </summary>
        /// <returns></returns>
        List<InvoiceInfo> GetUntreatedInvoices();
        /// <summary>
        /// 创建发票
        /// </summary>
        /// <param name="invoice"></param>
        /// <param name="isOverwriteLocalData">是否覆盖原有数据</param>
        /// <returns></returns>
        bool Create(InvoiceInfo invoice, bool isOverwriteLocalData);
        /// <summary>
        /// 设置发票已上传成功
        /// </summary>
        /// <param name="fphm"></param>
        /// <returns></returns>
        bool SetSuccessUploadFlag(List<string> fphm);
        /// <summary>
        /// 设置发票上传中标记
        /// </summary>
        /// <param name="fphm"></param>
        /// <returns></returns>
        bool SetUploadingFlag(List<string> fphm);
        /// <summary>
        /// 设置发票上传失败
        /// </summary>
        /// <param name="fphm"></param>
        /// <returns></returns>
        bool SetFailUploadFlag(List<string> fphm);
        /// <summary>
        /// 发票作废
        /// </summary>
        /// <param name="invoice"></param>
        /// <returns></returns>
        bool InvoiceCancellation(InvoiceInfo invoice);

        /// <summary>
        /// It returns the start and end dates for the given taxpayer number, and Extract sends them
        /// as Date_Start and Date_End.
        /// </summary>
        Tuple<string, string> GetStartDateAndEndDate(string sh);
    }
}
