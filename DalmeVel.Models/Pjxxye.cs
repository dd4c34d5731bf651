/*
 * Plain record of eight string properties with no behaviour; every value stays text, so any sum
 * needs parsing first.
 */
using System.Xml.Serialization;

namespace DalmeVel.Models
{
    public class Pjxxye
    {
        public string ztZtxxId { get; set; }
        public string id { get; set; }
        public string pjQj { get; set; }
        public string pjNo { get; set; }
        public string je { get; set; }
        public string pjFx { get; set; }
        public string cpWldwId { get; set; }
        public string spWldwId { get; set; }
    }
}
