/*
 * Holds process-wide mutable state in static members: the current customer's identifiers and area
 * code, account-set details, import settings and workflow flags.
 * InvoicesxxManager.SyncCustomerInfo reads CurKhxxId to build its request and writes
 * CurKhxxNsrsbh, CurKhxxTyshdm and AreaCode from the reply. Those three values are therefore
 * current only after that sync has completed.
 */
using DalmeVel.Models;
using DalmeVel.Services;
using DalmeVel.Utilities;
using SelbeVan.Ui;
using SelbeVan.Models;
using System.Collections.Generic;
using System.Windows;

namespace SelbeVan.Business
{
    public static class InitData
    {
        /// <summary>
        /// (基础数据)当前客户信息编号
        /// </summary>
        public static string CurKhxxId { get; set; }

        /// <summary>
        /// (基础数据)当前客户名称
        /// </summary>
        public static string CurKhxxName { get; set; }

        /// <summary>
        /// Written by SyncCustomerInfo from the reply's gsswdjNo. A null or empty value is stored
        /// as an empty string, so after a successful sync this is never null.
        /// </summary>
        public static string CurKhxxNsrsbh { get; set; }

        /// <summary>
        /// Follows the same rule as CurKhxxNsrsbh, but is taken from tyshxyDm.
        /// </summary>
        public static string CurKhxxTyshdm { get; set; }

        /// <summary>
        /// 当前客户所在地区编码
        /// </summary>
        public static string AreaCode { get; set; }

        /// <summary>
        /// 当前状态窗口
        /// </summary>
        public static Window CurrentWindow = null;

        /// <summary>
        /// SAP账套信息
        /// </summary>
        public static Ztinfo SAPZtxx = new Ztinfo();
        /// <summary>
        /// SAP账套信息
        /// </summary>
        public static List<Ztinfo> SAPZtxxs = new List<Ztinfo>();

        /// <summary>
        /// 是否第一次导入账套数据
        /// </summary>
        public static bool IsFirstImport = true;

        /// <summary>
        /// 期初业务流程是否完成
        /// </summary>
        public static bool IsFinish = false;

        public static string StartPeriodYear;

        public static string StartPeriodMonth;
        /// <summary>
        /// 采集方式， "账套导入" 或者 "软件数据抽取"
        /// </summary>
        public static string ImportType = "账套导入";

        public static bool IsLoadBDData = false;

        public static bool IsFirstLoad = false;

        public static string InitVersion;

        public static string CheckOutKjQj;

    }
}
