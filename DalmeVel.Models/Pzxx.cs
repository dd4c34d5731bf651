using System.Collections.Generic;
using System.Xml.Serialization;

namespace DalmeVel.Models
{
    /// <summary>
    /// Voucher header; its lines are held in pzmxList, which may be null when there are none.
    /// </summary>
    public class Pzxx
    {
        public string voucherDate { get; set; }
        public string kjQj { get; set; }
        public string pzQmjzlxId { get; set; }
        public List<pzmxList> pzmxList { get; set; }
    }

    /// <summary>
    /// The amounts here are decimal, unlike most other models, so arithmetic is exact. In the
    /// currency fields, 100 at a rate of 6.5 gives 650.
    /// </summary>
    public class pzmxList
    {
        public string ztkjkmId { get; set; }
        public string ztwldwId { get; set; }
        public string seqNo { get; set; }
        public decimal jfJe { get; set; }
        public decimal dfJe { get; set; }
        public string zy { get; set; }
        public decimal jfJeYb { get; set; }
        public decimal dfJeYb { get; set; }
        public string ztCurrencyId { get; set; }
        public decimal exchangeRate { get; set; }
    }
}
