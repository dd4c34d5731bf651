/*
 * Wraps a url, an int sort that defaults to 0, and a Params holding khId.
 */
using System.Xml.Serialization;

namespace DalmeVel.Models
{
    public class Ywcz
    {
        public Params paramMap { get; set; }
        public int sort { get; set; }
        public string url { get; set; }
    }

    public class Params
    {
        public string khId { get; set; }
    }
}
