/*
 * Plain record of eight string properties with no logic; every value, figures included, is text
 * and must be parsed before any arithmetic.
 */
using System.Xml.Serialization;

namespace DalmeVel.Models
{
    public class Kmye
    {
        public string ztZtxxId { get; set; }
        public string ztKjkmId { get; set; }
        public string jfLj { get; set; }
        public string dfLj { get; set; }
        public string ncYe { get; set; }
        public string qcYe { get; set; }
        public string fx { get; set; }
        public string kjQj { get; set; }
    }
}
