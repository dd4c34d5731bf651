/*
 * Fourteen string properties with no logic. Four base fields, qcYe, jfLj, dfLj and ncYe, each have
 * a Yb-suffixed twin, and both sets are text that must be parsed before arithmetic.
 */
using System.Xml.Serialization;

namespace DalmeVel.Models
{
    public class Wldwye
    {
        public string ztKjkmId { get; set; }
        public string qcYe { get; set; }
        public string jfLj { get; set; }
        public string dfLj { get; set; }
        public string ncYe { get; set; }
        public string ztItemId { get; set; }
        public string ztWldwId { get; set; }
        public string fx { get; set; }
        public string kjQj { get; set; }
        public string qcYeYb { get; set; }
        public string jfLjYb { get; set; }
        public string dfLjYb { get; set; }
        public string ncYeYb { get; set; }
        public string hsLx { get; set; }
    }
}
