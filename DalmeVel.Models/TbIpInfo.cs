/*
 * Data-contract shape for an IP lookup reply: a code string plus a nested data object with the
 * location fields. The keys are snake_case, such as country_id and isp_id, so the nested Reponse
 * class must keep its DataMember names to match.
 */
using System;
using System.Runtime.Serialization;

namespace DalmeVel.Models
{
    [Serializable]
    [DataContract]
    public class TbIpInfo
    {
        /// <summary>
        /// Code is text, not a number, so any check against it is a string comparison.
        /// </summary>
        [DataMember(Name = "code")]
        public string Code { get; set; }

        [DataContract]
        public class Reponse
        {
            [DataMember(Name = "ip")]
            public string Ip { get; set; }
            [DataMember(Name = "country_id")]
            public string CountryId { get; set; }
            [DataMember(Name = "country")]
            public string Country { get; set; }
            [DataMember(Name = "area_id")]
            public string AreaId { get; set; }
            [DataMember(Name = "area")]
            public string Area { get; set; }
            [DataMember(Name = "region_id")]
            public string RegionId { get; set; }
            [DataMember(Name = "region")]
            public string Region { get; set; }
            [DataMember(Name = "city_id")]
            public string CityId { get; set; }
            [DataMember(Name = "city")]
            public string City { get; set; }
            [DataMember(Name = "county_id")]
            public string CountyId { get; set; }
            [DataMember(Name = "county")]
            public string County { get; set; }
            [DataMember(Name = "isp")]
            public string Isp { get; set; }
            [DataMember(Name = "isp_id")]
            public string IspId { get; set; }
        }

        /// <summary>
        /// Data stays null when the reply has no data key, so check it before reading its fields.
        /// </summary>
        [DataMember(Name = "data")]
        public Reponse Data { get; set; }
    }
}
