/*
 * Holds the Sohu lookup reply; LogRecordService reports only its cname.
 */
namespace DalmeVel.Services.Models
{
    public class SohuCityDataResponse
    {
        public string cip { get; set; }
        public string cid { get; set; }
        public string cname { get; set; }
    }
}
