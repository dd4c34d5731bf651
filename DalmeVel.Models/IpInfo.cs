/*
 * Holds the result of one IP location lookup, readable by both the XML serializer and a
 * data-contract serializer. XmlRoot expects a root element named Response with PascalCase child
 * elements, while the DataMember names are camelCase, so one object maps both formats.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace DalmeVel.Models
{
    [Serializable]
	[XmlRoot(ElementName="Response")]
	[DataContract]
    public class IpInfo
    {
        [XmlElement(ElementName="IP")]
        [DataMember(Name = "ip")]
        public string Ip { get; set; }
        [XmlElement(ElementName = "CountryCode")]
        [DataMember(Name = "countryCode")]
        public string CountryCode { get; set; }
        [XmlElement(ElementName = "CountryName")]
        [DataMember(Name = "countryName")]
        public string CountryName { get; set; }
        [DataMember(Name = "regionName")]
        [XmlElement(ElementName="RegionName")]
        public string RegionName { get; set; }
        [DataMember(Name = "city")]
        [XmlElement(ElementName="City")]
        public string City { get; set; }
        [DataMember(Name = "zipCode")]
        [XmlElement(ElementName="ZipCode")]
        public string ZipCode { get; set; }
        [DataMember(Name = "timeZone")]
        [XmlElement(ElementName="TimeZone")]
        public string TimeZone { get; set; }
        /// <summary>
        /// Latitude and Longitude are strings, so deserializing applies no number parsing or
        /// culture decimal rules; callers convert them when needed.
        /// </summary>
        [DataMember(Name = "latitude")]
        [XmlElement(ElementName="Latitude")]
        public string Latitude { get; set; }
        [DataMember(Name = "longitude")]
        [XmlElement(ElementName="Longitude")]
        public string Longitude { get; set; }
        [DataMember(Name = "metroCode")]
        [XmlElement(ElementName="MetroCode")]
        public string MetroCode { get; set; }
    }
}
