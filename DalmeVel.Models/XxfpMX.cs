/*
 * One detail line held in Xxfp.mxList; every field is text except the int number, which stays 0
 * until set.
 */
using System.Xml.Serialization;

namespace DalmeVel.Models
{
    public class XxfpMX
    {
        public string chMc { get; set; }
        public string createDate { get; set; }
        public string createUser { get; set; }
        public string dj { get; set; }
        public string fpXxId { get; set; }
        public string ggXh { get; set; }
        public string hwlxCode { get; set; }
        public string id { get; set; }
        public string je { get; set; }
        public string jldw { get; set; }
        public string num { get; set; }
        public string se { get; set; }
        public string sl { get; set; }
        public string sortNo { get; set; }
        public string userId { get; set; }
        public string zjZjxxId { get; set; }
        public string ztChxxId { get; set; }
        /// <summary>
        /// fpDate, fpHm, ssQj, jzjtLx, zfZt and jsLx also exist on Xxfp itself, so header and line
        /// values can differ unless they are kept in step.
        /// </summary>
        public string fpDate { get; set; }
        public int number { get; set; }
        public string fpHm { get; set; }
        public string ssQj { get; set; }
        public string jzjtLx { get; set; }
        public string zfZt { get; set; }
        public string jsLx { get; set; }
        public string jshj { get; set; }
    }
}
