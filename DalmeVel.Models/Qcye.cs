/*
 * Three string identifiers plus je, a decimal that is 0 until set.
 */
using System.Xml.Serialization;

namespace DalmeVel.Models
{
    public class Qcye
    {
        public string ztZtxxId { get; set; }
        public string carryDataId { get; set; }
        public string kjQj { get; set; }

        public decimal je { get; set; }
    }
}
