/*
 * One header record with its detail lines in mxList; amounts are text, and pageIndex, pageSize and
 * number are ints that stay 0 when absent.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DalmeVel.Models
{
    public class Xxfp
    {
        public string canDelete { get; set; }
        public string createDate { get; set; }
        public string createUser { get; set; }
        public string fpDate { get; set; }
        public string fpDm { get; set; }
        public string fpHm { get; set; }
        public string fplxCode { get; set; }
        public string gfMc { get; set; }
        public string gfSbh { get; set; }
        public string gfWldwId { get; set; }
        public string id { get; set; }
        public string jeHj { get; set; }
        public string jsLx { get; set; }
        public string jzjtLx { get; set; }
        public string lrLx { get; set; }
        /// <summary>
        /// mxList is null until assigned, so code that walks it must check first; each XxfpMX line
        /// also repeats some header fields of its own.
        /// </summary>
        public List<XxfpMX> mxList { get; set; }
        public int pageIndex { get; set; }
        public int pageSize { get; set; }
        public string seHj { get; set; }
        public string ssQj { get; set; }
        public string userId { get; set; }
        public string zfZt { get; set; }
        public string zjZjxxId { get; set; }
        public string ztZtxxId { get; set; }
        public string sl { get; set; }
        public int number { get; set; }
    }
}
