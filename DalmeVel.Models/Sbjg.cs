/*
 * Four string properties with no logic; each field is plain text, neither typed nor validated.
 */
using System.Xml.Serialization;

namespace DalmeVel.Models
{
    public class Sbjg
    {
        public string pzzl_dm { get; set; }
        public string sbbz { get; set; }
        public string period { get; set; }
        public string hkbz { get; set; }
    }
}
