/*
 * Three string properties, name, value1 and version, with no logic.
 */
using System.Xml.Serialization;

namespace DalmeVel.Models
{
    public class Szlb
    {
        public string name { get; set; }
        public string value1 { get; set; }
        public string version { get; set; }
    }
}
