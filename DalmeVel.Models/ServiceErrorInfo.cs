/*
 * Describes one failed service call, with its uri, operation, parameters, app version, user,
 * customer and message, for a data-contract serializer. The DataMember names fix the camelCase
 * keys, so renaming a property leaves its serialized name unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace DalmeVel.Models
{
     [Serializable]
    [DataContract]
    public class ServiceErrorInfo
    {
         [DataMember(Name = "uri")]
         public string Uri { set; get; }
         [DataMember(Name = "operation")]
         public string Operation { set; get; }
         [DataMember(Name = "params")]
         public string Params { set; get; }
         [DataMember(Name = "appVersion")]
         public string AppVersion { set; get; }
         [DataMember(Name = "userName")]
         public string UserName { set; get; }
         [DataMember(Name = "userId")]
         public string UserId { set; get; }
         [DataMember(Name = "customerName")]
         public string CustomerName { set; get; }
         [DataMember(Name = "message")]
         public string Message { set; get; }
    }
}
