using System;
using System.Collections.Generic;

namespace DalmeVel.Models
{
    /// <summary>
    /// 科目表信息实体类
    /// </summary>
    public class SAPKmxx:ICloneable
    {
        /// <summary>
        /// 科目Id
        /// </summary>
        public string id { set; get; }
        /// <summary>
        /// 科目代码
        /// </summary>
        public string kmDm { set; get; }
        /// <summary>
        /// 科目名称
        /// </summary>
        public string kmMc { set; get; }
        /// <summary>
        /// 余额方向
        /// </summary>
        public string yeFx { set; get; }
        /// <summary>
        /// 科目类别
        /// </summary>
        public string kmlbCode { set; get; }
        /// <summary>
        /// 往来单位类别
        /// </summary>
        public string wldwKind { set; get; }
        /// <summary>
        /// 是否有子节点
        /// </summary>
        public string isParent { set; get; }
        /// <summary>
        /// 拼音全称
        /// </summary>
        public string kmPyAll { set; get; }
        /// <summary>
        /// 拼音首字母
        /// </summary>
        public string kmPySzm { set; get; }
        /// <summary>
        /// 父节点。Y为父节点
        /// </summary>
        public string addChild { set; get; }
        /// <summary>
        /// 父节点Id
        /// </summary>
        public string parentId { set; get; }
        /// <summary>
        /// 往来单位核算类型
        /// </summary>
        public string wbhsLx { get; set; }
        /// <summary>
        /// 科目对应的币种列表
        /// </summary>
        public List<CurrencyList> currencyList { set; get; }

        /// <summary>
        /// MemberwiseClone is shallow, so the copy shares the same currencyList instance; changing
        /// that list through one object changes it for both.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Every field is text; isNative is Y or N, as its comment states, and exchangeRate must be
    /// parsed before use in arithmetic.
    /// </summary>
    public class CurrencyList
    {
        //汇率
        public string exchangeRate { set; get; }

        //币种编号
        public string hbBh { set; get; }

        /// <summary>
        /// Currency name.
        /// </summary>
        public string hbMc { set; get; }

        //所属币种的Id
        public string id { set; get; }

        //是否是本位币？Y：本位币 N：不是本位币
        public string isNative { set; get; }
    }
}
