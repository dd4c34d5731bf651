/*
 * Wraps a server reply whose data field is a list of Swlb records.
 */
using System.Collections.Generic;
using DalmeVel.Models;

namespace DalmeVel.Services.Models
{
    public class SwlbResponse : ResponseBase
    {
        public List<Swlb> data { get; set; }
    }
}
