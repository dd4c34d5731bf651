/*
 * Flat camelCase request of string codes that mostly repeats SzxxRequest fields from zfjglx
 * onward, with hdZt, szlxCode and hdlxCode added.
 */
using System;

namespace DalmeVel.Services.Models
{
    public class ZzsInfoRequest
    {
        public string hdZt { get; set; }
        public string zfjglxCode { get; set; }

        public string yylxCode { get; set; }

        public string fscpyhxcqkCode { get; set; }

        public string sydlqyCode { get; set; }
        public string bszzsyxfpCode { get; set; }
        public string qyyytrqzzsCode { get; set; }
        public String qyjdclbbCode { get; set; }
        public string fsncphdCode { get; set; }
        public string sysqldseCode { get; set; }
        public string syysfwceCode { get; set; }
        /// <summary>
        /// Kept as text, so no date parsing or format check happens here.
        /// </summary>
        public string ygzsdksTime { get; set; }
        public string szlxCode { get; set; }
        public string hdlxCode { get; set; }
    }
}
