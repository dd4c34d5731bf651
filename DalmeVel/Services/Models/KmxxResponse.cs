/*
 * Server reply whose data is a list of SAPKmxx entries.
 */
using DalmeVel.Models;
using System.Collections.Generic;

namespace DalmeVel.Services.Models
{
    public class KmxxResponse : ResponseBase
    {
        public List<SAPKmxx> data { get; set; }
    }
}
