/*
 * Holds the fields of the Sina IP lookup reply after LogRecordService strips its prefix; every
 * field is a string.
 */
using System.Text;

namespace DalmeVel.Services.Models
{
    public class AreaSearchResponse
    {

        public string ret { get; set; }

        public string start { get; set; }

        public string end { get; set; }

        public string country { get; set; }

        public string province { get; set; }

        public string city { get; set; }

        public string district { get; set; }

        public string isp { get; set; }

        public string type { get; set; }

        public string desc { get; set; }

        /// <summary>
        /// Joins province and city with no separator, and a null part adds nothing, so province "A"
        /// and city "B" give "AB".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(province);
            sb.Append(city);
           
            return sb.ToString();
        }
    }
}
