/*
 * Seven string properties with no behaviour; sortNo is text, so ordering by it sorts lexically,
 * not numerically.
 */
using System.Xml.Serialization;

namespace DalmeVel.Models
{
    public class Swlbye
    {
        public string id { get; set; }
        public string carryDataId { get; set; }
        public string sortNo { get; set; }
        public string carryDataName { get; set; }
        public string je { get; set; }
        public string kjQj { get; set; }
        public string hc { get; set; }
    }
}
